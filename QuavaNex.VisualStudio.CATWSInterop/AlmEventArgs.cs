using System;

namespace QuavaNex.VisualStudio.CATWSInterop
{
    /// <summary>
    /// An ALM command asked of the tools, or about to run.
    /// </summary>
    public class AlmEventArgs : EventArgs
    {
        public AlmEventArgs(string workspaceName, string transactionId, AlmCommands cmdId)
        {
            WorkspaceName = workspaceName;
            TransactionId = transactionId;
            AlmCmdId = cmdId;
        }

        public string WorkspaceName { get; private set; }

        public string TransactionId { get; private set; }

        public AlmCommands AlmCmdId { get; private set; }
    }
}
