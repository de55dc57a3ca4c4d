using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using QuavaNex.VisualStudio.CATWSDialog;
using QuavaNex.VisualStudio.CATWSInterop;
using QuavaNex.VisualStudio.CATWSViewBase.Model;

namespace QuavaNex.VisualStudio.CATWSViewBase
{
    /// <summary>
    /// The panel of the workspace explorer that hosts the workspace tree; what is selected in it
    /// reaches the Properties window through its selection service. Its tools work on the tree;
    /// the tools that open workspaces give the pages of its open-workspace wizard.
    /// </summary>
    public class WSExplorerPane : UserControl
    {
        private readonly SelectionContainer _selectionContainer = new SelectionContainer();
        private readonly CatTreeView _tree = new CatTreeView { Dock = DockStyle.Fill };
        private readonly List<CATWSViewToolBarAdaptor> _tools = new List<CATWSViewToolBarAdaptor>();

        public WSExplorerPane()
        {
            // The tree sits in a panel of its own: its grandparent is this pane.
            var treePanel = new Panel { Dock = DockStyle.Fill };
            treePanel.Controls.Add(_tree);
            var toolBar = new ToolStrip();
            toolBar.Items.Add("Open workspace...", null, (sender, e) => OpenWorkspace());
            Controls.Add(treePanel);
            Controls.Add(toolBar);
            _tree.NodeMouseClick += OnNodeMouseClick;
            _tree.AfterSelect += OnAfterSelect;
            CatEventManager.Instance().CmdRequested += OnCmdRequested;
            ScmEventManager.Instance().ScmCommandExecute += OnScmCommandExecute;
        }

        public ITrackSelection TrackSelection { get; set; }

        public SelectionContainer SelectionContainer
        {
            get { return _selectionContainer; }
        }

        public CatTreeView WorkspaceTree
        {
            get { return _tree; }
        }

        /// <summary>
        /// Starts a tool of the explorer on its tree.
        /// </summary>
        public void AddTool(CATWSViewToolBarAdaptor tool)
        {
            _tools.Add(tool);
            tool.Initialize(_tree);
        }

        /// <summary>
        /// The open-workspace wizard, with a page for each tool that opens workspaces.
        /// </summary>
        public void OpenWorkspace()
        {
            using (var wizard = new CatOpenWorkspaceDlg(_tools.OfType<IOpenWorkspace>()))
                wizard.ShowDialog(this);
        }

        /// <summary>
        /// The context menu of a node: the commands that its object offers.
        /// </summary>
        public ContextMenuStrip GetContextMenu(CatwsViewTreeNode node)
        {
            var menu = new ContextMenuStrip();
            node.AssocObject.FillContextualMenu(ref menu);
            return menu;
        }

        private void OnNodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            var node = e.Node as CatwsViewTreeNode;
            if (e.Button != MouseButtons.Right || node == null)
                return;
            // A right click on a node outside the selection selects it alone.
            if (!_tree.SelectedNodes.Contains(node))
                _tree.SelectedNodes = new List<TreeNode> { node };
            GetContextMenu(node).Show(_tree, e.Location);
        }

        private void OnAfterSelect(object sender, TreeViewEventArgs e)
        {
            var node = e.Node as CatwsViewTreeNode;
            if (node == null)
                return;
            node.AssocObject.RefreshPropertyPane();
            var selection = new ArrayList { node.AssocObject };
            _selectionContainer.SelectableObjects = selection;
            _selectionContainer.SelectedObjects = selection;
            if (TrackSelection != null)
                TrackSelection.OnSelectChange(_selectionContainer);
        }

        /// <summary>
        /// A tool that changed the workspace asks to reopen it: each tool shows it again.
        /// </summary>
        private void OnCmdRequested(object sender, CatEventArgs args)
        {
            if (args.CmdId == CATCommands.CATCommandReOpen)
                foreach (var tool in _tools)
                    tool.RefreshTreeView();
        }

        /// <summary>
        /// The work-item explorer asks to open a workspace: a named one is opened by the tool of
        /// the ALM workspaces, else the open-workspace wizard is offered.
        /// </summary>
        private void OnScmCommandExecute(object sender, ScmEventArgs args)
        {
            if (args.ScmCmdId != AdlCommands.open)
                return;
            if (string.IsNullOrEmpty(args.WorkspaceName))
                OpenWorkspace();
            else
                AlmEventManager.Instance().SendRequestEvent(new AlmEventArgs(args.WorkspaceName, args.TransactionId, AlmCommands.ALMOPENWS));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                CatEventManager.Instance().CmdRequested -= OnCmdRequested;
                ScmEventManager.Instance().ScmCommandExecute -= OnScmCommandExecute;
            }
            base.Dispose(disposing);
        }
    }
}
