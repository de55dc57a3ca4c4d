namespace QuavaNex.VisualStudio.Rfl.Infrastructure.Services.RflCommandResults
{
    public class RflLogoutResult : RflCommandResult
    {
        public RflLogoutResult(RflCommandResult commandResult) : base(commandResult)
        {
        }
    }
}
