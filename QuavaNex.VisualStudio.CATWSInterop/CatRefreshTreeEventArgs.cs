using System.Windows.Forms;

namespace QuavaNex.VisualStudio.CATWSInterop
{
    /// <summary>
    /// Asks the tools to refresh what they show under a node of the workspace tree.
    /// </summary>
    public class CatRefreshTreeEventArgs : CatEventArgs
    {
        public CatRefreshTreeEventArgs(CATCommands cmdId, TreeNode node, TreeView treeView)
            : base(string.Empty, string.Empty, cmdId, string.Empty)
        {
            Node = node;
            TreeView = treeView;
        }

        public TreeNode Node { get; private set; }

        public TreeView TreeView { get; private set; }
    }
}
