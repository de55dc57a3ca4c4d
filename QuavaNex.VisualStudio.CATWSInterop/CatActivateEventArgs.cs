namespace QuavaNex.VisualStudio.CATWSInterop
{
    /// <summary>
    /// Asks the tools to run a command on behalf of the tool that sends it.
    /// </summary>
    public class CatActivateEventArgs : CatEventArgs
    {
        public CatActivateEventArgs(CATCommands cmdId, object sender)
            : base(string.Empty, string.Empty, cmdId, string.Empty)
        {
            Sender = sender;
        }

        public object Sender { get; private set; }
    }
}
