namespace QuavaNex.VisualStudio.CATWSInterop
{
    /// <summary>
    /// Tells that an ALM command has run, with its return code (0 for success).
    /// </summary>
    public class AlmAfterEventArgs : AlmEventArgs
    {
        public AlmAfterEventArgs(string workspaceName, string transactionId, AlmCommands cmdId, int returnCode)
            : base(workspaceName, transactionId, cmdId)
        {
            ReturnCode = returnCode;
        }

        public int ReturnCode { get; private set; }
    }
}
