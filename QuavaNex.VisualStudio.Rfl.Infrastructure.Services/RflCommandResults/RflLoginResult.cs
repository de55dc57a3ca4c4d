namespace QuavaNex.VisualStudio.Rfl.Infrastructure.Services.RflCommandResults
{
    public class RflLoginResult : RflCommandResult
    {
        public RflLoginResult(RflCommandResult commandResult) : base(commandResult)
        {
        }
    }
}
