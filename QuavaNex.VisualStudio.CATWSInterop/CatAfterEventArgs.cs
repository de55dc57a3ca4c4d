namespace QuavaNex.VisualStudio.CATWSInterop
{
    /// <summary>
    /// Tells the tools that a command has run, with its result code.
    /// </summary>
    public class CatAfterEventArgs : CatEventArgs
    {
        public CatAfterEventArgs(string workspaceName, string sender, CATCommands cmdId, int result)
            : base(workspaceName, sender, cmdId, string.Empty)
        {
        }
    }
}
