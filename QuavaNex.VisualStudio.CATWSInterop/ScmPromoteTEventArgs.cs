namespace QuavaNex.VisualStudio.CATWSInterop
{
    /// <summary>
    /// A promote request that carries the editor of the work items to promote (null when there is
    /// none).
    /// </summary>
    public class ScmPromoteTEventArgs : ScmEventArgs
    {
        public ScmPromoteTEventArgs(string workspaceName, string transactionId, AdlCommands cmdId, object workItemEditor)
            : base(workspaceName, transactionId, cmdId)
        {
            WorkItemEditor = workItemEditor;
        }

        public object WorkItemEditor { get; private set; }
    }
}
