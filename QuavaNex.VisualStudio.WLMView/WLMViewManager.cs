/*
 * Mirrors work-item tasks into a tree owned by the workspace explorer and keeps the Visual Studio
 * Properties window and context menus in step with it. The lazily created singleton subscribes to
 * workspace changes once, and Activate attaches its SCM and CAT handlers. A refresh-tree CAT event
 * hands over the TreeView and host node, kept in static fields. DrawNodes needs both before it
 * rebuilds a marker-tagged Associated Tasks branch from the current workspace's generic tasks.
 * Clicks and Ctrl+C on that tree feed the properties window, context menus and clipboard, while
 * SCM associate, dissociate and promote events and CAT product events refresh task data and
 * trigger redraws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using QuavaNex.VisualStudio.CATWSInterop;
using QuavaNex.VisualStudio.CATWSViewBase;
using QuavaNex.VisualStudio.CATWSViewBase.Model;
using QuavaNex.VisualStudio.WLMModel;
using QuavaNex.VisualStudio.WLMView.Properties;
using QuavaNex.VisualStudio.WLMView;
using ElveLia;
using GarmeNo;
using TreeNode = System.Windows.Forms.TreeNode;
using TreeView = System.Windows.Forms.TreeView;
using System.Net.Http;

namespace QuavaNex.VisualStudio.WLMView
{
    public delegate void PropertyEventHandler(object sender, PropertySpecEventArgs e);
    public delegate void SelectionChangedEventHandler(object sender, EventArgs e);
    public delegate void ChangeViewRequestEventHandler(object sender, EventArgs e);

    /// <summary>
    /// Signature of WlmPropertiesWindow.UpdateDelegate; _tree_MouseDown installs Update in it while
    /// filling or clearing the window.
    /// </summary>
    public delegate void UpdatePropertyWindowDelegate(PropertySet propertySet);

    public class WlmViewManager
    {

        #region Constants
        /// <summary>
        /// Tag that marks the Associated Tasks child of the host node; DrawNodes reuses and empties
        /// the first child whose tag equals it instead of adding a second branch.
        /// </summary>
        private const string WlmRtMarker = "ALM";
        #endregion
        #region Fields

        //lock to avoid race conditions
        private static readonly Hashtable IconIdx = new Hashtable();
        /// <summary>
        /// Guards only the lazy creation in Instance; no other member takes this lock.
        /// </summary>
        private static readonly Object Padlock = new Object();
        /// <summary>
        /// Label of the Associated Tasks node; _tree_MouseDown also compares a clicked node's text
        /// with it to decide when to clear the properties window.
        /// </summary>
        private string AssociatedTasks = WLMView_Resources.Associated_tasks;
        //Tree node hosting alm tree
        private static TreeNode _tNode;
        //Alm tree
        private static TreeView _tree;
        //Tip shown by the last copy
        private static ToolTip _copyToolTip;
        #endregion

        #region Singleton

        //instance
        private static WlmViewManager _instance;
        //private constructor
        private WlmViewManager()
        {
            // ClearEventListeners does not remove this handler, so repeated Activate calls leave
            // the single workspace subscription made here untouched.
            WsManager.Instance.WorkspaceChanged += WorkspaceChanged;
        }
        /// <summary>
        /// Null until OnCatEventRequest receives a refresh event that carries a TreeView.
        /// </summary>
        public static TreeView Tree { get { return _tree;} }
        /// <summary>
        /// The explorer pane is expected as the tree's grandparent control; any other hosting, or a
        /// missing tree or parent, yields null.
        /// </summary>
        private ITrackSelection TrackSelection
        {
            get
            {
                if (_tree == null || _tree.Parent == null) return null;
                var wse = _tree.Parent.Parent as WSExplorerPane;
                return wse == null ? null : wse.TrackSelection;
            }
        }

        private SelectionContainer SelectionContainer
        {
            get
            {
                if (_tree == null || _tree.Parent == null) return null;
                var wse = _tree.Parent.Parent as WSExplorerPane;
                return wse == null ? null : wse.SelectionContainer;
            }
        }

        /// <summary>
        /// Looks the tag's Id up again in WlmObjectManager on every read, returning the manager's
        /// object for that Id; null when nothing is selected, the tag is not a WlmObject or its Id
        /// is empty.
        /// </summary>
        private WlmObject SelectedObject
        {
            get
            {
                if (_tree == null) return null;
                TreeNode node = _tree.SelectedNode;
                if (node == null) return null;
                var wlmObj = node.Tag as WlmObject;
                if (wlmObj == null || String.IsNullOrEmpty(wlmObj.Id)) return null;
                return WlmObjectManager.Instance.GetObject(wlmObj.Id);
            }
        }

        #endregion

        #region Activation

        /// <summary>
        /// Handlers are removed before being added, so calling Activate again still leaves exactly
        /// one subscription per event.
        /// </summary>
        public void Activate()
        {
            ClearEventListeners();
            ScmEventManager.Instance().ScmCommandExecute += OnScmEventRequest;
            ScmEventManager.Instance().ScmCommandExecuted += OnAfterSCMEventRequest;
            CatEventManager.Instance().CmdExecuted += OnAfterCATEventRequest;
            CatEventManager.Instance().CmdExecuting += OnBeforeCATEventRequest;
            CatEventManager.Instance().CmdRequested += OnCatEventRequest;
        }

        private void ClearEventListeners()
        {
            ScmEventManager.Instance().ScmCommandExecute -= OnScmEventRequest;
            ScmEventManager.Instance().ScmCommandExecuted -= OnAfterSCMEventRequest;
            CatEventManager.Instance().CmdRequested -= OnCatEventRequest;
            CatEventManager.Instance().CmdExecuted -= OnAfterCATEventRequest;
            CatEventManager.Instance().CmdExecuting -= OnBeforeCATEventRequest;
        }
        #endregion

        #region Drawing

        public void DrawNodes()
        {
            // Nothing is drawn until OnCatEventRequest has captured both the tree and its host
            // node.
            if (_tree == null || _tNode == null) return;
            WlmObjectManager.Instance.ComputeDisplay();
            TreeNode parentTnode = null;
            foreach (TreeNode t in _tNode.Nodes)
            {
                // The cast needs every child tag to be a string or null; a null tag simply fails
                // the comparison.
                if (WlmRtMarker.Equals((string)t.Tag))
                {
                    parentTnode = t;
                    parentTnode.Nodes.Clear();
                    break;
                }
            }
            // need to create Associated Tasks Node
            if (parentTnode == null)
            {
                // The WlmTask with an empty id is built only to read its icon name; the marker tag
                // lets later redraws find this node.
                parentTnode = new WlmTreeNode(new WlmTask("").IconName, AssociatedTasks, _tree) { Tag = WlmRtMarker };
                _tNode.Nodes.Add(parentTnode);
            }
            // if current workspace does not have children add nothing
            if (WsManager.Instance.CurrentWorkspace == null || WsManager.Instance.CurrentWorkspace.Children == null) return;
            // The workspace is passed down as the first ancestor; only WlmGenericTask children
            // start a subtree and other child types are skipped.
            var parentNodes = new List<WlmObject> { WsManager.Instance.CurrentWorkspace };
            foreach (var t in WsManager.Instance.CurrentWorkspace.Children)
                if (t is WlmGenericTask)
                    DrawNodesFrom(parentTnode.Nodes, t, parentNodes);
        }

     
        /// <summary>
        /// Every subtree is built against the same static icon cache and tree.
        /// </summary>
        private void DrawNodesFrom(TreeNodeCollection tNodes, WlmObject obj, List<WlmObject> parentNodes)
        {
            WlmTreeView.DrawNodesFrom(IconIdx, _tree, tNodes, obj, parentNodes);
        }

        #endregion


        #region WLMViewer functions


        /// <summary>
        /// Publishes one property set to the Properties window through the pane's selection
        /// container; a null set publishes empty lists. Without a hosting WSExplorerPane the call
        /// does nothing.
        /// </summary>
        private void Update(PropertySet propertySet)
        {
            var selectService = TrackSelection;
            var selCont = SelectionContainer;

            if (selectService != null && selCont != null)
            {
                var coll = new ArrayList();
                var collToReturn = new ArrayList();
                if (propertySet != null)
                {
                    coll.Add(propertySet);
                    collToReturn.Add(propertySet);
                }
                selCont.SelectableObjects = null;
                selCont.SelectableObjects = coll;
                selCont.SelectedObjects = collToReturn;
                selectService.OnSelectChange(selCont);
                selectService.OnSelectChange(selCont);
            }
        }

        #endregion

        #region EventHandling

        //  EventHandling       ###################

        private void WorkspaceChanged(object sender, EventArgs e)
        {
            // Failures are logged and swallowed so they do not reach the workspace manager that
            // raised the event.
            try
            {
                // refresh the tree
                DrawNodes();
            }
            catch (Exception ex)
            {
                Log.MessageNReportLog(ex);
            }
        }

        /// <summary>
        /// Acts only on refresh-tree arguments or the SYNC_FROM_DNAVIC command. A refresh supplies
        /// the host node and tree; a sync with a captured tree but no host node falls back to the
        /// tree's first root node.
        /// </summary>
        private void OnCatEventRequest(object sender, CatEventArgs args)
        {
            try
            {
                if (!(args is CatRefreshTreeEventArgs) && args.CmdId != CATCommands.SYNC_FROM_DNAVIC) return;
                var refreshArgs = args as CatRefreshTreeEventArgs;
                if (refreshArgs != null)
                {
                    var node = refreshArgs.Node as CatwsViewTreeNode;
                    // A node whose associated folder no longer exists on disk is ignored, leaving
                    // the previously captured node and tree in place.
                    if (node != null && node.AssocObject != null && !Directory.Exists(node.AssocObject.FullPath))
                        return;
                    // A refresh node that is not a CatwsViewTreeNode sets _tNode to null, which
                    // stops DrawNodes until a later event supplies one.
                    _tNode = node;
                    var previousTree = _tree;
                    _tree = refreshArgs.TreeView as TreeView;
                    // Handlers are attached only when the tree instance changes, so refreshes of
                    // the same tree do not stack duplicate key and mouse handlers.
                    if (_tree != null && _tree != previousTree)
                    {
                        _tree.MouseDown += _tree_MouseDown;
                        _tree.KeyDown += _tree_KeyDown;
                    }
                }
                else if(_tree != null && _tNode == null)
                {
                    // An empty tree throws here; the catch below logs it.
                    _tNode = _tree.Nodes[0];
                }

                if (_tree != null && _tNode != null)
                    DrawNodes();
            }
            catch (Exception e)
            {
                Log.MessageNReportLog(e);
            }
        }

        void _tree_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Ctrl+C with a resolvable selected object copies; the object's name is the
            // copied text.
            if (e.Control && e.KeyCode == Keys.C && SelectedObject != null)
                CopyTextToClipboardAndDisplayTooltip(SelectedObject.Name);
        }

        /// <summary>
        /// Any mouse button selects the node under the cursor, which may be null when clicking
        /// empty space; right clicks also rebuild that node's context menu.
        /// </summary>
        void _tree_MouseDown(object sender, MouseEventArgs e)
        {
            try {
                if (_tree == null) return;
                TreeNode node = _tree.GetNodeAt(e.Location);
                _tree.SelectedNode = node;
                if (node == null) return;
                // Update is installed only around Fill or Clear and the earlier delegate is put
                // back afterwards, so property pushes made during those calls go to this manager's
                // selection container.
                UpdatePropertyWindowDelegate previousDelegate = WlmPropertiesWindow.UpdateDelegate;
                if (SelectedObject != null) {
                    WlmPropertiesWindow.UpdateDelegate = Update;
                    WlmPropertiesWindow.Fill(SelectedObject);
                    WlmPropertiesWindow.UpdateDelegate = previousDelegate;
                } else if (AssociatedTasks.Equals(node.Text)) {
                    WlmPropertiesWindow.UpdateDelegate = Update;
                    WlmPropertiesWindow.Clear();
                    WlmPropertiesWindow.UpdateDelegate = previousDelegate;
                }
                if (e.Button == MouseButtons.Right) {
                    // Right clicking a node with no resolvable object, such as the Associated
                    // Tasks node, leaves its menu unchanged.
                    if (SelectedObject == null) return;
                    // The menu of an earlier click is released before it is dropped or replaced.
                    if (null != node.ContextMenuStrip) node.ContextMenuStrip.Dispose();
                    List<Command> commands = SelectedObject.Commands;
                    // An object without commands gets no menu at all, not even the browser entry.
                    if (commands == null || commands.Count == 0) {
                        node.ContextMenuStrip = null;
                        return;
                    }
                    var contextMenu = new ContextMenuStrip();
                    AddObjectsCommandToMenu(commands, contextMenu);
                    // The controller's static selection is set alongside the menu, before any of
                    // its items can be clicked.
                    WlmObjectController.SelectedObject = SelectedObject;
                    node.ContextMenuStrip = contextMenu;
                }
            } catch (Exception ex)  {
                Log.MessageNReportLog(ex);
            }
        }

        static void CopyTextToClipboardAndDisplayTooltip(string text) {
            Clipboard.SetDataObject(text);
            // The first short show with the tip inactive comes before the real two-second show;
            // the two calls stay in this order. The tip of the previous copy is released first.
            if (null != _copyToolTip) _copyToolTip.Dispose();
            var tt = _copyToolTip = new ToolTip { ShowAlways = true, Active = false, IsBalloon = true };
            // Relies on a selected node, which the Ctrl+C check guarantees; the tip is anchored at
            // that node's top-left corner.
            Point point = _tree.SelectedNode.Bounds.Location;
            tt.Show(text + WLMView_Resources._was_copied_to_clipboard, _tree, point, 10);
            tt.Active = true;
            tt.Show(text + WLMView_Resources._was_copied_to_clipboard, _tree, point, 2000);
        }

        /// <summary>
        /// The open-in-browser entry always comes first, then one item per command, with each
        /// Command kept in the item's Tag for the shared Execute handler. A command with children
        /// becomes a submenu whose parent item has no click handler.
        /// </summary>
        public static void AddObjectsCommandToMenu(IEnumerable<Command> commands, ContextMenuStrip contextMenu) {
            var openInBrowserCmd = new Command(Command.OPENINWB, WLMView_Resources.Open_in_external_web_browser);
            contextMenu.Items.Add(new ToolStripMenuItem(openInBrowserCmd.Name, null, WlmObjectController.Execute) { Tag = openInBrowserCmd });
            foreach (var cmd in commands) {
                // Only a null Children list gives a plain item; an empty list gives a submenu with
                // no entries.
                if (null == cmd.Children) {
                    var item = new ToolStripMenuItem(cmd.Name, null, WlmObjectController.Execute) { Tag = cmd };
                    contextMenu.Items.Add(item);
                } else {
                    // build a list of sub items
                    var subMenuItems = new List<ToolStripMenuItem>();
                    foreach (Command subCmd in cmd.Children)
                    {
                        var subItem = new ToolStripMenuItem(subCmd.Name, null, WlmObjectController.Execute){Tag = subCmd};
                        // The match is case-sensitive; such sub-commands are shown but cannot be
                        // clicked.
                        if (subCmd.Name.Contains("DUP") || subCmd.Name.Contains("FIN"))
                            subItem.Enabled = false;
                        subMenuItems.Add(subItem);
                    }
                    var item = new ToolStripMenuItem(cmd.Name, null, subMenuItems.ToArray()) { Tag = cmd };
                    contextMenu.Items.Add(item);

                }
            }
        }

        /// <summary>
        /// Handles only PROMOTE. A request whose TransactionId equals this manager's ToString()
        /// text, the same id placed on the event sent below, is ignored.
        /// </summary>
        private void OnScmEventRequest(object sender, ScmEventArgs args)
        {
            try {
                switch (args.ScmCmdId) {
                    case AdlCommands.PROMOTE:
                        {
                            if (!args.TransactionId.Equals(ToString())) {
                                var removeList = new List<string>();
                                // Details are refreshed for each listed task the object manager
                                // still knows; unknown ids are collected and removed after the
                                // loop rather than during it.
                                foreach (var wi in WsManager.Instance.TaskList) {
                                    var obj = WlmObjectManager.Instance.GetObject(wi);
                                    if (null != obj) obj.GetDetails(false);
                                    else removeList.Add(wi);
                                }
                                foreach (var item in removeList)
                                    WsManager.Instance.TaskList.Remove(item);
                                AdlPromoteWiArrayEditor arrayPromotable = null;
                                // The editor is created only when tasks remain; with an empty list
                                // the promote event carries null.
                                if (WsManager.Instance.TaskList.Count != 0)
                                    arrayPromotable = new AdlPromoteWiArrayEditor();
                                ScmEventManager.Instance().SendOnEvent(new ScmPromoteTEventArgs("", ToString(), AdlCommands.PROMOTE, arrayPromotable));
                            }
                            break;
                        }
                }
            }
            catch (Exception e)
            {
                Log.MessageNReportLog(e);
            }
        }

        private void OnAfterSCMEventRequest(object sender, ScmAfterEventArgs args)
        {
            //registration
            try
            {
                // Redraws only after a successful associate or dissociate on the current
                // workspace.
                if (args.ScmCmdId == AdlCommands.ASSOCIATE || args.ScmCmdId == AdlCommands.DISSOCIATE)
                {
                    if (args.ReturnCode != 0 || String.IsNullOrEmpty(args.WorkspaceName))
                        return;//we don't need to redraw the tree
                    var wsName = ScmController.CurrentWorkspaceName;
                    if (!args.WorkspaceName.Equals(wsName))
                        return;//we don't need to redraw the tree
                    WsManager.Instance.WorkspaceName = wsName;
                    // Only a transaction id of "add" also associates the selected task with the
                    // current workspace, and this is done before the redraw.
                    if (args.TransactionId != null && args.TransactionId.Equals("add"))
                        WlmObjectController.ScmAssociateSelectedTaskToCurrentWs();
                    //call draw nodes
                    Instance.DrawNodes();
                    // Both the task branch and the separate explorer content view are redrawn.
                    WlmExplorerContentControl.Instance.DrawView();
                }
            }
            catch (Exception e)
            {
                Log.MessageNReportLog(e);
            }
        }

        private void OnAfterCATEventRequest(object sender, CatAfterEventArgs args)
        {
            //registration
            try
            {
                // A new or opened product updates the workspace name when one is given, then
                // redraws both views.
                if (args.CmdId == CATCommands.NEW_PRODUCT ||
                    args.CmdId == CATCommands.OPEN_PROD)
                {
                    if (!String.IsNullOrEmpty(args.WorkspaceName))
                        WsManager.Instance.WorkspaceName = args.WorkspaceName;
                    //call draw nodes
                    Instance.DrawNodes();
                    WlmExplorerContentControl.Instance.DrawView();
                }
            }
            catch (Exception e)
            {
                Log.MessageNReportLog(e);
            }
        }

        private void OnBeforeCATEventRequest(object sender, CatEventArgs args)
        {
            try
            {
            }
            catch (Exception e)
            {
                Log.MessageNReportLog(e);
            }
        }
        #endregion

        #region Singleton
        //singleton impl        #########################
        public static WlmViewManager Instance
        {
            get
            {
                // Creation happens inside the lock, so concurrent first reads build one instance
                // and subscribe to WorkspaceChanged only once.
                lock (Padlock)
                {
                    if (_instance == null) 
                    { 
                        _instance = new WlmViewManager();
                      }
                    return _instance;
                }
            }
        }

        #endregion
    }
}
