using System.Linq;
using System.Windows.Forms;
using EnvDTE;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSDialog;
using QuavaNex.VisualStudio.CATWSViewBase.Model;

namespace QuavaNex.VisualStudio.CATWSViewBase
{
    /// <summary>
    /// A tool of the workspace view: it shows the workspace in the view's tree (its first node is
    /// the workspace) and gives the view its toolbar.
    /// </summary>
    public class CATWSViewToolBarAdaptor
    {
        public CatTreeView WorkspaceTree { get; private set; }

        public TreeNode WorkspaceNode
        {
            get { return WorkspaceTree == null || WorkspaceTree.Nodes.Count == 0 ? null : WorkspaceTree.Nodes[0]; }
        }

        /// <summary>
        /// The toolbar button that makes a new item.
        /// </summary>
        public ToolStripItem NewButton { get; private set; }

        public virtual void Initialize(CatTreeView treeview)
        {
            WorkspaceTree = treeview;
            NewButton = NewToolStrip();
        }

        protected virtual ToolStrip FullToolBar()
        {
            var toolBar = new ToolStrip();
            if (NewButton != null)
                toolBar.Items.Add(NewButton);
            return toolBar;
        }

        public virtual ToolStripButton NewToolStrip()
        {
            return new ToolStripButton("New");
        }

        /// <summary>
        /// Builds the workspace node again from the disk; returns 0.
        /// </summary>
        public virtual int RefreshTreeView()
        {
            var root = WorkspaceNode as CatwsViewTreeNode;
            if (root == null)
                return 0;
            CatwsViewTreeNode node;
            root.AssocObject.GetTreeNode(2, out node);
            WorkspaceTree.BeginUpdate();
            WorkspaceTree.Nodes.Clear();
            WorkspaceTree.Nodes.Add(node);
            node.Expand();
            WorkspaceTree.EndUpdate();
            return 0;
        }

        /// <summary>
        /// Closes the host's open solution, saving it; false when it stays open.
        /// </summary>
        public bool ClosePreviousSolution()
        {
            var dte = CatToolServices.Instance.GetService<DTE>(typeof(DTE));
            if (dte == null || !dte.Solution.IsOpen)
                return true;
            dte.Solution.Close(true);
            return !dte.Solution.IsOpen;
        }

        /// <summary>
        /// Shows the properties of the node's object.
        /// </summary>
        public void FillComponentView(CatwsViewTreeNode node)
        {
            node.AssocObject.RefreshPropertyPane();
        }

        /// <summary>
        /// Reads again from the disk what the selected nodes hold.
        /// </summary>
        public void ExtractFw3()
        {
            foreach (var selected in WorkspaceTree.SelectedNodes.OfType<CatwsViewTreeNode>())
            {
                CatwsViewTreeNode node;
                selected.AssocObject.GetTreeNode(1, out node);
                var children = node.Nodes.Cast<TreeNode>().ToArray();
                node.Nodes.Clear();
                selected.Nodes.Clear();
                selected.Nodes.AddRange(children);
            }
        }
    }
}
