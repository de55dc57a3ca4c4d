namespace QuavaNex.VisualStudio.Wlm.Application.Services
{
    /// <summary>
    /// The source-code-management view of the WLM workspaces (the ALM helper pane).
    /// </summary>
    public interface ISourceCodeManagementUIService
    {
        object View { get; }
    }
}
