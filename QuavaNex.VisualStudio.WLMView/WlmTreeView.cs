/*
 * Shows the objects held by WlmObjectManager as an owner-drawn WinForms tree, either as a
 * structured view grouped under two labeled root nodes or as a flat list narrowed by the
 * explorer's filters. DrawStructuredView and DrawFlatView recompute the model's display, clear the
 * tree and call DrawTreeView once per root type, which builds nodes recursively through
 * DrawNodesFrom, each node tagged with its object. AfterSelect caches the chosen node, mouse and
 * key handlers raise SelectionChanged, and OnSelectionChanged refreshes the object's details and
 * then rebuilds only the nodes bound to it through RedrawFrom. The control also loads children
 * when a node expands, creates or replaces documents from dropped files, drags documents out as
 * checked-out files, and underlines the full-text filter match while painting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSViewBase.Model;
using QuavaNex.VisualStudio.WLMModel;
using ElveLia;
using Clipboard = System.Windows.Forms.Clipboard;
using ImageListStreamer = System.Windows.Forms.ImageListStreamer;
using Keys = System.Windows.Forms.Keys;
using MenuItem = System.Windows.Forms.ToolStripMenuItem;
using MessageBox = System.Windows.Forms.MessageBox;
using Rectangle = System.Drawing.Rectangle;

namespace QuavaNex.VisualStudio.WLMView
{
  public class WlmTreeView : UserControl, IWlmView
  {
    /// <summary>
    /// Maps an icon name to its index in the tree's ImageList, filled by DrawNodesFrom as new icon
    /// names appear; being static, it is shared by every instance of this control.
    /// </summary>
    static readonly Hashtable IconIdx = new Hashtable();
    /// <summary>
    /// True after DrawStructuredView and false after DrawFlatView; it switches checkboxes on, skips
    /// childless roots and hides the structured-view menu entry.
    /// </summary>
    bool _structuredViewMode;
    /// <summary>
    /// Set only by the AfterSelect handler, so it lags behind _treeView.SelectedNode until that
    /// event has fired.
    /// </summary>
    TreeNode _selectedNode;

    /// <summary>
    /// Reading returns the tagged object of the cached node, or null with no selection; writing
    /// clears the selection and then selects the first node whose object has the given id.
    /// </summary>
    public WLMModel.WlmObject SelectedObject
    {
      get
      {
        TreeNode tn = SelectedNode;
        if (tn == null)
          return null;
        return (WLMModel.WlmObject) tn.Tag;
      }
      set
      {
        _treeView.SelectedNode = null;
        if (value == null || String.IsNullOrEmpty(value.Id))
          return;
        // Does nothing when no node carries that id, leaving the tree with no selection after the
        // line above.
        SelectNodeById(value.Id, _treeView.Nodes);
      }
    }

    private TreeNode SelectedNode
    {
      get { return _selectedNode; }
    }

    private System.ComponentModel.IContainer components = null;
    #region Event

    /// <summary>
    /// The single child control, docked to fill this control and drawn in OwnerDrawText mode.
    /// </summary>
    private TreeView _treeView;
    /// <summary>
    /// Used as the tree's state images; its two entries are keyed NoLock and Lock.
    /// </summary>
    private ImageList _lockImageList;
    private ToolTip _toolTip;
    /// <summary>
    /// The balloon of the last clipboard copy, kept so the next copy can dispose it.
    /// </summary>
    private ToolTip _copyToolTip;
    private ImageList _imageList;

    /// <summary>
    /// Raised by the context menu entry that asks to switch to the structured view.
    /// </summary>
    public event ChangeViewRequestEventHandler ChangeView;

    /// <summary>
    /// Raised by the mouse and key handlers; the constructor subscribes OnSelectionChanged to it.
    /// </summary>
    public event SelectionChangedEventHandler SelectionChanged;
    #endregion

    public WlmTreeView()
    {
      InitializeComponent();
      // Icon storage for locked documents
      _treeView.StateImageList = _lockImageList;
      SelectionChanged += OnSelectionChanged;
    }

    /// <summary>
    /// Throws when the resource is absent; DrawNodesFrom catches that and carries on without the
    /// image.
    /// </summary>
    public static Image GetIcon(string name)
    {
      var assembly = Assembly.GetExecutingAssembly();
      // The resource name is built from the icon name. For example, "bug" loads
      // "QuavaNex.VisualStudio.WLMView.Resources.bug.png".
      var stream = assembly.GetManifestResourceStream("QuavaNex.VisualStudio.WLMView."
        + "Resources." + name + ".png");
      if (stream == null)
        throw new Exception("Resource image not found: QuavaNex.VisualStudio.WLMView.Resources."
          + name + ".png");
      return Image.FromStream(stream);
    }

    /// <summary>
    /// Searches depth first, parent before children, and returns the first node whose object id
    /// equals id, or null. Nodes with a null Tag, such as group nodes, are not matched but their
    /// children are still searched.
    /// </summary>
    static TreeNode FindTreeNodeById(string id, TreeNodeCollection treeNodeCollection)
    {
      foreach (TreeNode aNode in treeNodeCollection)
      {
        WLMModel.WlmObject wlmObject = (WLMModel.WlmObject) aNode.Tag;
        if (wlmObject != null && wlmObject.Id.Equals(id))
          return aNode;

        TreeNode result = FindTreeNodeById(id, aNode.Nodes);
        if (result != null)
          return result;
      }
      return null;
    }

    /// <summary>
    /// Builds the node for obj and, recursively, the nodes of its display children, then adds it to
    /// tNodes. Objects whose type is absent from the explorer's TypesToDisplay, and tasks whose
    /// pHDType attribute is System, are skipped along with their whole subtree.
    /// </summary>
    public static void DrawNodesFrom(Hashtable iconIdx, TreeView treeView,
        TreeNodeCollection tNodes, WLMModel.WlmObject obj, List<WLMModel.WlmObject> parentNodes)
    {
      var typesToDisplay = WlmExplorerContentControl.Instance.TypesToDisplay;
      if (!typesToDisplay.Contains(obj.Type))
        return;

      if (obj is WlmTask && "System".Equals(obj.GetAttributeValue("pHDType")))
        return;

      // Does the icon exist ?
      if (!iconIdx.Contains(obj.IconName))
      {
        if (treeView.ImageList == null)
          treeView.ImageList = new ImageList();
        // The index is taken before the image is added, so it is the position the new image takes:
        // with three images already loaded, the icon is recorded at index 3.
        iconIdx[obj.IconName] = treeView.ImageList.Images.Count;
        // Add the icon to the tree view
        try
        {
          treeView.ImageList.Images.Add(GetIcon(obj.IconName));
        }
        catch (Exception ex)
        {
          // A message box appears only when Log.Debug is positive; the error is always written to
          // the debug output.
          if (Log.Debug > 0)
            MessageBox.Show(ex.Message);
          Debug.WriteLine(ex.Message);
        }
      }

      // Création du noeud
      TreeNode tn = new WlmTreeNode(obj, treeView, "")
      {
        Tag = obj
      };
      {
        // Checked mirrors the object's lock flag, and the tree's state images are the NoLock and
        // Lock entries of _lockImageList.
        tn.Checked = obj.Locked;
      }
      // The object that equals the current intent of CatToolServices is shown in bold.
      if (CatToolServices.Instance.CurrentIntent != null
        && CatToolServices.Instance.CurrentIntent.Equals(obj))
      {
        string name = tn.Text;
        tn.NodeFont = new Font(treeView.Font, FontStyle.Bold);
        tn.Text = name;
      }
      // Generic tasks that have a workspace are shown in italics; when an object is both the
      // current intent and such a task, italic replaces bold.
      if (obj is WlmGenericTask)
      {
        WlmGenericTask task = obj as WlmGenericTask;
        if (null != task.Workspace)
          tn.NodeFont = new Font(treeView.Font, FontStyle.Italic);
      }
      // Sort displayed child by title
      obj.DisplayChildren.Sort(WlmObject.PrioCompare);
      // parentNodes collects every object already drawn on this path. Children found in it are
      // skipped, so a cycle in DisplayChildren cannot recurse forever. When parentNodes is null,
      // as the two-argument DrawNodesFrom passes it, no such guard applies.
      if (null != parentNodes)
        parentNodes.Add(obj);

      // Each child is passed through GetSpecializedObject before drawing, and the children are
      // drawn into tn.Nodes before tn itself is added below.
      foreach (WLMModel.WlmObject wlmObject in obj.DisplayChildren)
        if (parentNodes == null || !parentNodes.Contains(wlmObject))
          DrawNodesFrom(iconIdx, treeView, tn.Nodes, WlmObjectManager.GetSpecializedObject(wlmObject), parentNodes);

      tNodes.Add(tn);
    }

    /// <summary>
    /// Called from the context menu and from Ctrl+C.
    /// </summary>
    private void CopyTextToClipboardAndDisplayTooltip(string text)
    {
      Clipboard.SetDataObject(text);
      // The balloon is shown once while inactive, then activated and shown again for 2000 ms. The
      // position is the selected node's location, so a selected node is required. The tip of the
      // previous copy is released first.
      if (null != _copyToolTip) _copyToolTip.Dispose();
      ToolTip tt = _copyToolTip = new ToolTip { ShowAlways = true, Active = false, IsBalloon = true };
      // Throws when no node is selected; both callers catch and log the exception.
      Point p = _treeView.SelectedNode.Bounds.Location;
      tt.Show(text + Properties.WLMView_Resources._was_copied_to_clipboard, this, p, 10);
      tt.Active = true;
      tt.Show(text + Properties.WLMView_Resources._was_copied_to_clipboard, this, p, 2000);
    }

    /// <summary>
    /// Shows the Unclassified task.
    /// </summary>
    private void DisplayUnclassifiedTask()
    {
      try
      {
        // Collects the ids of every generic task that already appears somewhere in the tree.
        HashSet<string> classifiedItems = new HashSet<string>();

        DisplayUnclassifiedTask_internal(classifiedItems, _treeView.Nodes);

        var unclassifiedTasks = new List<WlmObject>();
        // Any generic task of the object manager whose id was not collected goes into
        // unclassifiedTasks.
        foreach (var theObj in WlmObjectManager.Instance.WlmObjectList.Where(x => x is WlmGenericTask))
          if (!classifiedItems.Contains(theObj.Id))
            unclassifiedTasks.Add(theObj);
      }
      finally
      {
      }
    }

    /// <summary>
    /// Displays the unclassified task_internal.
    /// </summary>
    /// <param name="classifiedItems">The classified items.</param>
    /// <param name="treeNodeCollection">The tree node collection.</param>
    private void DisplayUnclassifiedTask_internal(
        HashSet<string> classifiedItems,
        TreeNodeCollection treeNodeCollection)
    {
      // Walks the whole subtree recursively, adding the id of each node tagged with a
      // WlmGenericTask.
      foreach (TreeNode child in treeNodeCollection)
      {
        WlmGenericTask theWlmTask = child.Tag as WlmGenericTask;
        if (null != theWlmTask)
          classifiedItems.Add(theWlmTask.Id);

        DisplayUnclassifiedTask_internal(classifiedItems, child.Nodes);
      }
    }

    /// <summary>
    /// Rebuilds the children of every node bound to obj from its current DisplayChildren, leaving
    /// the rest of the tree untouched; failures are logged, and EndUpdate runs in finally so
    /// painting always resumes.
    /// </summary>
    private void RedrawFrom(WlmObject obj)
    {
      _treeView.BeginUpdate();
      try
      {
        // The same object can appear under several parents, so every matching node is rebuilt, not
        // just the first.
        var nodeList = GetNodes(obj);
        foreach (var node in nodeList)
        {
          // Old child nodes are removed first so the redraw does not add duplicates.
          node.Nodes.Clear();
          var objFromNode = (WlmObject) node.Tag;
          foreach (WlmObject theObj in objFromNode.DisplayChildren)
            DrawNodesFrom(node.Nodes, theObj);
        }
      }
      catch (Exception ex)
      {
        Log.MessageNReportLog(ex);
      }
      finally
      {
        _treeView.EndUpdate();
      }
    }

    /// <summary>
    /// Gets the nodes.
    /// </summary>
    /// <param name="obj">The obj.</param>
    /// <returns>IEnumerable&lt;TreeNode&gt;.</returns>
    private IEnumerable<TreeNode> GetNodes(WlmObject obj)
    {
      // Gathers every node in the tree whose object has obj's id, in depth-first order.
      var nodeList = new List<TreeNode>();
      GetNodes(obj, _treeView.Nodes, ref nodeList);
      return nodeList;
    }

    /// <summary>
    /// Adds one node tree for each object whose Type equals rootType, either under a new group node
    /// labeled rootName or at the tree's top level when rootName is null or empty. Exceptions are
    /// logged, not thrown.
    /// </summary>
    private void DrawTreeView(string rootType, string rootName, bool bActiveFilter)
    {
      try
      {
        _treeView.CheckBoxes = _structuredViewMode;

        // All objects of the manager are sorted with WlmObject.PrioCompare, so roots appear in
        // that order.
        List<WlmObject> sortedObjects = WlmObjectManager.Instance.Objects.Values.Cast<WlmObject>().ToList();
        sortedObjects.Sort(WlmObject.PrioCompare);
        TreeNodeCollection col;
        if (!String.IsNullOrEmpty(rootName))
        {
          // The group node has no tagged object, so SelectedObject is null while it is selected.
          TreeNode groupNode = new TreeNode(rootName, 0, 0) { ImageIndex = -1 };
          _treeView.Nodes.Add(groupNode);
          col = groupNode.Nodes;
        }
        else
          col = _treeView.Nodes;
        // rootType must not be null, since Equals is called on it.
        foreach (WlmObject obj in sortedObjects.Where(x => rootType.Equals(x.Type)))
        {
          // In structured views, don't show empty data for report and tasks
          if (_structuredViewMode && obj.DisplayChildren.Count == 0)
            continue;
          // Filter
          bool ok = true;
          // Every filter of the explorer must accept the object; filters that are neither
          // string-attribute nor date filters are ignored.
          if (bActiveFilter)
            foreach (WlmFilter filter in WlmExplorerContentControl.Instance.FilterList)
            {
              WlmStringAttrFilter stringFilter = filter as WlmStringAttrFilter;
              if (stringFilter != null)
                ok = ok && stringFilter.Contains(obj);
              WlmDateFilter dateFilter = filter as WlmDateFilter;
              if (dateFilter != null)
                ok = ok && dateFilter.Contains(obj);
            }

          // Full text filter
          if (!String.IsNullOrEmpty(WlmExplorerContentControl.Instance.FilterUc.FullTextFilter))
            ok = ok &&
              WlmExplorerContentControl.Instance.SearchRegex.Matches(obj.Title).Count > 0;

          // The full-text test applies even when bActiveFilter is false, matching SearchRegex
          // against the object's Title.
          if (ok)
            DrawNodesFrom(col, WlmObjectManager.GetSpecializedObject(obj));
        }
        // Only the top two levels are expanded: each root node and its direct children.
        if (_structuredViewMode)
          foreach (TreeNode node in _treeView.Nodes)
          {
            node.Expand();
            foreach (TreeNode subNode in node.Nodes)
              subNode.Expand();
          }
      }
      catch (Exception ex)
      {
        Log.MessageNReportLog(ex);
      }
      finally
      {
      }
    }

    /// <summary>
    /// Gets all the node binded to the given object.
    /// </summary>
    /// <param name="obj">The object to look for.</param>
    /// <param name="nodesForSearch">The tree nodes where search has to be done.</param>
    /// <param name="nodeList">The node list.</param>
    private void GetNodes(WlmObject obj, IEnumerable nodesForSearch, ref List<TreeNode> nodeList)
    {
      // Unlike FindTreeNodeById it keeps searching after a match and appends all matches to
      // nodeList.
      foreach (TreeNode node in nodesForSearch)
      {
        // Nodes with a null Tag are skipped but their subtrees are still searched.
        if (null != node.Tag && obj.Id == ((WlmObject) node.Tag).Id)
          nodeList.Add(node);
        GetNodes(obj, node.Nodes, ref nodeList);
      }
    }

    /// <summary>
    /// Called for each WLM objects to draw
    /// </summary>
    /// <param name="tNodes">The subtree collection</param>
    /// <param name="obj">The WLM domain object.</param>
    private void DrawNodesFrom(TreeNodeCollection tNodes, WlmObject obj)
    {
      // Passes null as parentNodes, so the recursive draw keeps no list of visited objects.
      DrawNodesFrom(IconIdx, _treeView, tNodes, obj, null);
    }

    /// <summary>
    /// Selects the node in the tree corresponding to the object with the given id.
    /// </summary>
    /// <param name="id">The search id.</param>
    /// <param name="treeNodeCollection">The tree nodes collection where the search is done.</param>
    private void SelectNodeById(String id, TreeNodeCollection treeNodeCollection)
    {
      // Finds the first node with that id, expands it, selects it and expands each of its
      // ancestors so it becomes visible.
      TreeNode tn = FindTreeNodeById(id, treeNodeCollection);
      if (tn == null)
        return;

      tn.Expand();
      _treeView.SelectedNode = tn;

      ExpandTo(tn);
    }

    /// <summary>
    /// Expands every ancestor of tNode, walking up through Parent until it reaches a top-level
    /// node.
    /// </summary>
    void ExpandTo(System.Windows.Forms.TreeNode tNode)
    {
      System.Windows.Forms.TreeNode parent = tNode.Parent;
      if (parent == null)
        return;

      parent.Expand();
      ExpandTo(parent);
    }

    #region Menu handling

    void OnGoToStructuredView(object sender, EventArgs e)
    {
      try
      {
        // Exceptions thrown by ChangeView subscribers are logged, not passed on.
        ChangeView.Invoke(sender, e);
      }
      catch (Exception ex)
      {
        Log.MessageNReportLog(ex);
      }
    }

    void OnCopyElementTitle(object sender, EventArgs e)
    {
      try
      {
        if (SelectedObject != null)
        {
          // Copies the name, or the id when the name is null.
          CopyTextToClipboardAndDisplayTooltip(SelectedObject.Name ?? SelectedObject.Id);
        }
      }
      catch (Exception ex)
      {
        Log.MessageNReportLog(ex);
      }
    }
    #endregion

    /// <summary>
    /// Shows the selected object in the properties window, fetches fresh details for it and its
    /// children, stores the refreshed object in the manager, recomputes the display and rebuilds
    /// that object's nodes. With no selection it only clears the properties window.
    /// </summary>
    void OnSelectionChanged(object sender, EventArgs e)
    {
      try
      {
        // Read through the node cached by AfterSelect, which the tree raises when SelectedNode is
        // set in the mouse handler, before SelectionChanged is invoked.
        WLMModel.WlmObject obj = SelectedObject;
        if (null == obj)
        {
          WlmPropertiesWindow.Clear();
          return;
        }

        // Fills the property window
        WlmPropertiesWindow.Fill(obj);

        // Get the latest object definition and update the list of the UI
        obj.GetDetails(false);

        // Children are refreshed concurrently; for each child that is a specialized object, its
        // specification-document children are refreshed too.
        System.Threading.Tasks.Parallel.ForEach(obj.Children, delegate(WlmObject theObj)
        {
          if (WlmObjectManager.IsSpecializedObject(WlmObjectManager.GetSpecializedObject(theObj)))
          {
            theObj.GetDetails(false);
            foreach (WlmObject theSpecDoc in theObj.Children.Where(x => x is WlmSpecificationDocument))
            {
              theSpecDoc.GetDetails(false);
            }
          }
        });

        // Update the child list in the tree as the details have been refreshed
        obj = WlmObjectManager.Instance.AddOrUpdateObject(obj);
        // Refill the property window
        WlmPropertiesWindow.Fill(obj);

        // Re-compute the display for the entire model.
        WlmObjectManager.Instance.ComputeDisplay();

        // Redraw tree as child list has been updates
        RedrawFrom(obj);
      }
      catch (Exception ex)
      {
        Log.MessageNReportLog(ex);
      }
    }

    /// <summary>
    /// Clears this instance.
    /// </summary>
    public void Clear()
    {
      // Removes every node, leaving the view mode and the icon index unchanged.
      _treeView.Nodes.Clear();
    }

    /// <summary>
    /// Draws the structured view.
    /// </summary>
    public void DrawStructuredView()
    {
      // Re-compute the display for the entire model.
      WlmObjectManager.Instance.ComputeDisplay();

      // Draws two groups, incident reports then tasks, with the explorer's attribute and date
      // filters off; the full-text filter still applies.
      _structuredViewMode = true;
      // Layout and painting stay suspended until both groups are drawn, so the tree repaints once.
      _treeView.SuspendLayout();
      _treeView.BeginUpdate();
      _treeView.Nodes.Clear();

      DrawTreeView("SOLVETORRel_Regular", Properties.WLMView_Resources.Incident_Reports, false);
      DrawTreeView("SOLVETORPrg_Project", Properties.WLMView_Resources.Tasks, false);
      DisplayUnclassifiedTask();
      _treeView.EndUpdate();
      _treeView.ResumeLayout();
    }

    /// <summary>
    /// Draws the flat view.
    /// </summary>
    public void DrawFlatView()
    {
      // Draws bugs then tasks straight at the top level, with the explorer's filters on and no
      // group nodes.
      _treeView.Nodes.Clear();
      _structuredViewMode = false;
      // Re-compute the display for the entire model.
      WlmObjectManager.Instance.ComputeDisplay();

      _treeView.BeginUpdate();
      DrawTreeView("DSXWI_Bug", null, true);
      DrawTreeView("SOLVETORPrg_Task", null, true);
      _treeView.EndUpdate();
    }

    #region UI manipulation

    /// <summary>
    /// Keeps _selectedNode in step with the tree, which SelectedObject depends on.
    /// </summary>
    private void _treeView_AfterSelect(object sender, TreeViewEventArgs e)
    {
      _selectedNode = _treeView.SelectedNode;
    }

    /// <summary>
    /// Cancels every check change raised through this event, keeping the checkbox image in the
    /// state DrawNodesFrom set.
    /// </summary>
    private void _treeView_BeforeCheck(object sender, TreeViewCancelEventArgs e)
    {
      // To avoid the CheckBoxes animation of the Tree at startup
      e.Cancel = true;
    }

    /// <summary>
    /// Children of type WlmSystemObject are placeholders; when any is found, the real children are
    /// searched, the placeholder is removed and the node's child nodes are rebuilt from the
    /// object's Children.
    /// </summary>
    private void _treeView_BeforeExpand(object sender, TreeViewCancelEventArgs e)
    {
      try
      {
        WlmObject parentObj = e.Node.Tag as WlmObject;
        if (null == parentObj)
          return;

        bool doDraw = false;
        // ToList takes a copy, so the Remove call inside the loop does not disturb this
        // enumeration.
        var children = parentObj.Children.OfType<WlmSystemObject>().Cast<WlmObject>().ToList();
        foreach (WlmObject sysObj in children)
        {
          if (sysObj is WlmSystemObject)
          {
            // Remove the dummy object and search for real children
            parentObj.SearchForChildren();
            parentObj.Children.Remove(sysObj);
            doDraw = true;
          }
        }

        // Add the "real" children of obj
        if (doDraw)
        {
          // Clearing first drops the placeholder node before the real children are drawn.
          e.Node.Nodes.Clear();
          foreach (WlmObject obj in parentObj.Children)
          {
            DrawNodesFrom(e.Node.Nodes, obj);
          }
        }
      }
      catch (Exception ex)
      {
        Log.MessageNReportLog(ex);
      }
    }

    /// <summary>
    /// Double-click passes the selected object, possibly null, to WlmObjectController.Navigate.
    /// </summary>
    private void _treeView_DoubleClick(object sender, EventArgs e)
    {
      try
      {
        // Perform dblclick navigation
        WlmObjectController.Navigate(SelectedObject);
      }
      catch (Exception ex)
      {
        Log.MessageNReportLog(ex);
      }
    }

    /// <summary>
    /// Handles files dropped on a node. On a document exactly one file replaces its content; on a
    /// function each file becomes a new document of a type picked in DropDialog. Drops on other
    /// objects, or drops with no file list, do nothing.
    /// </summary>
    private void _treeView_DragDrop(object sender, DragEventArgs e)
    {
      try
      {
        var files = (string[]) (e.Data.GetData(DataFormats.FileDrop));
        if (files == null)
          return;

        Point p = ((TreeView) sender).PointToClient(new Point(e.X, e.Y));
        TreeNode targetNode = ((TreeView) sender).GetNodeAt(p);
        // The drop point is converted to client coordinates to find the node under the pointer.
        var targetObj = (WlmObject) targetNode.Tag;
        if (!(targetObj is WlmFunction) && !(targetObj is WlmGenericDocument))
          return;

        Log.HistoryLog("command", "_treeView_DragDrop Doc");

        if (targetObj is WlmGenericDocument) // Replace document
        {
          if (files.Length > 1)
          {
            MessageBox.Show(Properties.Resources.WLMTreeView__treeView_DragDrop_More_than_one_file_cannot_be_dropped_on_this_item);
            return; // Only one file allowed
          }

          WlmGenericDocument genDoc = targetObj as WlmGenericDocument;
          // Store doc infos
          var docTitle = genDoc.GetAttributeValue("title");
          // The first father is taken as the document's owner, and its current document ids are
          // kept so the replacement can be found by its new id after the redraw.
          var docOwner = genDoc.Fathers[0];
          var ownerChildIds = docOwner.Children.OfType<WlmGenericDocument>().Select(child => child.Id).ToList();

          string newFileName = files[0];
          var result = MessageBox.Show(
              string.Format(Properties.WLMView_Resources.Do_you_want_to_update_the_content_of_0_with_1_, docTitle, newFileName),
              Properties.Resources.WLMObjectController_UploadDocCmd_Warning,
              MessageBoxButtons.YesNo
          );
          if (result == DialogResult.No) return;

          bool islocked = "FALSE" == genDoc.GetAttributeValue("locked");

          if (islocked) WlmCommands.wlm_lock_doc(docOwner.Id, docTitle);

          // Checks the new file in under the owner with the old title; the old object is then
          // deleted, removed from the owner and the owner is re-registered before the model is
          // checked and the view redrawn.
          WlmCommands.wlm_ci_doc(docOwner.Id, docTitle, files[0]);

          docOwner.GetDetails(true);
          WlmObjectManager.Instance.DeleteObject(genDoc);
          docOwner.Children.Remove(genDoc);
          docOwner = WlmObjectManager.Instance.AddOrUpdateObject(docOwner);
          WlmObjectManager.Instance.CheckModel();
          // Takes the file name after the last backslash: for C:\docs\spec.docx the index is 7 and
          // the title becomes spec.docx.
          var docIndex = newFileName.LastIndexOf("\\", StringComparison.Ordinal);
          docTitle = newFileName.Substring(docIndex + 1, newFileName.Length - docIndex - 1);
          if (islocked) WlmCommands.wlm_unlock_doc(docOwner.Id, docTitle);

          WlmExplorerContentControl.Instance.DrawView();

          // The first document child whose id was not recorded before the drop is the replacement;
          // it is selected and given the dropped file's path.
          foreach (var child in docOwner.Children)
          {
            if (child is WlmGenericDocument && !ownerChildIds.Contains(child.Id))
            {
              SelectedObject = child;
              (child as WlmGenericDocument).FilePath = files[0];
              break;
            }
          }
          return;
        }

        foreach (var filename in files)
        {
          // The dialog lists all dropped files; Cancel stops processing of any remaining files.
          var dialog = new DropDialog(new List<string>(files));
          dialog.ShowDialog();
          if (dialog.DialogResult == DialogResult.Cancel) return;

          WlmGenericDocument doc;

          switch (dialog.SelectedType)
          {
            case DocumentType.PES:
              WlmSpecificationDocument s = new WlmSpecificationDocument("");
              s.Policy = "SOLVETORFun_SpecificationDocumentPolicy";
              doc = s;
              break;
            case DocumentType.DES:
              WlmDesignDocument d = new WlmDesignDocument("");
              d.Policy = "SOLVETORFun_DesignDocumentPolicy";
              doc = d;
              break;
            case DocumentType.Document:
              WlmDocument dc = new WlmDocument("");
              dc.Policy = "Document";
              doc = dc;
              break;
            // A type other than PES, DES or Document skips this file without creating anything.
            default:
              continue;
          }

          var docIndex = filename.LastIndexOf(@"\", StringComparison.Ordinal);
          var docTitle = filename.Substring(docIndex + 1, filename.Length - docIndex - 1);
          // The new document is related to the drop target before it is created on the server.
          doc.RelObject = targetObj;

          List<WlmObject> createdObjects;
          WlmObjectManager.Instance.CreateObjectInEnovia(doc, out createdObjects);

          // The file is checked in only when creation yields exactly one object, and the method
          // returns if that object is not a document.
          if (createdObjects.Count == 1)
          {
            WlmGenericDocument result = createdObjects[0] as WlmGenericDocument;
            if (null == result)
              return;
            WlmCommands.wlm_ci_doc(result.Id, docTitle, filename);
            result.GetDetails(true);
            // Adding to the target's children and re-registering the object puts the new document
            // in the tree after DrawView; it is then selected and given the description typed in
            // the dialog.
            targetObj.Children.Add(result);
            result = (WlmGenericDocument) WlmObjectManager.Instance.AddOrUpdateObject(result);
            WlmExplorerContentControl.Instance.DrawView();

            foreach (var child in targetObj.Children)
            {
              if (child.Id == result.Id)
              {
                SelectedObject = child;
                (child as WlmGenericDocument).FilePath = filename;
                child.ModifyAttribute("description", dialog.Description);
                break;
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        Log.MessageNReportLog(ex);
      }
    }

    /// <summary>
    /// Every drag entering the tree is accepted as a copy; the drop handler decides what to do with
    /// it.
    /// </summary>
    private void _treeView_DragEnter(object sender, DragEventArgs e)
    {
      e.Effect = DragDropEffects.Copy;
    }

    /// <summary>
    /// Paints a node's label, underlining the part that matches the explorer's full-text filter;
    /// nodes that do not match fall back to default drawing.
    /// </summary>
    private void _treeView_DrawNode(object sender, DrawTreeNodeEventArgs e)
    {
      try
      {
        Rectangle rect = e.Bounds;
        // The label area is cleared to white before any text is drawn over it.
        e.Graphics.FillRectangle(Brushes.White, rect);
        e.Graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;

        Font theFont = e.Node.TreeView.Font;

        string fullText = e.Node.Text;
        string subText = fullText;
        string filterText = WlmExplorerContentControl.Instance.FilterUc.FullTextFilter;
        Regex regex = WlmExplorerContentControl.Instance.SearchRegex;
        // SearchRegex decides whether the node matches at all; the literal filter text then
        // decides which characters are underlined.
        if (!"".Equals(filterText) && regex.Matches(subText).Count > 0)
        {
          char[] charsToTrim = { '*' };
          // Leading and trailing asterisks are stripped, so a filter of *login* underlines the
          // literal login.
          string trimmedFilter = filterText.Trim(charsToTrim);
          Font highlightFont = new Font(theFont, FontStyle.Underline);
          // When the trimmed filter still has an inner '*' or a '?', or was only asterisks, there
          // is no single literal to locate, so the whole label is underlined.
          if (trimmedFilter.Contains("*") || trimmedFilter.Contains("?") || trimmedFilter.Length == 0)
          {
            // The six spaces are appended only once, checked by EndsWith, so repeated paints do
            // not keep lengthening the label.
            if (!fullText.EndsWith("      "))
              e.Node.Text = fullText + "      ";
            e.Graphics.DrawString(fullText, highlightFont, SystemBrushes.WindowText, rect);
            e.DrawDefault = false;
          }
          else
          {
            // Store indexes
            int foundIndex = fullText.ToLower().IndexOf(trimmedFilter.ToLower(), StringComparison.Ordinal);
            // For Fix login bug with filter login, the search finds index 4, giving Fix before the
            // match and  bug after it; a match at index 0 leaves this part null.
            string partToDrawNormal = null;
            if (foundIndex > 0)
              partToDrawNormal = fullText.Substring(0, foundIndex);
            string partToDrawEnd = fullText.Substring(foundIndex + trimmedFilter.Length);
            // Draws first part of the full text
            float partToDrawNormalSize = 0;
            PointF startPoint;
            // Prepare measuring format for spaces at the end
            StringFormat measureFormat = StringFormat.GenericTypographic;
            measureFormat.Trimming = StringTrimming.None;
            measureFormat.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;
            if (partToDrawNormal != null)
            {
              startPoint = new PointF(rect.Left, rect.Top);
              partToDrawNormalSize = e.Graphics.MeasureString(partToDrawNormal, theFont, startPoint, measureFormat).Width;
              // A part ending in a space gets one more space width added to its measured width.
              if (partToDrawNormal.EndsWith(" "))
                partToDrawNormalSize += e.Graphics.MeasureString(" ", theFont).Width;
              e.Graphics.DrawString(partToDrawNormal, theFont, SystemBrushes.WindowText, rect);
            }
            // Draws Hightlighted part
            startPoint = new PointF(rect.Left + partToDrawNormalSize, rect.Top);
            float partToDrawFilterSize = e.Graphics.MeasureString(trimmedFilter, highlightFont, startPoint, measureFormat).Width;
            if (trimmedFilter.EndsWith(" "))
              partToDrawFilterSize += e.Graphics.MeasureString(" ", theFont).Width;
            // The underlined part draws the filter's own characters, not the label's, at the x
            // offset measured for the text before it.
            e.Graphics.DrawString(trimmedFilter, highlightFont, SystemBrushes.WindowText, rect.Left + partToDrawNormalSize, rect.Top);

            // Draws Last bit
            if (partToDrawEnd.Length > 0)
              e.Graphics.DrawString(partToDrawEnd, theFont, SystemBrushes.WindowText, rect.Left + partToDrawNormalSize + partToDrawFilterSize, rect.Top);
          }
          // The underline font is created on every matching paint and released here.
          highlightFont.Dispose();
        }
        else
          e.DrawDefault = true;
      }
      catch (Exception ex)
      {
        Log.MessageNReportLog(ex);
      }
    }

    /// <summary>
    /// Starts a drag from the selected node: a document is checked out to a temporary file and
    /// offered both as a file drop and as its path string, while any other object with a name is
    /// offered as that name. Any exception cancels the drag silently.
    /// </summary>
    private void _treeView_ItemDrag(object sender, ItemDragEventArgs e)
    {
      try
      {
        DataObject data = null;
        var obj = SelectedObject;

        if (obj is WlmGenericDocument)
        {
          Log.HistoryLog("command", "_treeView_ItemDrag Doc");

          WlmGenericDocument doc = obj as WlmGenericDocument;

          string title = doc.GetAttributeValue("title");
          WlmObject owner = doc.Fathers[0];

          // The checked-out file is named after the document's title inside a temporary folder;
          // the path returned by wlm_co_doc replaces it.
          string tmpFile = Utility.GetTempFolderName(".tmp") + @"\" + title;

          tmpFile = WlmCommands.wlm_co_doc(owner.Id, title, tmpFile);

          string[] files = { tmpFile };

          data = new DataObject(DataFormats.FileDrop, files);
          data.SetData(DataFormats.StringFormat, files[0]);
        }
        else if (null != obj.Name)
          data = new DataObject(DataFormats.StringFormat, obj.Name);

        if (null != data)
          DoDragDrop(data, DragDropEffects.Copy);
      }
      catch (Exception)
      {
        /* ignore */
      }
    }

    /// <summary>
    /// Ctrl+C copies the selected object's name; arrow, Page Up and Page Down keys schedule a
    /// selection refresh.
    /// </summary>
    private void _treeView_KeyDown(object sender, KeyEventArgs e)
    {
      try
      {
        if (e.Control && e.KeyCode == Keys.C)
          CopyTextToClipboardAndDisplayTooltip(SelectedObject.Name);
        else if (e.KeyCode == Keys.Up
          || e.KeyCode == Keys.Down
          || e.KeyCode == Keys.Next
          || e.KeyCode == Keys.Prior)
          // The tree moves its selection after KeyDown, so the refresh is posted to run once
          // the key is handled.
          BeginInvoke(SelectionChanged, sender, e);
      }
      catch (Exception ex)
      {
        Log.MessageNReportLog(ex);
      }
    }

    /// <summary>
    /// Every press on a node selects it and raises SelectionChanged; a right-click also builds a
    /// fresh context menu for the node's object.
    /// </summary>
    private void _treeView_MouseDown(object sender, MouseEventArgs e)
    {
      try
      {
        TreeNode tn = _treeView.GetNodeAt(e.Location);
        if (tn == null)
          return;

        _treeView.SelectedNode = tn;
        SelectionChanged.Invoke(sender, e);
        // If mouse button is right, display context menu
        if (e.Button == MouseButtons.Right)
        {
          if (null == tn)
            return;

          _treeView.SelectedNode = tn;
          WLMModel.WlmObject obj = SelectedObject;
          if (null == obj)
            return;

          List<Command> commandList = obj.Commands;

          var contextMenu = new ContextMenuStrip();
          // The copy entry is always first; the structured-view entry is added only for tasks and
          // bugs in flat mode.
          contextMenu.Items.Add(new MenuItem(Properties.WLMView_Resources.Copy_object_name_to_clipboard, null,
              OnCopyElementTitle, Keys.C | Keys.Control));
          if (!_structuredViewMode && (obj is WlmTask || obj is WlmBug))
            contextMenu.Items.Add(new MenuItem(Properties.WLMView_Resources.Go_to_structured_view, null, OnGoToStructuredView));

          // For the workspace whose name matches the current one, the first root of the workspace
          // view's tree adds its own entries; when that root or its object is missing, the method
          // returns without attaching the menu.
          if (obj is WlmWorkspace &&
              obj.Name.Equals(CatToolServices.Instance.WorkspaceName))
          {
            var rootNode = WlmViewManager.Tree.Nodes[0] as CatwsViewTreeNode;
            if (rootNode == null)
              return;

            CatWsViewObject wsViewObj = rootNode.AssocObject;
            if (wsViewObj == null)
              return;
            wsViewObj.FillContextualMenu(ref contextMenu);
          }

          if (null == commandList)
            return;
          // The object's commands are appended and the object is handed to the controller that
          // runs those commands.
          WlmViewManager.AddObjectsCommandToMenu(commandList, contextMenu);
          WlmObjectController.SelectedObject = obj;
          // The menu is attached to the node, not shown directly, so the tree displays it for the
          // right-click. The menu of an earlier click is released first.
          if (null != tn.ContextMenuStrip) tn.ContextMenuStrip.Dispose();
          tn.ContextMenuStrip = contextMenu;
        }
      }
      catch (Exception ex)
      {
        Log.MessageNReportLog(ex);
      }
    }

    /// <summary>
    /// Shows the hovered object's title and tooltip text, clearing the tooltip over empty space or
    /// untagged nodes.
    /// </summary>
    private void _treeView_MouseMove(object sender, MouseEventArgs e)
    {
      try
      {
        TreeNode tn = _treeView.GetNodeAt(e.X, e.Y);
        if (tn != null && null != tn.Tag)
        {
          if (tn.Tag is WlmObject)
          {
            WlmObject obj = tn.Tag as WlmObject;
            var tip = obj.Title + "\r\n" + obj.Tooltip;
            // Comparing first avoids setting the same text again on every mouse move.
            if (tip != _toolTip.GetToolTip(_treeView))
              _toolTip.SetToolTip(_treeView, tip);
          }
          else
          {
            _toolTip.SetToolTip(_treeView, "");
          }
        }
        else
        {
          _toolTip.SetToolTip(_treeView, "");
        }
      }
      catch (Exception ex)
      {
        Log.MessageNReportLog(ex);
      }
    }

    /// <summary>
    /// Disposing components also disposes the two image lists and the hover tooltip, which were
    /// created inside that container.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Creates the tree and its components, loads both image lists from this control's resources,
    /// and wires each tree event to its handler.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WlmTreeView));
      this._treeView = new System.Windows.Forms.TreeView();
      this._imageList = new System.Windows.Forms.ImageList(this.components);
      this._lockImageList = new System.Windows.Forms.ImageList(this.components);
      this._toolTip = new System.Windows.Forms.ToolTip(this.components);
      this.SuspendLayout();
      // 
      // _treeView
      // 
      this._treeView.AllowDrop = true;
      this._treeView.CheckBoxes = true;
      this._treeView.Dock = System.Windows.Forms.DockStyle.Fill;
      this._treeView.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
      this._treeView.ImageIndex = 0;
      this._treeView.ImageList = this._imageList;
      this._treeView.Location = new System.Drawing.Point(0, 0);
      this._treeView.Name = "_treeView";
      this._treeView.SelectedImageIndex = 0;
      this._treeView.Size = new System.Drawing.Size(150, 150);
      this._treeView.TabIndex = 0;
      this._treeView.BeforeCheck += new System.Windows.Forms.TreeViewCancelEventHandler(this._treeView_BeforeCheck);
      this._treeView.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this._treeView_BeforeExpand);
      this._treeView.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(this._treeView_DrawNode);
      this._treeView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this._treeView_ItemDrag);
      this._treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this._treeView_AfterSelect);
      this._treeView.DragDrop += new System.Windows.Forms.DragEventHandler(this._treeView_DragDrop);
      this._treeView.DragEnter += new System.Windows.Forms.DragEventHandler(this._treeView_DragEnter);
      this._treeView.DoubleClick += new System.EventHandler(this._treeView_DoubleClick);
      this._treeView.KeyDown += new System.Windows.Forms.KeyEventHandler(this._treeView_KeyDown);
      this._treeView.MouseDown += new System.Windows.Forms.MouseEventHandler(this._treeView_MouseDown);
      this._treeView.MouseMove += new System.Windows.Forms.MouseEventHandler(this._treeView_MouseMove);
      // 
      // _imageList
      // 
      this._imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_imageList.ImageStream")));
      this._imageList.TransparentColor = System.Drawing.Color.Transparent;
      this._imageList.Images.SetKeyName(0, "todo.png");
      // 
      // _lockImageList
      // 
      this._lockImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_lockImageList.ImageStream")));
      this._lockImageList.TransparentColor = System.Drawing.Color.Transparent;
      this._lockImageList.Images.SetKeyName(0, "NoLock.png");
      this._lockImageList.Images.SetKeyName(1, "Lock.png");
      // 
      // _toolTip
      // 
      this._toolTip.AutomaticDelay = 1500;
      // 
      // WlmTreeView
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this._treeView);
      this.Name = "WlmTreeView";
      this.ResumeLayout(false);

    }

    #endregion
  }

}
