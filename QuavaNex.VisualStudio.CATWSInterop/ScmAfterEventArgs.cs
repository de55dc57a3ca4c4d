namespace QuavaNex.VisualStudio.CATWSInterop
{
    /// <summary>
    /// Tells that a source-code-management command has run, with its return code (0 for success).
    /// </summary>
    public class ScmAfterEventArgs : ScmEventArgs
    {
        public ScmAfterEventArgs(string workspaceName, string transactionId, AdlCommands cmdId, int returnCode)
            : base(workspaceName, transactionId, cmdId)
        {
            ReturnCode = returnCode;
        }

        public int ReturnCode { get; private set; }
    }
}
