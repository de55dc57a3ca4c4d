using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace QuavaNex.VisualStudio.CATWSDialog
{
    /// <summary>
    /// A tree whose nodes can be selected together: a click selects one node, a click with Ctrl
    /// adds or takes away one.
    /// </summary>
    public class CatTreeView : TreeView
    {
        private List<TreeNode> _selectedNodes = new List<TreeNode>();

        public CatTreeView()
        {
            HideSelection = false;
        }

        /// <summary>
        /// The selected nodes, in the order they were selected.
        /// </summary>
        public List<TreeNode> SelectedNodes
        {
            get { return _selectedNodes; }
            set
            {
                // Selecting the node resets the list, which is set afterwards.
                var nodes = value == null ? new List<TreeNode>() : value.ToList();
                SelectedNode = nodes.LastOrDefault();
                _selectedNodes = nodes;
            }
        }

        /// <summary>
        /// Nodes are drawn as a plain tree draws them, whatever the draw mode.
        /// </summary>
        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            e.DrawDefault = true;
            base.OnDrawNode(e);
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            if ((ModifierKeys & Keys.Control) == 0)
                _selectedNodes.Clear();
            if (e.Node != null && !_selectedNodes.Remove(e.Node))
                _selectedNodes.Add(e.Node);
            base.OnAfterSelect(e);
        }
    }
}
