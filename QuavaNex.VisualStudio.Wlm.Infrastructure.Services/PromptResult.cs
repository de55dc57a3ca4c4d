namespace QuavaNex.VisualStudio.Wlm.Infrastructure.Services
{
    /// <summary>
    /// Result of starting the WLM client: the environment it set is in the Trace.
    /// </summary>
    public class PromptResult : WlmClientResult
    {
        public PromptResult(WlmClientResult result) : base(result)
        {
        }
    }
}
