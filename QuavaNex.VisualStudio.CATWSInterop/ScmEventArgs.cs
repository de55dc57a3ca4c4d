using System;

namespace QuavaNex.VisualStudio.CATWSInterop
{
    /// <summary>
    /// A command request sent to the source-code-management tools. The transaction id tells the
    /// sender's own requests apart when they come back.
    /// </summary>
    public class ScmEventArgs : EventArgs
    {
        public ScmEventArgs(string workspaceName, string transactionId, AdlCommands cmdId)
        {
            WorkspaceName = workspaceName;
            TransactionId = transactionId;
            ScmCmdId = cmdId;
        }

        public string WorkspaceName { get; private set; }

        public string TransactionId { get; private set; }

        public AdlCommands ScmCmdId { get; private set; }
    }
}
