/*
 * A Windows Forms control that shows workspace operations as a tree with two branches. The local
 * workspace projection branch holds the check results and pending changes; the remote workspace
 * branch holds synchronization, conflicts, validations and pending promotion. Each root node has a
 * context menu, and some have a toolbar button, whose handler clears that root's children,
 * rebuilds them from a workspace command or service call, and stamps the time into the root text.
 * Validation and conflict work goes through async service calls whose continuations and progress
 * callbacks touch the tree on the UI thread. Two subscriptions to the shared event manager reset
 * the tree when a workspace is opened and clear lists after commands succeed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using QuavaNex.VisualStudio.Common.Application.ProgressViewModel;
using QuavaNex.VisualStudio.Common.Business.Services;
using QuavaNex.VisualStudio.Common.Package.Resources.Dictionaries;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSDialog;
using QuavaNex.VisualStudio.CATWSInterop;
using QuavaNex.VisualStudio.CATWSViewBase;
using QuavaNex.VisualStudio.Wlm.Application.Services;
using QuavaNex.VisualStudio.Wlm.Application.ViewModels.SourceCodeManagement.Conflict;
using QuavaNex.VisualStudio.Wlm.Application.ViewModels.SourceCodeManagement.Validation;
using QuavaNex.VisualStudio.Wlm.Business.Model;
using QuavaNex.VisualStudio.Wlm.Business.Model.Conflict;
using QuavaNex.VisualStudio.Wlm.Business.Model.Validation;
using QuavaNex.VisualStudio.Wlm.Business.Services;
using QuavaNex.VisualStudio.Wlm.Infrastructure.Dto;
using QuavaNex.VisualStudio.WLMModel;
using QuavaNex.VisualStudio.WLMView;
using Microsoft.VisualStudio.Shell;

namespace QuavaNex.VisualStudio.WLMProvider.Views
{
  using EnvDTE;
  using EnvDTE80;
  using Resources = QuavaNex.VisualStudio.WLMProvider.Resources;

  /// <summary>
  /// Represents the Alm window control
  /// </summary>
  public partial class AlmInfoPaneControl : UserControl
  {
    /// <summary>
    /// Appended in brackets to root node texts after a refresh, for example " [14:05:09]"; the
    /// validation nodes use it for their start time too.
    /// </summary>
    private const string _timeFormat = "HH:mm:ss";
    /// <summary>
    /// StartNewValidation parses command ids with this pattern followed by "-FFF", so an id must be
    /// the date and time in this shape plus a dash and up to three fractional-second digits; it is
    /// exposed publicly through DateFormat.
    /// </summary>
    private const string _dateFormat = "yyyy-MM-dd_HH-mm-ss";

    // Icon for Validation and child
    private const int _waitingIndex = 24;
    private const int _runningIndex = 25;
    private const int _stoppedIndex = 26;
    /// <summary>
    /// These values are positions in ImageList as filled by InitializeComponent: 21, 22 and 23 hold
    /// the blue, green and red flags, and 24, 25 and 26 hold pause, run and stop; reordering the
    /// image list changes every validation icon.
    /// </summary>
    private const int _unknownIndex = 21;
    private const int _successIndex = 22;
    private const int _errorIndex = 23;

    /// <summary>
    /// Source of the current workspace and user name and of the async validation, history, conflict
    /// listing, download and solve calls.
    /// </summary>
    private readonly IForgeService _forgeService;
    /// <summary>
    /// Called only in the middle stage of SolveConflict, on the UI thread, to turn downloaded
    /// conflict data into a solution.
    /// </summary>
    private readonly ISolveConflictService _solveConflictService;

    /// <summary>
    /// Root for conflicts under the remote branch; its children are keyed by software object id,
    /// which is what SolveConflict removes by.
    /// </summary>
    private TreeNode _mergeRootTreeNode;
    /// <summary>
    /// Root for validation runs; each run is a child whose subtree is rebuilt from its view model.
    /// </summary>
    private TreeNode _validateRootTreeNode;

    /// <summary>
    /// InitializeComponent must run first because InitTreeView uses MainTreeView, and the reset it
    /// triggers enables ToolStrip and the buttons. The null checks come after it, so the designer
    /// controls already exist when an ArgumentNullException is thrown.
    /// </summary>
    public AlmInfoPaneControl(IForgeService forgeService, ISolveConflictService solveConflictService)
    {
      // This call is required by the Windows Form Designer.
      this.InitializeComponent();
      
      // Add any constructor code after the InitializeComponent call
      if (forgeService == null)
        throw new ArgumentNullException("forgeService");
      if (solveConflictService == null)
        throw new ArgumentNullException("solveConflictService");
      this._forgeService = forgeService;
      this._solveConflictService = solveConflictService;
      this.InitTreeView();
    }

    /// <summary>
    /// Builds the fixed skeleton: two top-level nodes, six roots and the four check groups, each
    /// root with its own context menu. The check groups are addressed by position elsewhere (0
    /// undeclared, 1 writable, 2 deleted, 3 other errors), so their order here is a contract with
    /// CheckBtn_Click and OnCatEventRequest. BeginUpdate and EndUpdate batch all redraws into one.
    /// </summary>
    private void InitTreeView()
    {
      this.MainTreeView.BeginUpdate();
      this.MainTreeView.Nodes.Clear();
      var localWorkspaceProjectionTreeNode = new TreeNode("Local workspace projection", 5, 5);
      this.MainTreeView.Nodes.Add(localWorkspaceProjectionTreeNode);
      var remoteWorkspaceTreeNode = new TreeNode("Remote workspace", 5, 5);
      this.MainTreeView.Nodes.Add(remoteWorkspaceTreeNode);
      //Check/////////////////////////////////////////////////////////////////////////////////////////////////
      this.CheckRootTreeNode = new TreeNode(Resources._Check_list, 10, 10);
      var contextMenuStrip = new ContextMenuStrip();
      contextMenuStrip.Items.Add(PresentationResources.CheckWorkspace, PresentationResources.WSCheck, this.CheckBtn_Click);
      this.CheckRootTreeNode.ContextMenuStrip = contextMenuStrip;
      localWorkspaceProjectionTreeNode.Nodes.Add(this.CheckRootTreeNode);

      // The Tag is a plain string; a double-click treats it as a path relative to the workspace
      // and opens something only if a file or folder of that name exists.
      var checkNode = new TreeNode(PresentationResources.UndeclaredElements, 7, 7)
      {
        NodeFont = new Font(this.MainTreeView.Font, FontStyle.Italic),
        Tag = PresentationResources.UndeclaredElements
      };
      this.CheckRootTreeNode.Nodes.Add(checkNode);

      // Group 1 receives every check entry whose code is neither !WLMCreate nor !WLMDelete.
      checkNode = new TreeNode(PresentationResources.FileWitableForThePlatformAndNotForSCM, 8, 8)
                   { NodeFont = new Font(this.MainTreeView.Font, FontStyle.Italic) };
      this.CheckRootTreeNode.Nodes.Add(checkNode);

      // Group 2 receives the !WLMDelete entries, each with a restore menu.
      checkNode = new TreeNode("Deleted outside SCM", 9, 9)
      { NodeFont = new Font(this.MainTreeView.Font, FontStyle.Italic) };
      this.CheckRootTreeNode.Nodes.Add(checkNode);

      // Group 3, cleared with the others by OnCatEventRequest.
      checkNode = new TreeNode(PresentationResources.OtherErrors, 9, 9)
      { Tag = PresentationResources.OtherErrors, NodeFont = new Font(this.MainTreeView.Font, FontStyle.Italic) };
      this.CheckRootTreeNode.Nodes.Add(checkNode);

      // Commit ////////////////////////////////////////////////////////////////////////////////////////////////
      this.CommitRootTreeNode = new TreeNode(Resources._Pending_changes, 0, 0);
      contextMenuStrip = new ContextMenuStrip();
      contextMenuStrip.Items.Add("Compute pending list", PresentationResources.I_PLMEmpty, this.SCommit_Click);
      contextMenuStrip.Items.Add(new ToolStripSeparator());
      contextMenuStrip.Items.Add("Commit local changes", PresentationResources.I_PLMEmpty, this.Commit_Click);
      this.CommitRootTreeNode.ContextMenuStrip = contextMenuStrip;
      localWorkspaceProjectionTreeNode.Nodes.Add(this.CommitRootTreeNode);
      // Synchro ////////////////////////////////////////////////////////////////////////////////////////////////
      this.SynchroRootTreeNode = new TreeNode(Resources._Pending_Synchro, 15, 15);
      contextMenuStrip = new ContextMenuStrip();
      contextMenuStrip.Items.Add(PresentationResources.SimulateASynchronization, PresentationResources.Synchro, this.SSynchroBtn_Click);
      contextMenuStrip.Items.Add(new ToolStripSeparator());
      contextMenuStrip.Items.Add("Sync with parent workspace", PresentationResources.Synchro, this.SynchroBtn_Click);
      this.SynchroRootTreeNode.ContextMenuStrip = contextMenuStrip;
      remoteWorkspaceTreeNode.Nodes.Add(this.SynchroRootTreeNode);
      // Merge //////////////////////////////////////////////////////////////////////////////////////////////////
      this._mergeRootTreeNode = new TreeNode("Waiting merges", 11, 11);
      contextMenuStrip = new ContextMenuStrip();
      contextMenuStrip.Items.Add("Compute list", PresentationResources.I_PLMEmpty, this.ListConflicts_Click);
      this._mergeRootTreeNode.ContextMenuStrip = contextMenuStrip;
      remoteWorkspaceTreeNode.Nodes.Add(this._mergeRootTreeNode);
      // Validate
      this._validateRootTreeNode = new TreeNode(Resources._Validations, 16, 16);
      contextMenuStrip = new ContextMenuStrip();
      contextMenuStrip.Items.Add("Start validation", PresentationResources.I_PLMEmpty, this.StartValidation_Click);
      this._validateRootTreeNode.ContextMenuStrip = contextMenuStrip;
      remoteWorkspaceTreeNode.Nodes.Add(this._validateRootTreeNode);
      // Promote ////////////////////////////////////////////////////////////////////////////////////////////////
      this.PromoteRootTreeNode = new TreeNode(Resources._Pending_promotion, 11, 11);
      contextMenuStrip = new ContextMenuStrip();
      contextMenuStrip.Items.Add("Compute promotion list", PresentationResources.PromoteHS, this.PromoteSimulBtn_Click);
      contextMenuStrip.Items.Add(new ToolStripSeparator());
      contextMenuStrip.Items.Add("Promote to parent workspace", PresentationResources.PromoteHS, this.PromoteBtn_Click);
      this.PromoteRootTreeNode.ContextMenuStrip = contextMenuStrip;
      remoteWorkspaceTreeNode.Nodes.Add(this.PromoteRootTreeNode);
      // //////////////////////////////////////////////////////////////////////////////////////////////////////////
      AlmEventManager.Instance().AfterAlmCommand += this.OnCatEventRequest;
      this.OnCatEventRequest(null, new AlmEventArgs("", "", AlmCommands.NewWorkspace));
      localWorkspaceProjectionTreeNode.Expand();
      remoteWorkspaceTreeNode.Expand();
      this.MainTreeView.EndUpdate();
      // Also subscribed to AfterAlmCommand; this handler clears result lists after checkin,
      // delivery and promotion commands.
      AlmEventManager.Instance().AfterAlmCommand += this.OnAlmConnectEvent;
    }

    /// <summary>
    /// Asks for an archive of the file's versions, extracts it into a folder beside the archive,
    /// and opens one version: directly when there is exactly one, through a selection dialog when
    /// there are several. An empty or null path throws; an empty archive path shows a message. The
    /// archive and folder are deleted afterwards, and 0 is returned on every path that does not
    /// throw.
    /// </summary>
    public static int FileHistory(string filePath)
    {
      if (string.IsNullOrEmpty(filePath))
        throw new ArgumentNullException();

      var wsFile = WlmCommands.wlm_file_versions(filePath);
      if (string.IsNullOrEmpty(wsFile))
      {
        MessageBox.Show(@"No historic found for this file", @"File History", MessageBoxButtons.OK, MessageBoxIcon.Information);
        return 0;
      }

      // Example: filePath "src\Main.cs" and archive "C:\tmp\v.zip" give the folder "C:\tmp\Main".
      var sDir = Path.Combine(Path.GetDirectoryName(wsFile), Path.GetFileNameWithoutExtension(filePath));
      // ExtractToDirectory throws when a target file already exists, so a folder left by an
      // earlier run is removed first.
      if (Directory.Exists(sDir))
        Directory.Delete(sDir, true);

      using (var fs = new FileStream(wsFile, FileMode.Open, FileAccess.Read))
      using(var zip = new System.IO.Compression.ZipArchive(fs))
        zip.ExtractToDirectory(sDir);

      // Matches every top-level file whose name contains the stem, so with the example above both
      // "Main.cs.1" and "Main_old.cs" would count as versions.
      var versionFiles = Directory.EnumerateFiles(sDir, @"*" + Path.GetFileNameWithoutExtension(filePath) + @"*", SearchOption.TopDirectoryOnly);
      // The enumeration is lazy; Count, First and FillList each scan the folder again, which is
      // fine because nothing changes it in between.
      switch (versionFiles.Count())
      {
        case 0:
          MessageBox.Show(@"No historic found for this file", @"File History", MessageBoxButtons.OK, MessageBoxIcon.Information);
          break;
        case 1: // only one history file is found. no need to bother the customer with a useless selection dialogue
          ShowVersion(versionFiles.First());
          break;
        default: // two versions or more: the user picks one
          var selectionDlg = new SelectionDlg();
          selectionDlg.FillList(versionFiles);
          if (selectionDlg.ShowDialog() == DialogResult.OK)
          {
            var file = selectionDlg.GetSelection();
            ShowVersion(file);
          }
          break;
      }

      // Safe to remove here because ShowVersion opened a copy in the temp folder, not the
      // extracted file.
      File.Delete(wsFile);
      Directory.Delete(sDir, true);
      return 0;
    }

    /// <summary>
    /// Opens a copy of the version in the editor; the copy outlives the extracted folder.
    /// </summary>
    private static void ShowVersion(string file)
    {
      // A copy of the same name from an earlier call is overwritten.
      var copy = Path.Combine(Path.GetTempPath(), Path.GetFileName(file));
      File.Copy(file, copy, true);
      CatwsViewTools.Instance().OpenDoc(copy);
    }

    /// <summary>
    /// Simulates a promotion and lists its result: one node per task, one child per intent, and
    /// under each intent the changed software objects. When not connected it asks for a connection
    /// and returns, so the user clicks again once connected. With no workspace it returns without
    /// stamping the caption; a non-zero return code leaves the root empty but stamps it.
    /// </summary>
    private void PromoteSimulBtn_Click(object sender, EventArgs e)
    {
      if (!WlmCommands.IsConnected)
      {
        MessageBox.Show("You are not connected to the information system. Please connect.",
                        "FENDELOR command", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
          if (!WlmCommands.IsConnected)
              AlmProviderService.RequestConnection();
          return;
      }
      // Every exit after this point reaches an EndUpdate, including the early return for a missing
      // workspace.
      MainTreeView.BeginUpdate();
      // Effacement de l'arbre des sprints
      this.PromoteRootTreeNode.Nodes.Clear();

      var tWorkspace = WsManager.Instance.CurrentWorkspace;
      if (tWorkspace == null)
      {
        MainTreeView.EndUpdate();
        return;
      }

      string result;
      // A return code of 0 means the simulation ran and result holds the response XML.
      if (WlmCommands.wlm_promote(tWorkspace, "-simul", null, out result) == 0)
      {
        var serializer = new XmlSerializer(typeof(WLMResponse));
        var responce = serializer.Deserialize(new StringReader(result)) as WLMResponse;
        var responseDetails = responce.ResponseDetails as WLMDisplayIntentsResponseDetails;
        // When the response has no intent list, the else branch below reports that nothing is to
        // be promoted.
        if ((responseDetails != null) && (responseDetails.IntentSOSOChgs != null))
          foreach (var intentSOSOChg in responseDetails.IntentSOSOChgs)
          {
            if (intentSOSOChg == null) continue;
            var intent = intentSOSOChg.WLMIntent;
            if ((intent == null) || (intent.task == null)) continue;
            var wlmTask = WlmObjectManager.Instance.GetObject(intent.task.id) as WlmGenericTask;
            if (wlmTask == null) continue;
            // Le sprint peut deja exister
            var nodeTitle = WlmTreeNode.ComputeName(wlmTask);
            TreeNode taskTreeNode;
            // false restricts the search to direct children of the promotion root.
            var tnFound = this.PromoteRootTreeNode.Nodes.Find(nodeTitle, false);
            if (tnFound.Length > 0)
              taskTreeNode = tnFound[0];
            else
            {
              taskTreeNode = new WlmTreeNode(wlmTask, this.MainTreeView, "");
              taskTreeNode.Name = taskTreeNode.Text;
              this.PromoteRootTreeNode.Nodes.Add(taskTreeNode);
            }
            // A new intent node is added even when the task node is reused, so a task can list
            // several intents.
            var intentNode = new WlmTreeNode("WLMIntent", intent.comment, this.MainTreeView);
            taskTreeNode.Nodes.Add(intentNode);
            foreach (var sosoChg in intentSOSOChg.SOSOChgs)
            {
              if (sosoChg == null) continue;
              var so = sosoChg.SoftObj;
              if (so == null) continue;
              var wlmSoftObject = WlmObjectManager.Instance.GetObject(so.soId);
              var icon = "WLMObject";
              // Only the first change decides the icon: "content" gives pencil, "add" the yellow
              // cross, "delete" the delete image, and any other type keeps the generic object
              // icon.
              if (sosoChg.SoftObjChange.Length > 0)
              {
                var type = sosoChg.SoftObjChange[0].changeType;
                if (type == "content")
                  icon = "pencil.png";
                else if (type == "add")
                  icon = "yellowcross.png";
                else if (type == "delete")
                  icon = "delete_16x.png";
              }
              intentNode.Nodes.Add(new WlmTreeNode(icon, wlmSoftObject.Name, this.MainTreeView));
            }
          }
        else
          MessageBox.Show(PresentationResources.NothingToPromote, CATWSDialog_nls.SimulatePromotion, MessageBoxButtons.OK);
      }
      this.PromoteRootTreeNode.Text = @"Pending promotion [" + DateTime.Now.ToString(_timeFormat) + @"]";
      // Expands task, intent and object levels in one call so the whole result is visible.
      this.PromoteRootTreeNode.ExpandAll();
      MainTreeView.EndUpdate();
    }

    /// <summary>
    /// Hands the real promotion to the workspace UI service found through the global service
    /// provider. When not connected it requests a connection and returns; when the service is not
    /// registered it writes a trace line and does nothing.
    /// </summary>
    private void PromoteBtn_Click(object sender, EventArgs e)
    {
        if (!WlmCommands.IsConnected)
        {
            MessageBox.Show("Tou are not connected to the information system. Please connect.",
                            "FENDELOR command", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            if (!WlmCommands.IsConnected)
                AlmProviderService.RequestConnection();
            return;
        }
        var workspaceService = Package.GetGlobalService(typeof(IWorkspaceUIService)) as IWorkspaceUIService;
        if (workspaceService == null)
        {
            Trace.WriteLine(string.Format("Cannot get service: {0}.", typeof(IWorkspaceUIService)));
            return;
        }

        workspaceService.Promote();
    }

    private void FilterBtn_Click(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Runs the workspace check and files each result under a group by its code: !WLMCreate under
    /// group 0 with an add menu, !WLMDelete under group 2 with a restore-file menu, anything else
    /// under group 1 with a restore-object menu. Groups 0 to 2 are cleared before the workspace
    /// test, so with no workspace they end up empty and the caption keeps its old time.
    /// AddToAlm_Click and UnRm_Click call this again to refresh the lists.
    /// </summary>
    private void CheckBtn_Click(object sender, EventArgs e)
    {
      var addNode = this.CheckRootTreeNode.Nodes[0];
      addNode.Nodes.Clear();
      this.CheckRootTreeNode.Nodes[1].Nodes.Clear();

      var undeletedNode = this.CheckRootTreeNode.Nodes[2];
      undeletedNode.Nodes.Clear();
      if (ForgeService.CurrentWorkspace == null)
        return;

      // Only the id of the current workspace is carried over; the name stays empty.
      var tWorkspace = new WlmWorkspace(string.Empty);
      tWorkspace.Id = ForgeService.CurrentWorkspace.Id;
      // ReSharper disable RedundantAssignment
      var checkResults = WlmCommands.CheckWorkspace(tWorkspace);
      if (checkResults != null)
      // ReSharper restore RedundantAssignment
        foreach (XmlNode child in checkResults)
        {
          if (child.Attributes == null) continue;
          // Every result child that has attributes must carry code and path, and the other group
          // also needs expl.
          var code = child.Attributes["code"].InnerText;
          if (code == "!WLMCreate")
          {
            var filePath = child.Attributes["path"].InnerText;
            // The node text is the workspace-relative path; AddToAlm_Click and UnRm_Click pass it
            // on as is.
            var node = new TreeNode(CatToolServices.FromFullPathToRelative(filePath));
            var contextMenuStrip = new ContextMenuStrip();
            contextMenuStrip.Items.Add("Add to ALM", PresentationResources.I_PLMEmpty, this.AddToAlm_Click);
            node.ContextMenuStrip = contextMenuStrip;
            addNode.Nodes.Add(node);
          }
          else if (code == "!WLMDelete")
          {
            var filePath = child.Attributes["path"].InnerText;
            var node = new TreeNode(CatToolServices.FromFullPathToRelative(filePath));
            var contextMenuStrip = new ContextMenuStrip();
            contextMenuStrip.Items.Add("Restore file", PresentationResources.I_PLMEmpty, this.UnRm_Click);
            node.ContextMenuStrip = contextMenuStrip;
            undeletedNode.Nodes.Add(node);
          }
          else
          {
            var filePath = child.Attributes["path"].InnerText;
            var node = new TreeNode(CatToolServices.FromFullPathToRelative(filePath));
            // Tag keeps the bare relative path before the explanation is appended, because
            // Restore_Click and the double-click handler need a path. Example: "src\a.cs" with
            // expl "readonly" shows "src\a.cs [readonly]" and keeps Tag "src\a.cs".
            node.Tag = node.Text;
            node.Text += @" [" + child.Attributes["expl"].InnerText + @"]";
            var contextMenuStrip = new ContextMenuStrip();
            contextMenuStrip.Items.Add("Restore object", PresentationResources.I_PLMEmpty, this.Restore_Click);
            node.ContextMenuStrip = contextMenuStrip;
            this.CheckRootTreeNode.Nodes[1].Nodes.Add(node);
          }
        }

      this.CheckRootTreeNode.Text = Resources._Check_list + " [" + DateTime.Now.ToString(_timeFormat) + "]";
      this.CheckRootTreeNode.ExpandAll();
    }

    /// <summary>
    /// Declares each selected file to the version system and then reruns the check. The selection
    /// is copied into an ArrayList before the loop, and nodes that are not TreeNode are skipped.
    /// </summary>
    private void AddToAlm_Click(object sender, EventArgs e)
    {
      var nodes = new ArrayList(this.MainTreeView.SelectedNodes);
      for (var i = nodes.Count - 1; i >= 0; --i)
      {
        var node = nodes[i] as TreeNode;
        if (node == null) continue;
        var file = node.Text;
        ALMEngineUI.ALMmkelem_UI(file);
      }
      this.CheckBtn_Click(sender, e);
    }

    /// <summary>
    /// Passes each selected path to ALMrm_UI with true and reruns the check, so restored files drop
    /// out of the deleted group.
    /// </summary>
    private void UnRm_Click(object sender, EventArgs e)
    {
      var nodes = new ArrayList(this.MainTreeView.SelectedNodes);
      for (var i = nodes.Count - 1; i >= 0; --i)
      {
        var node = nodes[i] as TreeNode;
        if (node == null) continue;
        var file = node.Text;
        ALMEngineUI.ALMrm_UI(file, true);
      }
      this.CheckBtn_Click(sender, e);
    }

    /// <summary>
    /// After an OK on the confirmation, discards outside changes for each selected node with
    /// "-force", building the full path from the workspace path and the Tag set in CheckBtn_Click,
    /// then reloads element status. Every selected node must therefore have a Tag. Unlike the two
    /// handlers above, it does not rerun the check.
    /// </summary>
    private void Restore_Click(object sender, EventArgs e)
    {
      if (MessageBox.Show(Resources._All_the_modifications_outside_ALM_will_be_lost_, Resources._Restore_workspace,
                          MessageBoxButtons.OKCancel) == DialogResult.OK)
      {
        foreach (TreeNode node in new ArrayList(this.MainTreeView.SelectedNodes))
          ALMEngineUI.ALMforgetchange_UI(Path.Combine(CatToolServices.Instance.CurrentWorkspacePath, node.Tag.ToString()), "-force");
        ALMEngineServices.Instance.UpdateElementStatus(null);
      }
    }

    /// <summary>
    /// Computes the pending-changes list: every change of every intent being checked in is shown
    /// under a node per software object, labelled with the intent, its task and a status. It clears
    /// the root and saves all documents before asking for the checkin data, so unsaved editor
    /// changes are included. When not connected it asks for a connection and goes on only if that
    /// succeeded. An empty result shows a message; the caption is stamped either way.
    /// </summary>
    private void SCommit_Click(object sender, EventArgs e)
    {
      if (this.CommitRootTreeNode == null)
        return;
      var tWorkspace = WsManager.Instance.CurrentWorkspace;
      if (tWorkspace == null)
        return;
      this.CommitRootTreeNode.Nodes.Clear();

      var ide = (DTE2)CatToolServices.Instance.ServiceProvider.GetService(typeof(DTE));
      // File.SaveAll runs before the connection check, so documents are saved even when the user
      // then declines to connect.
      ide.ExecuteCommand("File.SaveAll", "");
      if (!WlmCommands.IsConnected)
      {
        MessageBox.Show("You are not connected to the information system. Please connect.",
                        "FENDELOR command", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        AlmProviderService.RequestConnection();
        if (!WlmCommands.IsConnected)
          return;
      }
      // ReSharper disable RedundantAssignment
      var checkInXml = WlmCommands.CheckInWorkingFolder(WsManager.Instance.CurrentWorkspace, true);
      // ReSharper restore RedundantAssignment
      var serializer = new XmlSerializer(typeof(WLMClientCheckins));
      var checkedInWorkspaceProjection = serializer.Deserialize(new StringReader(checkInXml)) as WLMClientCheckins;
      if ((checkedInWorkspaceProjection != null) && (checkedInWorkspaceProjection.WLMClientCheckin != null))
        foreach (var checkedInProject in checkedInWorkspaceProjection.WLMClientCheckin)
        {
          if (checkedInProject == null) continue;
          var wlmObject = WlmObjectManager.Instance.GetObject(checkedInProject.wlmDeliveryId);
          if (wlmObject == null) continue;
          // Deliveries that do not specialize to an intent are skipped along with their changes.
          var intent = WlmObjectManager.GetSpecializedObject(wlmObject) as WlmIntent;
          if (intent != null)
          {
            var wlmTask = intent.RelatedTask as WlmGenericTask;
            if (checkedInProject.SoftwareObjectChange != null)
              foreach (var softwareToDeliver in checkedInProject.SoftwareObjectChange)
              {
                // An object created locally has no id yet and is looked up by its creation id;
                // example: id "" and creationId "c1" look up "c1" and later show as Created.
                var softId = string.IsNullOrEmpty(softwareToDeliver.id) ? softwareToDeliver.creationId : softwareToDeliver.id;
                var wlmSoftObject = WlmObjectManager.Instance.GetObject(softId);
                if (wlmSoftObject == null)
                {
                  // Declared since the element status was last read: the status brings it.
                  ALMEngineServices.Instance.UpdateElementStatus(null);
                  wlmSoftObject = WlmObjectManager.Instance.GetObject(softId);
                }
                // Changes from different intents on the same object are grouped under one node
                // found by name.
                var foundNodes = this.CommitRootTreeNode.Nodes.Find(wlmSoftObject.Name, false);
                TreeNode subResultNode;
                if (foundNodes.Length > 0)
                  subResultNode = foundNodes[0];
                else
                {
                  subResultNode = new WlmTreeNode(wlmSoftObject, this.MainTreeView, "");
                  subResultNode.Name = subResultNode.Text;
                  this.CommitRootTreeNode.Nodes.Add(subResultNode);
                }
                // adding status-based icons
                String icon; String status;
                // The checks run in order of precedence: Deleted, then Created, then new content,
                // and any remaining change is shown as Moved; a created file that also has new
                // content shows as Created.
                if (softwareToDeliver.Deleted)
                {
                  icon = "delete_16x.png"; status = "Deleted";
                }
                else if (!String.IsNullOrEmpty(softwareToDeliver.creationId))
                {
                  icon = "yellowcross.png"; status = "Created";
                }
                else if (softwareToDeliver.HasNewContent)
                {
                  icon = "pencil.png"; status = "Modified";
                }
                else
                {
                  icon = "pencil.png"; status = "Moved";
                }
                var sosoTreeNode = new WlmTreeNode(WlmObjectManager.Instance.GetObject(softId), this.MainTreeView, icon);
                // The History menu goes on the object node, not on the change node, and only for
                // modified or moved changes; History_Click passes that node's text to FileHistory.
                if (icon == "pencil.png")
                {
                  var contextMenuStrip = new ContextMenuStrip();
                  contextMenuStrip.Items.Add("History", PresentationResources.I_PLMEmpty, this.History_Click);
                  subResultNode.ContextMenuStrip = contextMenuStrip;
                }
                // Example: intent "Fix login", task "T12", status Modified give "Fix login [T12]
                // (Modified)"; without a related task the bracket is left out.
                if (wlmTask != null)
                  sosoTreeNode.Text = String.Format("{0} [{1}] ({2})", intent.Title, wlmTask.Title, status);
                else
                  sosoTreeNode.Text = String.Format("{0} ({1})", intent.Title, status);
                subResultNode.Nodes.Add(sosoTreeNode);
              }
          }
        }

      if (this.CommitRootTreeNode.Nodes.Count == 0)
        MessageBox.Show(Resources._No_modification_found, Resources._Simulate_commit, MessageBoxButtons.OK);
      this.CommitRootTreeNode.Text = Resources._Pending_changes__ + DateTime.Now.ToString(_timeFormat) + @"]";
      this.CommitRootTreeNode.Expand();
    }

    /// <summary>
    /// Shows the version history of each selected node, reading its text as the file path;
    /// FileHistory's return value is not used.
    /// </summary>
    private void History_Click(object sender, EventArgs e)
    {
      var nodes = new ArrayList(this.MainTreeView.SelectedNodes);
      for (var i = nodes.Count - 1; i >= 0; --i)
      {
        var node = nodes[i] as TreeNode;
        if (node == null) continue;
        FileHistory(node.Text);
      }
    }

    /// <summary>
    /// Same connection and service lookup as PromoteBtn_Click, but it goes on when the connection
    /// request succeeds, then asks the workspace UI service to commit. After a successful checkin,
    /// OnAlmConnectEvent clears the pending list.
    /// </summary>
    private void Commit_Click(object sender, EventArgs e)
    {
      if (!WlmCommands.IsConnected)
      {
        MessageBox.Show("You are not connected to the information system. Please connect.",
                        "FENDELOR command", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        AlmProviderService.RequestConnection();
        if (!WlmCommands.IsConnected)
          return;
      }
      var workspaceService = Package.GetGlobalService(typeof(IWorkspaceUIService)) as IWorkspaceUIService;
      if (workspaceService == null)
      {
        Trace.WriteLine(string.Format("Cannot get service: {0}.", typeof(IWorkspaceUIService)));
        return;
      }

      workspaceService.Commit();
    }

    /// <summary>
    /// Shows a fixed resource message and stamps the synchronization caption; no command is run and
    /// the list is not filled.
    /// </summary>
    private void SSynchroBtn_Click(object sender, EventArgs e)
    {
      MessageBox.Show(Resources._Does_not_exist_yet_in_drop_41);
      this.SynchroRootTreeNode.Text = Resources._Pending_Synchro__ + DateTime.Now.ToString(_timeFormat) + @"]";
    }

    /// <summary>
    /// Asks the workspace UI service to synchronize after the usual connection check; a later
    /// successful promotion clears this list in OnAlmConnectEvent.
    /// </summary>
    private void SynchroBtn_Click(object sender, EventArgs e)
    {
      if (!WlmCommands.IsConnected)
      {
        MessageBox.Show("Tou are not connected to the information system. Please connect.",
                        "FENDELOR command", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        AlmProviderService.RequestConnection();
        if (!WlmCommands.IsConnected)
          return;
      }
      var workspaceService = Package.GetGlobalService(typeof(IWorkspaceUIService)) as IWorkspaceUIService;
      if (workspaceService == null)
      {
        Trace.WriteLine(string.Format("Cannot get service: {0}.", typeof(IWorkspaceUIService)));
        return;
      }

      workspaceService.Synchronize();
    }

    /// <summary>
    /// Gets the index of image for waiting state
    /// </summary>
    /// <value>The waiting index.</value>
    private static int WaitingIndex
    {
      get
      {
        return _waitingIndex;
      }
    }

    /// <summary>
    /// Gets the index of image for running state
    /// </summary>
    /// <value>The running index.</value>
    private static int RunningIndex
    {
      get
      {
        return _runningIndex;
      }
    }

    /// <summary>
    /// Gets the index of image for stopped state
    /// </summary>
    /// <value>The stopped index.</value>
    public static int StoppedIndex
    {
      get
      {
        return _stoppedIndex;
      }
    }

    /// <summary>
    /// Gets the index of image for unknown status
    /// </summary>
    /// <value>The unknown index.</value>
    private static int UnknownIndex
    {
      get
      {
        return _unknownIndex;
      }
    }

    /// <summary>
    /// Gets the index of image for success status
    /// </summary>
    /// <value>The success index.</value>
    private static int SuccessIndex
    {
      get
      {
        return _successIndex;
      }
    }

    /// <summary>
    /// Gets the index of image for error status
    /// </summary>
    /// <value>The error index.</value>
    private static int ErrorIndex
    {
      get
      {
        return _errorIndex;
      }
    }
    
    /// <summary>
    /// Gets the time format.
    /// </summary>
    /// <value>The time format.</value>
    private static string TimeFormat
    {
      get { return _timeFormat; }
    }

    /// <summary>
    /// Public access to the id pattern without the "-FFF" suffix that StartNewValidation appends.
    /// </summary>
    public static string DateFormat
    {
      get { return _dateFormat; }
    }

    private IForgeService ForgeService
    {
      get
      {
        return this._forgeService;
      }
    }

    private ISolveConflictService SolveConflictService
    {
      get
      {
        return this._solveConflictService;
      }
    }

    /// <summary>
    /// This and the other root auto-properties are set once in InitTreeView and never replaced;
    /// only SCommit_Click tests one for null.
    /// </summary>
    private TreeNode SynchroRootTreeNode { get; set; }

    private TreeNode MergeRootTreeNode
    {
      get
      {
        return this._mergeRootTreeNode;
      }
    }

    private TreeNode CheckRootTreeNode { get; set; }

    private TreeNode CommitRootTreeNode { get; set; }

    private TreeNode PromoteRootTreeNode { get; set; }

    private TreeNode ValidateRootTreeNode
    {
      get
      {
        return this._validateRootTreeNode;
      }
    }

    /// <summary>
    /// StartNewValidation adds each run it starts; nothing in this class removes entries.
    /// </summary>
    private readonly ValidationListViewModel _validationList = new ValidationListViewModel();

    /// <summary>
    /// ListConflicts adds a view model per conflict and SolveConflict removes one after a
    /// successful solve. Listing again clears the tree nodes but adds fresh view models here.
    /// </summary>
    private readonly ConflictListViewModel _conflictList = new ConflictListViewModel();

    private ValidationListViewModel ValidationList
    {
      get
      {
        return this._validationList;
      }
    }

    /// <summary>
    /// Builds a validation caption: the start time when present, the state while the run is neither
    /// None nor Ended, and the status only once Ended. Example: "Validation ended", 14:05:09,
    /// Success, Ended gives "Validation ended [14:05:09] [Success]"; while running, "Start new
    /// validation [14:05:09] [Running]".
    /// </summary>
    private static string FormatTextForValidationNode(string text, DateTime? startTime, ValidationItemStatus status, ValidationItemState state)
    {
      var buffer = new StringBuilder(text);

      if (startTime.HasValue)
        buffer.AppendFormat(" [{0}]", startTime.Value.ToString(TimeFormat));
      if ((state != ValidationItemState.None) && (state != ValidationItemState.Ended))
        buffer.AppendFormat(" [{0}]", state);
      if ((status != ValidationItemStatus.None) && (state == ValidationItemState.Ended))
        buffer.AppendFormat(" [{0}]", status);

      return buffer.ToString();
    }

    /// <summary>
    /// Same rule as FormatTextForValidationNode without the start time; example: "Build", Running
    /// gives "Build [Running]".
    /// </summary>
    private static string FormatTextForValidationItemNode(string text, ValidationItemStatus status, ValidationItemState state)
    {
      var buffer = new StringBuilder(text);

      if ((state != ValidationItemState.None) && (state != ValidationItemState.Ended))
        buffer.AppendFormat(" [{0}]", state);
      if ((status != ValidationItemStatus.None) && (state == ValidationItemState.Ended))
        buffer.AppendFormat(" [{0}]", status);

      return buffer.ToString();
    }

    /// <summary>
    /// An ended run picks a flag by status (Unknown blue, Success green, Error red); otherwise
    /// NotStarted gives pause and Running gives run. Any other pair, such as Ended with status None
    /// or state None, returns -1.
    /// </summary>
    private static int SelectImageIndexForValidationNode(ValidationViewModel validation)
    {
      var imageIndex = -1;
      if (validation.State == ValidationItemState.Ended)
      {
        switch (validation.Status)
        {
          case ValidationItemStatus.Unknown:
            imageIndex = UnknownIndex;
            break;
          case ValidationItemStatus.Success:
            imageIndex = SuccessIndex;
            break;
          case ValidationItemStatus.Error:
            imageIndex = ErrorIndex;
            break;
        }
      }
      else
      {
        switch (validation.State)
        {
          case ValidationItemState.NotStarted:
            imageIndex = WaitingIndex;
            break;
          case ValidationItemState.Running:
            imageIndex = RunningIndex;
            break;
        }
      }
      return imageIndex;
    }

    /// <summary>
    /// Same mapping as SelectImageIndexForValidationNode, applied to sequence, subsequence and
    /// command view models.
    /// </summary>
    private static int SelectImageIndexForValidationItemNode(ValidationItemViewModelBase validationItem)
    {
      var imageIndex = -1;
      if (validationItem.State == ValidationItemState.Ended)
      {
        switch (validationItem.Status)
        {
          case ValidationItemStatus.Unknown:
            imageIndex = UnknownIndex;
            break;
          case ValidationItemStatus.Success:
            imageIndex = SuccessIndex;
            break;
          case ValidationItemStatus.Error:
            imageIndex = ErrorIndex;
            break;
        }
      }
      else
      {
        switch (validationItem.State)
        {
          case ValidationItemState.NotStarted:
            imageIndex = WaitingIndex;
            break;
          case ValidationItemState.Running:
            imageIndex = RunningIndex;
            break;
        }
      }
      return imageIndex;
    }

    /// <summary>
    /// Rewrites a run's node from its view model: tag, caption, both image indices, then the whole
    /// sequence subtree is cleared and rebuilt. Expansion inside the subtree is lost, so callers
    /// call ExpandAll afterwards. Both arguments must be non-null.
    /// </summary>
    private void RefreshValidationNode(TreeNode validationTreeNode, ValidationViewModel updatedValidation)
    {
      if (validationTreeNode == null)
        throw new ArgumentNullException("validationTreeNode");
      if (updatedValidation == null)
        throw new ArgumentNullException("updatedValidation");

      validationTreeNode.Tag = updatedValidation;
      validationTreeNode.Text = FormatTextForValidationNode(updatedValidation.Name, updatedValidation.StartTime, updatedValidation.Status, updatedValidation.State);
      validationTreeNode.ImageIndex = SelectImageIndexForValidationNode(updatedValidation);
      validationTreeNode.SelectedImageIndex = SelectImageIndexForValidationNode(updatedValidation);

      validationTreeNode.Nodes.Clear();
      // Adding sequences to the validation
      var sequenceViewModels = updatedValidation.Children.OfType<SequenceViewModel>().ToArray();
      this.AddSequenceNodes(validationTreeNode, sequenceViewModels);
    }

    /// <summary>
    /// Commands are leaves with an empty key, so key lookups such as RemoveByKey never target them.
    /// </summary>
    private TreeNode AddCommandNode(TreeNode parentTreeNode, CommandViewModel command)
    {
      if (parentTreeNode == null)
        throw new ArgumentNullException("parentTreeNode");
      if (command == null)
        throw new ArgumentNullException("command");

      var text = FormatTextForValidationItemNode(command.Name, command.Status, command.State);
      var imageIndex = SelectImageIndexForValidationItemNode(command);

      var commandTreeNode = parentTreeNode.Nodes.Add("", text, imageIndex, imageIndex);
      commandTreeNode.Tag = command;
      return commandTreeNode;
    }

    private void AddCommandNodes(TreeNode parentTreeNode, IEnumerable<CommandViewModel> commands)
    {
      if (parentTreeNode == null)
        throw new ArgumentNullException("parentTreeNode");
      if (commands == null)
        throw new ArgumentNullException("commands");

      foreach (var command in commands)
        this.AddCommandNode(parentTreeNode, command);
    }

    /// <summary>
    /// Recurses through AddSubSequenceNodes for nested subsequences before adding commands, so
    /// within one parent all subsequences are listed above the commands.
    /// </summary>
    private TreeNode AddSubSequenceNode(TreeNode parentTreeNode, SubSequenceViewModel subSequence)
    {
      if (parentTreeNode == null)
        throw new ArgumentNullException("parentTreeNode");
      if (subSequence == null)
        throw new ArgumentNullException("subSequence");

      var text = FormatTextForValidationItemNode(subSequence.Name, subSequence.Status, subSequence.State);
      var imageIndex = SelectImageIndexForValidationItemNode(subSequence);

      var subSequenceTreeNode = parentTreeNode.Nodes.Add("", text, imageIndex, imageIndex);
      subSequenceTreeNode.Tag = subSequence;

      // Adding sub sequences to the sequence
      var subSequenceViewModels = subSequence.Children.OfType<SubSequenceViewModel>().ToArray();
      this.AddSubSequenceNodes(subSequenceTreeNode, subSequenceViewModels);
      // Adding commands to the sequence
      var commandViewModels = subSequence.Children.OfType<CommandViewModel>().ToArray();
      this.AddCommandNodes(subSequenceTreeNode, commandViewModels);
      return subSequenceTreeNode;
    }

    private void AddSubSequenceNodes(TreeNode parentTreeNode, IEnumerable<SubSequenceViewModel> subSequences)
    {
      if (parentTreeNode == null)
        throw new ArgumentNullException("parentTreeNode");
      if (subSequences == null)
        throw new ArgumentNullException("subSequences");

      foreach (var subSequence in subSequences)
        this.AddSubSequenceNode(parentTreeNode, subSequence);
    }

    /// <summary>
    /// Only SubSequenceViewModel children are added under a sequence; commands appear at the
    /// subsequence level.
    /// </summary>
    private TreeNode AddSequenceNode(TreeNode parentTreeNode, SequenceViewModel sequence)
    {
      if (parentTreeNode == null)
        throw new ArgumentNullException("parentTreeNode");
      if (sequence == null)
        throw new ArgumentNullException("sequence");

      var text = FormatTextForValidationItemNode(sequence.Name, sequence.Status, sequence.State);
      var imageIndex = SelectImageIndexForValidationItemNode(sequence);

      var sequenceTreeNode = parentTreeNode.Nodes.Add("", text, imageIndex, imageIndex);
      sequenceTreeNode.Tag = sequence;

      // Adding sub sequences to the sequence
      var subSequenceViewModels = sequence.Children.OfType<SubSequenceViewModel>().ToArray();
      this.AddSubSequenceNodes(sequenceTreeNode, subSequenceViewModels);

      return sequenceTreeNode;
    }

    private void AddSequenceNodes(TreeNode parentTreeNode, IEnumerable<SequenceViewModel> sequences)
    {
      if (parentTreeNode == null)
        throw new ArgumentNullException("parentTreeNode");
      if (sequences == null)
        throw new ArgumentNullException("sequences");

      foreach (var sequence in sequences)
        this.AddSequenceNode(parentTreeNode, sequence);
    }

    /// <summary>
    /// A new run always starts with the running image whatever its state, until
    /// RefreshValidationNode sets the real one. A run without Rank is appended at the end; one with
    /// a Rank is inserted at the top.
    /// </summary>
    private TreeNode AddValidationNode(TreeNode parentTreeNode, ValidationViewModel validation)
    {
      if (parentTreeNode == null)
        throw new ArgumentNullException("parentTreeNode");
      if (validation == null)
        throw new ArgumentNullException("validation");

      var text = FormatTextForValidationNode(validation.Name, validation.StartTime, validation.Status, validation.State);

      TreeNode validationTreeNode = null;
      if (!validation.Rank.HasValue)
      {
        validationTreeNode = parentTreeNode.Nodes.Add("", text, _runningIndex, _runningIndex);
      }
      else
      {
        validationTreeNode = parentTreeNode.Nodes.Insert(0, "", text, _runningIndex, _runningIndex);
      }
      validationTreeNode.Tag = validation;

      // Adding sequence to this validation
      var sequenceViewModels = validation.Children.OfType<SequenceViewModel>().ToArray();
      this.AddSequenceNodes(validationTreeNode, sequenceViewModels);

      return validationTreeNode;
    }

    private void AddValidationNodes(TreeNode rootTreeNode, IEnumerable<ValidationViewModel> validations)
    {
      if (rootTreeNode == null)
        throw new ArgumentNullException("rootTreeNode");
      if (validations == null)
        throw new ArgumentNullException("validations");

      foreach (var validation in validations)
        this.AddValidationNode(rootTreeNode, validation);
    }

    /// <summary>
    /// Starts a validation and shows its progress live. It needs a user name, or a successful
    /// connection request, and a workspace; it collapses earlier runs, adds a new run to the list
    /// and the tree, and starts ValidateAsync. Each progress report updates the action dialog and,
    /// when command data is present, rebuilds the run's subtree; the continuation sets the final
    /// caption and end time.
    /// </summary>
    private void StartNewValidation()
    {
      if (ForgeService.CurrentUserName == null)
      {
            MessageBox.Show("You are not connected to the information system. Please connect.",
                      "FENDELOR command", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            AlmProviderService.RequestConnection();
            if (!WlmCommands.IsConnected)
                return;
      }

      if (ForgeService.CurrentWorkspace == null)
        return;

      // close all the previous validation items
      foreach (TreeNode previousValidationNode in this.ValidateRootTreeNode.Nodes)
      {
        previousValidationNode.Collapse();
      }

      // create the new validation item
      var validation = new ValidationViewModel();
      this.ValidationList.Validations.Add(validation);
      validation.Name = "Start new validation";
      validation.StartTime = DateTime.Now;
      var validationNode = this.AddValidationNode(this.ValidateRootTreeNode, validation);
      this.ValidateRootTreeNode.Expand();

      // Progress captures the SynchronizationContext when it is constructed, here the UI thread,
      // so this callback runs there and may touch the tree.
      var commandProgress = new Progress<CommandProgress<WlmValidationGraph>>(
        x =>
        {
          CatwsViewTools.CurActionDlg.FillTexts("Validating", x.CommandInfo.CommandName);
          if (x.CommandData == null) return;
          var commandTime = x.CommandData.Id;
          // A command id that does not match the pattern makes ParseExact throw a FormatException
          // inside the callback.
          var timestamp = DateTime.ParseExact(commandTime, _dateFormat + "-FFF", CultureInfo.InvariantCulture);
          // Current validation item is submitted
          // Updating validation item.
          validation.Value = new WlmValidation(string.Empty) { StartTime = timestamp, Graph = x.CommandData };
          this.RefreshValidationNode(validationNode, validation);
          validationNode.ExpandAll();
        });
      // The continuation uses a scheduler for the current UI context, so the final refresh runs on
      // the UI thread whether the validation succeeded or not.
      this.ForgeService
        .ValidateAsync(commandProgress)
        .ContinueWith(t1 =>
        {
          if (t1.Result.IsSuccess)
          {
            validation.Name = "Validation ended";
            validation.EndTime = DateTime.Now;
          }
          else
          {
            validation.Name = "Validation was aborted";
            validation.EndTime = DateTime.Now;
          }
          this.RefreshValidationNode(validationNode, validation);
          validationNode.ExpandAll();
        }, 
        CancellationToken.None,
        TaskContinuationOptions.None,
        TaskScheduler.FromCurrentSynchronizationContext());

      // to avoid the appearance of action panel
      CatwsViewTools.CurActionDlg.NoShow();
    }

    /// <summary>
    /// Adds a node for each past run reported by the history call; the Progress callback runs on
    /// the UI thread that created it. The returned task is not awaited, so nodes appear as reports
    /// arrive.
    /// </summary>
    private void LoadValidationHistory()
    {
      if (ForgeService.CurrentUserName == null)
      {
            MessageBox.Show("You are not connected to the information system. Please connect.",
                      "FENDELOR command", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            AlmProviderService.RequestConnection();
            if (!WlmCommands.IsConnected)
                return;
      }

      if (ForgeService.CurrentWorkspace == null)
        return;

      var validationProgress = new Progress<WlmValidation>(x =>
      {
        var validation = new ValidationViewModel
        {
          Value = x
        };
        this.AddValidationNode(ValidateRootTreeNode, validation);
      });
      this.ForgeService.ListValidationHistoryAsync(validationProgress);
    }

    /// <summary>
    /// Handler for the "Start validation" menu entry of the validation root.
    /// </summary>
    private void StartValidation_Click(object sender, EventArgs e)
    {
      Trace.WriteLine("Validation starting");
      this.StartNewValidation();
    }

    private ConflictListViewModel ConflictList
    {
      get
      {
        return this._conflictList;
      }
    }

    /// <summary>
    /// Child nodes are keyed by object id and show the file path with image 0.
    /// </summary>
    private void AddSoftwareObject(TreeNode mergeTreeNode, SoftwareObjectViewModel softwareObject)
    {
      if (mergeTreeNode == null)
        throw new ArgumentNullException("mergeTreeNode");
      if (softwareObject == null)
        throw new ArgumentNullException("softwareObject");

      var softwareTreeText = string.Format("{0}", softwareObject.Value.FilePath);
      var softwareTreeNode = mergeTreeNode.Nodes.Add(softwareObject.Value.Id, softwareTreeText, 0, 0);
      softwareTreeNode.Tag = softwareObject;
    }

    private void AddSoftwareObjects(TreeNode mergeTreeNode, IEnumerable<SoftwareObjectViewModel> softwareObjects)
    {
      if (mergeTreeNode == null)
        throw new ArgumentNullException("mergeTreeNode");
      if (softwareObjects == null)
        throw new ArgumentNullException("softwareObjects");

      foreach (var softwareObject in softwareObjects)
        this.AddSoftwareObject(mergeTreeNode, softwareObject);
    }

    /// <summary>
    /// The node key is the conflicted object's id, which SolveConflict later passes to RemoveByKey;
    /// the menu item's Tag carries the view model so the click handler gets it back.
    /// AddMoveConflict and AddAddRemoveConflict differ only in menu text and handler.
    /// </summary>
    private void AddContentConflict(TreeNode rootTreeNode, ContentConflictViewModel conflict)
    {
      if (rootTreeNode == null)
        throw new ArgumentNullException("rootTreeNode");
      if (conflict == null)
        throw new ArgumentNullException("conflict");

      var conflictTreeText = string.Format("{0}", conflict.Text);
      var conflictTreeNode = rootTreeNode.Nodes.Add(conflict.Value.SoftwareObject.Id, conflictTreeText, 0, 0);
      conflictTreeNode.Tag = conflict;
      var contextualMenu = new ContextMenuStrip();
      contextualMenu.Items.Add(new ToolStripMenuItem("Solve content conflict", null, this.SolveContentConflict_OnClick) { Tag = conflict });
      conflictTreeNode.ContextMenuStrip = contextualMenu;
      var softwareObjects = conflict.Children.OfType<SoftwareObjectViewModel>().ToArray();
      this.AddSoftwareObjects(conflictTreeNode, softwareObjects);
    }

    private void AddMoveConflict(TreeNode rootTreeNode, MoveConflictViewModel conflict)
    {
      if (rootTreeNode == null)
        throw new ArgumentNullException("rootTreeNode");
      if (conflict == null)
        throw new ArgumentNullException("conflict");

      var conflictTreeText = string.Format("{0}", conflict.Text);
      var conflictTreeNode = rootTreeNode.Nodes.Add(conflict.Value.SoftwareObject.Id, conflictTreeText, 0, 0);
      conflictTreeNode.Tag = conflict;
      var contextualMenu = new ContextMenuStrip();
      contextualMenu.Items.Add(new ToolStripMenuItem("Solve move conflict", null, this.SolveMoveConflict_OnClick) { Tag = conflict });
      conflictTreeNode.ContextMenuStrip = contextualMenu;
      var softwareObjects = conflict.Children.OfType<SoftwareObjectViewModel>().ToArray();
      this.AddSoftwareObjects(conflictTreeNode, softwareObjects);
    }

    private void AddAddRemoveConflict(TreeNode rootTreeNode, AddRemoveConflictViewModel conflict)
    {
      if (rootTreeNode == null)
        throw new ArgumentNullException("rootTreeNode");
      if (conflict == null)
        throw new ArgumentNullException("conflict");

      var conflictTreeText = string.Format("{0}", conflict.Text);
      var conflictTreeNode = rootTreeNode.Nodes.Add(conflict.Value.SoftwareObject.Id, conflictTreeText, 0, 0);
      conflictTreeNode.Tag = conflict;
      var contextualMenu = new ContextMenuStrip();
      contextualMenu.Items.Add(new ToolStripMenuItem("Solve add/remove conflict", null, this.SolveAddRemoveConflict_OnClick) { Tag = conflict });
      conflictTreeNode.ContextMenuStrip = contextualMenu;
      var softwareObjects = conflict.Children.OfType<SoftwareObjectViewModel>().ToArray();
      this.AddSoftwareObjects(conflictTreeNode, softwareObjects);
    }

    /// <summary>
    /// Lists conflicts: after the usual connection and workspace checks, the continuation on the UI
    /// thread clears the merge root and adds one node per result. Each result is tested against the
    /// three conflict types, and a result matching none is skipped. The caption is stamped on every
    /// completion.
    /// </summary>
    private void ListConflicts()
    {

      if (ForgeService.CurrentUserName == null)
      {
            MessageBox.Show("You are not connected to the information system. Please connect.",
                      "FENDELOR command", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            AlmProviderService.RequestConnection();
            if (!WlmCommands.IsConnected)
                return;
      }

      var workspace = ForgeService.CurrentWorkspace;
      if (workspace == null)
        return;

      ForgeService
        .ListConflictsAsync()
        .ContinueWith(t =>
        {
          this.MergeRootTreeNode.Nodes.Clear();

          foreach (var result in t.Result.Data)
          {
            var contentConflict = result as WlmContentConflict;
            if (contentConflict != null)
            {
              var contentConflictVm = new ContentConflictViewModel(contentConflict);
              // The list holds the instance tagged on the node, which SolveConflict removes.
              this.ConflictList.Conflicts.Add(contentConflictVm);
              // Example: a FilePath of "src\Main.cs" gives "Content conflict detected on Main.cs".
              contentConflictVm.Text = String.Format("Content conflict detected on {0}", Path.GetFileName(contentConflictVm.Value.SoftwareObject.FilePath));
              this.AddContentConflict(this.MergeRootTreeNode, contentConflictVm);
            }
            var moveConflict = result as WlmMoveConflict;
            if (moveConflict != null)
            {
              var moveConflictVm = new MoveConflictViewModel(moveConflict);
              this.ConflictList.Conflicts.Add(moveConflictVm);
              moveConflictVm.Text = String.Format("Move conflict detected on {0}", Path.GetFileName(moveConflictVm.Value.SoftwareObject.FilePath));
              this.AddMoveConflict(this.MergeRootTreeNode, moveConflictVm);
            }
            var addRemoveConflict = result as WlmAddRemoveConflict;
            if (addRemoveConflict != null)
            {
              var addRemoveConflictVm = new AddRemoveConflictViewModel(addRemoveConflict);
              this.ConflictList.Conflicts.Add(addRemoveConflictVm);
              addRemoveConflictVm.Text = String.Format("Add/Remove Conflict detected on {0}", Path.GetFileName(addRemoveConflictVm.Value.SoftwareObject.FilePath));
              this.AddAddRemoveConflict(this.MergeRootTreeNode, addRemoveConflictVm);
            }
          }

          this.MergeRootTreeNode.Text = string.Format("Conflicts to solve [{0}]", DateTime.Now.ToString(TimeFormat));
          this.MergeRootTreeNode.Expand();
        
        }, 
        TaskScheduler.FromCurrentSynchronizationContext());
    }

    /// <summary>
    /// Solves one conflict in three chained stages. The first, on the UI thread, downloads the
    /// conflict data and stores it on success. The second, also on the UI thread, has the solve
    /// service produce a solution, or null when there is no data or the result is invalid. The
    /// third runs on the thread pool and waits for an inner task that sends the solution and, on
    /// success, removes the conflict from the list and the tree on the UI thread.
    /// </summary>
    private void SolveConflict(ConflictViewModel conflict)
    {
      if (conflict == null)
        throw new ArgumentNullException("conflict");

      var workspace = ForgeService.CurrentWorkspace;
      if (workspace == null)
        return;

      // Captured here on the UI thread; the pool-thread stage below needs it to get back to the
      // UI.
      var uiSynchroContext = TaskScheduler.FromCurrentSynchronizationContext();
      // Solve a content conflict is a two steps process:
      //  1) download the source files specified in the conflict resolution
      //  2) open a diff view and record the solving of the conflict
      this.ForgeService.DownloadConflictDataAsync(conflict.Value).ContinueWith(t =>
      {
        // On failure ConflictData keeps its previous value, which the next stage tests.
        if (!t.Result.IsSuccess)
          return;
        conflict.Value.ConflictData = t.Result.Data;
      }, TaskScheduler.FromCurrentSynchronizationContext()).ContinueWith(t =>
      {
        if (conflict.Value.ConflictData==null)
          return null;
        var solveConflictResult = this.SolveConflictService.SolveConflict(conflict.Value);
        if (!solveConflictResult.IsValid)
          return null;
        return solveConflictResult.ConflictSolution;
      }, uiSynchroContext).ContinueWith(t =>
      {
        // Running this stage on the default scheduler is what makes Wait below harmless: waiting
        // on the UI thread for a continuation queued to that same thread would deadlock.
        Task.Factory.StartNew(() =>
        {
          if (t.Result == null)
            return false;
          // Blocking on Result is confined to this pool thread.
          var solveConflictResult = ForgeService.SolveConflictAsync(t.Result).Result;
          return solveConflictResult.IsSuccess;
        }, 
        CancellationToken.None,
        TaskCreationOptions.None, 
        TaskScheduler.Default).ContinueWith(t1 =>
        {
          if (!t1.Result)
            return;

          // Removal is by reference; the instance from the menu Tag is the one ListConflicts added
          // to the list.
          this.ConflictList.Conflicts.Remove(conflict);
          // Only direct children of the merge root are searched, and the first node with that
          // object id is removed.
          this.MergeRootTreeNode.Nodes.RemoveByKey(conflict.Value.SoftwareObject.Id);
        }, uiSynchroContext).Wait();
      }, TaskScheduler.Default);
    }

    private void ListConflicts_Click(object sender, EventArgs e)
    {
      Trace.WriteLine("List conflicts");
      this.ListConflicts();
    }

    /// <summary>
    /// Each solve handler reads the view model from the clicked menu item's Tag and ignores the
    /// click if it is not the expected conflict type.
    /// </summary>
    private void SolveContentConflict_OnClick(object sender, EventArgs e)
    {
      Trace.WriteLine("Solve content conflict");
      var item = sender as ToolStripMenuItem;
      if (item == null)
        return;
      var conflict = item.Tag as ContentConflictViewModel;
      if (conflict == null)
        return;
      this.SolveConflict(conflict);
    }

    private void SolveMoveConflict_OnClick(object sender, EventArgs e)
    {
      Trace.WriteLine("Solve move conflict");
      var item = sender as ToolStripMenuItem;
      if (item == null)
        return;
      var conflict = item.Tag as MoveConflictViewModel;
      if (conflict == null)
        return;
      this.SolveConflict(conflict);
    }

    private void SolveAddRemoveConflict_OnClick(object sender, EventArgs e)
    {
      Trace.WriteLine("Solve add/remove conflict");
      var item = sender as ToolStripMenuItem;
      if (item == null)
        return;
      var conflict = item.Tag as AddRemoveConflictViewModel;
      if (conflict == null)
        return;
      this.SolveConflict(conflict);
    }

    /// <summary>
    /// Reset for workspace opening commands (NewWorkspace, OpenWorkspace, ALMOPENWS): the toolbar
    /// and check button are always enabled, the other buttons only when a workspace exists, every
    /// root is emptied and its caption restored. All other commands are ignored, and a null args
    /// throws.
    /// </summary>
    private void OnCatEventRequest(object sender, AlmEventArgs args)
    {
      if (args == null)
        throw new ArgumentNullException("args");

      switch (args.AlmCmdId)
      {
        case AlmCommands.NewWorkspace:
        case AlmCommands.OpenWorkspace:
        case AlmCommands.ALMOPENWS:
          {
          var hasWorkspace = WsManager.Instance.CurrentWorkspace != null;
          this.ToolStrip.Enabled = true;
          this.CheckBtn.Enabled = true;
          // Indexes 0 to 3 rely on the four check groups built in InitTreeView.
          this.CheckRootTreeNode.Nodes[0].Nodes.Clear();
          this.CheckRootTreeNode.Nodes[1].Nodes.Clear();
          this.CheckRootTreeNode.Nodes[2].Nodes.Clear();
          this.CheckRootTreeNode.Nodes[3].Nodes.Clear();
          this.CheckRootTreeNode.Text = PresentationResources.CheckedWorkspace;
          this.CommiBtn.Enabled = hasWorkspace;
          this.CommitRootTreeNode.Nodes.Clear();
          this.CommitRootTreeNode.Text = Resources._Pending_changes;
          this.SynchroBtn.Enabled = hasWorkspace;
          this.SynchroRootTreeNode.Nodes.Clear();
          this.SynchroRootTreeNode.Text = Resources._Pending_Synchro;
          this._mergeRootTreeNode.Nodes.Clear();
          this._mergeRootTreeNode.Text = Resources._Conflicts_to_solve;
          this._validateRootTreeNode.Nodes.Clear();
          this._validateRootTreeNode.Text = Resources._Validations;
          this.PromoteSimulBtn.Enabled = hasWorkspace;
          this.PromoteRootTreeNode.Nodes.Clear();
          this.PromoteRootTreeNode.Text = Resources._Pending_promotion;
        }
          break;
      }
    }

    /// <summary>
    /// Reacts to command results: a return code of 0 from Deliver or CheckIn empties the pending
    /// changes, and a return code of 0 from Promote or Promotion empties the promotion list. A null
    /// args throws.
    /// </summary>
    public void OnAlmConnectEvent(object sender, AlmAfterEventArgs args)
    {
      if (args == null)
        throw new ArgumentNullException("args");

      switch(args.AlmCmdId)
      {
          case AlmCommands.Deliver:
          case AlmCommands.CheckIn:
              if (args.ReturnCode == 0)
              {
                  this.CommitRootTreeNode.Nodes.Clear();
              }
              break;
          case AlmCommands.Promote:
          case AlmCommands.Promotion:
              if (args.ReturnCode == 0)
              {
                  this.PromoteRootTreeNode.Nodes.Clear();
              }
              // A promotion invalidates the synchronization.
              this.SynchroRootTreeNode.Nodes.Clear();
              break;
      }
    }

    private void MainTreeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
    {
      if (e == null)
        throw new ArgumentNullException("e");

      try
      {
        // The file is taken from Tag unless it is missing or a model object, in which case the node
        // text is used. Relative paths are resolved against the current workspace.
        string fileName = "";
        if (e.Node != null)
        {
          if (e.Node.Tag != null)
            fileName = e.Node.Tag.ToString();
          if(e.Node.Tag is WlmObject || fileName.StartsWith("WLMModel."))
            fileName = "";
          if (string.IsNullOrEmpty(fileName))
            fileName = e.Node.Text;
          // Example: Tag "src\a.cs" set by CheckBtn_Click becomes the workspace path joined with
          // "src\a.cs"; a rooted path is used unchanged.
          if (!Path.IsPathRooted(fileName))
            fileName = Path.Combine(CatToolServices.Instance.CurrentWorkspacePath, fileName);

          if (Directory.Exists(fileName))
          {
            // The path is quoted so that a folder name with spaces stays one argument; the command
            // is run without recording a trace.
            var dosCmd="Explorer \"" + fileName + "\"";
            var cmd=new CatDosCommand("OTHER",dosCmd, "Explore"){RegisterTrace = false};
            CatToolServices.Instance.ExecuteDosCommand(cmd);
            return;
          }
          // When the path is neither a folder nor a file, the double-click does nothing.
          if (File.Exists(fileName))
            CatwsViewTools.Instance().OpenDoc(fileName);
        }
      }
      catch (Exception ex)
      {
        ElveLia.Log.MessageNReportLog(ex);
      }
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      // The designer container owns ImageList and RefreshTimer, so disposing it releases them.
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlmInfoPaneControl));
      this.ImageList = new System.Windows.Forms.ImageList(this.components);
      this.ToolStrip = new System.Windows.Forms.ToolStrip();
      this.CheckBtn = new System.Windows.Forms.ToolStripButton();
      this.CommiBtn = new System.Windows.Forms.ToolStripButton();
      this.SynchroBtn = new System.Windows.Forms.ToolStripButton();
      this.PromoteSimulBtn = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.FilterBtn = new System.Windows.Forms.ToolStripButton();
      this.MainTreeView = new QuavaNex.VisualStudio.CATWSDialog.CatTreeView();
      this.RefreshTimer = new System.Windows.Forms.Timer(this.components);
      this.ToolStrip.SuspendLayout();
      this.SuspendLayout();
      // 
      // ImageList
      // 
      this.ImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageList.ImageStream")));
      this.ImageList.TransparentColor = System.Drawing.Color.Transparent;
      this.ImageList.Images.SetKeyName(0, "CheckGrammarHS.png");
      this.ImageList.Images.SetKeyName(1, "I_Msg_Info.gif");
      this.ImageList.Images.SetKeyName(2, "error_New1.gif");
      this.ImageList.Images.SetKeyName(3, "WarningHS.png");
      this.ImageList.Images.SetKeyName(4, "user.ico");
      this.ImageList.Images.SetKeyName(5, "RecordHS.png");
      this.ImageList.Images.SetKeyName(6, "CheckSpellingHS.png");
      this.ImageList.Images.SetKeyName(7, "I_Msg_Info_G.gif");
      this.ImageList.Images.SetKeyName(8, "error_New1_G.gif");
      this.ImageList.Images.SetKeyName(9, "WarningHS_G.png");
      this.ImageList.Images.SetKeyName(10, "WSCheck.png");
      this.ImageList.Images.SetKeyName(11, "TurnAhead.png");
      this.ImageList.Images.SetKeyName(12, "pencil.png");
      this.ImageList.Images.SetKeyName(13, "yellowcross.png");
      this.ImageList.Images.SetKeyName(14, "delete_16x.png");
      this.ImageList.Images.SetKeyName(15, "Synchro.png");
      this.ImageList.Images.SetKeyName(16, "nuage1.png");
      this.ImageList.Images.SetKeyName(17, "cancel.png");
      this.ImageList.Images.SetKeyName(18, "nuage1.png");
      this.ImageList.Images.SetKeyName(19, "ok-1.png");
      this.ImageList.Images.SetKeyName(20, "refresh.png");
      this.ImageList.Images.SetKeyName(21, "Flag_blueHS.png");
      this.ImageList.Images.SetKeyName(22, "Flag_greenHS.png");
      this.ImageList.Images.SetKeyName(23, "Flag_redHS.png");
      this.ImageList.Images.SetKeyName(24, "PauseHS.png");
      this.ImageList.Images.SetKeyName(25, "RunHS.png");
      this.ImageList.Images.SetKeyName(26, "StopHS.png");
      this.ImageList.Images.SetKeyName(27, "I_Msg_Info.png");
      // 
      // ToolStrip
      // 
      resources.ApplyResources(this.ToolStrip, "ToolStrip");
      this.ToolStrip.CanOverflow = false;
      this.ToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.CheckBtn,
            this.CommiBtn,
            this.SynchroBtn,
            this.PromoteSimulBtn,
            this.toolStripSeparator1,
            this.FilterBtn});
      this.ToolStrip.Name = "ToolStrip";
      // 
      // CheckBtn
      // 
      this.CheckBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.CheckBtn, "CheckBtn");
      this.CheckBtn.Name = "CheckBtn";
      this.CheckBtn.Click += new System.EventHandler(this.CheckBtn_Click);
      // 
      // CommiBtn
      // 
      this.CommiBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.CommiBtn, "CommiBtn");
      this.CommiBtn.Name = "CommiBtn";
      this.CommiBtn.Click += new System.EventHandler(this.SCommit_Click);
      // 
      // SynchroBtn
      // 
      this.SynchroBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.SynchroBtn, "SynchroBtn");
      this.SynchroBtn.Name = "SynchroBtn";
      this.SynchroBtn.Click += new System.EventHandler(this.SSynchroBtn_Click);
      // 
      // PromoteSimulBtn
      // 
      this.PromoteSimulBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.PromoteSimulBtn, "PromoteSimulBtn");
      this.PromoteSimulBtn.Name = "PromoteSimulBtn";
      this.PromoteSimulBtn.Click += new System.EventHandler(this.PromoteSimulBtn_Click);
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
      // 
      // FilterBtn
      // 
      this.FilterBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(this.FilterBtn, "FilterBtn");
      this.FilterBtn.Name = "FilterBtn";
      this.FilterBtn.Click += new System.EventHandler(this.FilterBtn_Click);
      // 
      // MainTreeView
      // 
      resources.ApplyResources(this.MainTreeView, "MainTreeView");
      this.MainTreeView.CausesValidation = false;
      this.MainTreeView.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
      this.MainTreeView.FullRowSelect = true;
      this.MainTreeView.ImageList = this.ImageList;
      this.MainTreeView.Name = "MainTreeView";
      this.MainTreeView.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.MainTreeView_NodeMouseDoubleClick);
      // 
      // AlmInfoPaneControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.MainTreeView);
      this.Controls.Add(this.ToolStrip);
      this.Name = "AlmInfoPaneControl";
      this.ToolStrip.ResumeLayout(false);
      this.ToolStrip.PerformLayout();
      this.ResumeLayout(false);
    }

    #endregion

    private System.ComponentModel.IContainer components;
    /// <summary>
    /// Numeric image indices used across this class, including the validation constants, are
    /// positions in this list as filled by InitializeComponent.
    /// </summary>
    private System.Windows.Forms.ImageList ImageList;
    /// <summary>
    /// Enabled on every workspace reset by OnCatEventRequest.
    /// </summary>
    protected System.Windows.Forms.ToolStrip ToolStrip;
    protected System.Windows.Forms.ToolStripButton CheckBtn;
    /// <summary>
    /// Wired to SSynchroBtn_Click and enabled only when a workspace exists.
    /// </summary>
    protected System.Windows.Forms.ToolStripButton SynchroBtn;
    /// <summary>
    /// Wired to PromoteSimulBtn_Click, the same handler as the promotion root's compute entry.
    /// </summary>
    protected System.Windows.Forms.ToolStripButton PromoteSimulBtn;
    protected System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    protected System.Windows.Forms.ToolStripButton FilterBtn;
    /// <summary>
    /// The handlers here read SelectedNodes from this tree view, not the standard SelectedNode.
    /// </summary>
    protected QuavaNex.VisualStudio.CATWSDialog.CatTreeView MainTreeView;
    private System.Windows.Forms.Timer RefreshTimer;
    /// <summary>
    /// Wired to SCommit_Click and enabled only when a workspace exists.
    /// </summary>
    private System.Windows.Forms.ToolStripButton CommiBtn;
  }
}
