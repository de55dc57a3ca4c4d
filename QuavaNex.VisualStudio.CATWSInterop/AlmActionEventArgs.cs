namespace QuavaNex.VisualStudio.CATWSInterop
{
    /// <summary>
    /// Tells that an ALM command has run on an element (several paths are separated by ';').
    /// </summary>
    public class AlmActionEventArgs : AlmAfterEventArgs
    {
        public AlmActionEventArgs(string workspaceName, AlmCommands cmdId, string elementPath, int returnCode)
            : base(workspaceName, string.Empty, cmdId, returnCode)
        {
            ElementPath = elementPath;
        }

        public string ElementPath { get; private set; }
    }
}
