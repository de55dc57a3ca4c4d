using System.Windows.Forms;

namespace QuavaNex.VisualStudio.CATSCMBase
{
    /// <summary>
    /// A node of the history tree, tied to the command it shows by the command's UUId.
    /// </summary>
    public class LogTreeNode : TreeNode
    {
        public LogTreeNode(string text, string commandId) : base(text)
        {
            Name = commandId;
        }
    }
}
