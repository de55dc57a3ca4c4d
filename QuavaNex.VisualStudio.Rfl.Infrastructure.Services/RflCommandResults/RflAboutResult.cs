namespace QuavaNex.VisualStudio.Rfl.Infrastructure.Services.RflCommandResults
{
    public class RflAboutResult : RflCommandResult
    {
        public RflAboutResult(RflCommandResult commandResult) : base(commandResult)
        {
        }
    }
}
