/*
 * Provides the ALM tool for the workspace view: it runs "wlm_*" command-line operations on files
 * and opens workspaces through a wizard pane. Each public static *_UI method calls a private
 * builder that formats the command line and runs it through CatToolServices.ExecuteDosCommand. On
 * success it broadcasts an after-event through AlmEventManager, and the exceptions it catches are
 * reported through CatLogManager.SendMail. The instance side implements IOpenWorkspace:
 * GetWizardOpenCont must run first because it stores the pane in _myPane, which OpenValidation,
 * OnFinishOpenTask and DismissOpenPanel then use. OnFinishOpenTask switches the backend workspace,
 * rebuilds the tree and environment, and Initialize hooks the menu and request handlers onto
 * AlmEventManager.
 */
namespace QuavaNex.VisualStudio.WLMProvider
{
    using System;
    using System.Linq;
    using System.IO;
    using System.Windows.Forms;
    using System.Xml;
    using EnvDTE80;
    using Microsoft.VisualStudio.Shell;
    using Microsoft.VisualStudio.Shell.Interop;
    using QuavaNex.VisualStudio.CATSCMBase;
    using QuavaNex.VisualStudio.CATWSDialog;
    using QuavaNex.VisualStudio.CATWSInterop;
    using QuavaNex.VisualStudio.CATWSViewBase;
    using QuavaNex.VisualStudio.CATWSViewBase.Model;
    using QuavaNex.VisualStudio.Common.Package.Resources.Dictionaries;
    using QuavaNex.VisualStudio.IDE.Application.Shell.Services;
    using QuavaNex.VisualStudio.Wlm.Application.Services;
    using IWorkspaceUIService = QuavaNex.VisualStudio.Wlm.Application.Services.IWorkspaceUIService;
    using QuavaNex.VisualStudio.Wlm.Business.Model;
    using QuavaNex.VisualStudio.WLMModel;
    using QuavaNex.VisualStudio.WLMProvider.Model;
    using QuavaNex.VisualStudio.WLMProvider.Views;

    /// <summary>
    /// ALM representation of an engineering viewtool. Unlike other tools
    /// this one cannot be done with a specific dlg, so gets the view direcly
    /// from the framework.
    /// </summary>
    public class ALMEngineUI : CATWSViewToolBarAdaptor, IOpenWorkspace
    {
        /// <summary>
        /// Gets Workspace shell (private container)
        /// </summary>
        protected IWorkspaceShell WorkspaceShell
        {
            // ReSharper disable UnusedMemberHierarchy.Global
            get
            // ReSharper restore UnusedMemberHierarchy.Global
            {
                // The constructor throws when no shell is found, so this is never null on a
                // constructed instance.
                return _workspaceShell;
            }
        }
        /// <summary>
        /// Assigned only in the constructor.
        /// </summary>
        private readonly IWorkspaceShell _workspaceShell;

        /// <summary>
        /// Constructor
        /// </summary>
        public ALMEngineUI()
        {
            // ReSharper disable once SuspiciousTypeConversion.Global
            var workspaceShell = Package.GetGlobalService(typeof(IWorkspaceShell)) as IWorkspaceShell;
            // The 'as' cast yields null both when the service is not registered and when it does
            // not implement IWorkspaceShell; either case stops construction.
            if (workspaceShell == null) throw new ArgumentNullException("workspaceShell");
            _workspaceShell = workspaceShell;
        }

        /// <summary>
        /// make element with fileName  into the WSview
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static bool ALMmkelem_UI(string filename)
        {
            // Reused for two separate command lines and cleared between them, so the wlm_ls_type
            // text never leaks into the mk_elem options.
            var args = "";
            // A name that does not exist as given is taken as relative to the workspace root, for
            // example "src/a.xyz" becomes the workspace path joined with "src/a.xyz".
            if (!File.Exists(filename))
                filename = Path.Combine(CatToolServices.Instance.CurrentWorkspacePath, filename);

            try
            {
                var extension = Path.GetExtension(filename);
                // Drops the leading dot so the value can be compared with the type names, for
                // example "a.cpp" gives ".cpp" and then "cpp"; a name with no extension stays an
                // empty string.
                if (!string.IsNullOrEmpty(extension)) extension = extension.Substring(1);

                // ORDER:
                // manage first gui checking and then GUI popup
                // otherwise you may have 2 windows per ctx, if you don't validate the popup frame.

                // Need GUI checking here
                if (ALMEngineServices.Instance.ALMExtentList.Count == 0)
                {

                    // The type list is cached in ALMEngineServices and queried only while it is
                    // empty; a query that yields no types leaves it empty, so the next call asks
                    // again.
                    var path = CatToolServices.GetTempFile("WlmLsType");
                    args = string.Format("wlm_ls_type -xml -o {0}", path);
                    var cmd = new WlmDosCommand("ALM", args, PresentationResources.ListSCMType, path);
                    CatToolServices.Instance.ExecuteDosCommand(cmd);

                    var output = new WlmClientOutput();
                    var isValidxml = output.BuildFromFile(path);
                    // The temporary output file is removed right after parsing, before the result
                    // checks, so the early returns below leave no file behind.
                    File.Delete(path);

                    // A nonzero return code or unreadable XML ends the method with false before
                    // any dialog is shown.
                    if (output.ReturnCode != 0 || !isValidxml)
                        return false;

                    if (string.IsNullOrEmpty(output.InnerXml))
                        return false;

                    // Each child of the root element adds its "typename" attribute value to the
                    // cached list.
                    var doc = new XmlDocument();
                    doc.LoadXml(output.InnerXml);

                    // ReSharper disable once PossibleNullReferenceException
                    if (doc.DocumentElement != null)
                        foreach(XmlNode node in doc.DocumentElement.ChildNodes)
                        {
                            if (node == null)
                                continue;
                            if (node.Attributes != null)
                                ALMEngineServices.Instance.ALMExtentList.Add(node.Attributes["typename"].InnerText);
                        }
                }

                // manage first gui checking and then GUI popup
                // otherwise you may have 2 windows per ctx, if you don't validate the popup frame.
                args = "";
                // Known extensions get no dialog and no -type option; for an unknown one such as
                // "notes.xyz" the user picks text or binary and the options become " -type Text"
                // or " -type Binary".
                if (!ALMEngineServices.Instance.ALMExtentList.Contains(extension))
                {
                    var dlg = new AdlMkElemDlg(Path.GetFileName(filename));
                    // Cancel stops here, so no command runs.
                    if (dlg.ShowDialog() == DialogResult.Cancel)
                        return false;

                    args += " -type ";
                    args += dlg.IsText() ? "Text" : "Binary";
                }

                // Exit code 0 is success; the after-event carries the workspace-resolved file
                // name.
                if (ALMmkelem(filename, args) == 0)
                {
                    AlmEventManager.Instance().SendAfterEvent(new AlmActionEventArgs("", AlmCommands.ALMMKELEM, filename, 0));
                    return true;
                }
            }
            catch (Exception e)
            {
                // Any exception, including XML parsing or dialog errors, is reported and the
                // method falls through to false.
                CatLogManager.SendMail(e, null);
            }
            return false;
        }

        private static int ALMmkelem(string filename, string option)
        {
            if (filename == null) throw new ArgumentNullException("filename");

            // Only the file name is quoted; the option is appended as is, for example wlm_mk_elem
            // "C:\ws\a.xyz"  -type Text, with two spaces because the option starts with one.
            var args = string.Format("wlm_mk_elem \"{0}\" {1}", filename, option);
            var lmkelemdosCommand = new CatDosCommand("ALM", args, PresentationResources.DeclareANewElement)
                                    {
                                        OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("ALM")
                                    };
            // Returns the command's exit code unchanged; output goes to the "ALM" build output
            // pane.
            return CatToolServices.Instance.ExecuteDosCommand(lmkelemdosCommand);
        }

        /// <summary>
        /// configuration management : dos command with a dlg (move_ui)
        /// Dynamic control on file name, and not only through the combobox
        /// </summary>
        /// <param name="filename1"></param>
        /// <param name="filename2"></param>
        /// <returns></returns>
        public static string ALMmv_UI(string filename1, string filename2)
        {
            // With no target given the move dialog asks for one; any result but OK returns an
            // empty string, which callers read as failure.
            if (string.IsNullOrEmpty(filename2))
            {
                var dlg = new MoveDlg(filename1, CatToolServices.Instance.CurrentWorkspacePath);
                if (dlg.ShowDialog() != DialogResult.OK)
                    return "";
                filename2 = dlg.ShortTargetPath;
            }

            // ALMmv reports success as 1, unlike the other builders, which use exit code 0.
            if (ALMmv(filename1, filename2) == 1)
            {
                // Both names are sent in one payload joined by ';', for example "a.cpp;sub/a.cpp".
                AlmEventManager.Instance().SendAfterEvent(new AlmActionEventArgs("", AlmCommands.ALMMV, filename1 + ";" + filename2, 0));
                return filename2;
            }
            return "";
        }

        private static int ALMmv(string filename1, string filename2)
        {
            // Only the source is checked here.
            if (filename1 == null)
                throw new ArgumentException("invalidFile1");

            // Both paths are quoted and no working path is set, so relative names depend on the
            // default working directory of the command.
            var args = string.Format("wlm_mv \"{0}\" \"{1}\"", filename1, filename2);
            var moveCommand = new CatDosCommand("ALM", args, PresentationResources.MoveElement)
                             {
                                 OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("ALM")
                             };
            var output = CatToolServices.Instance.ExecuteDosCommand(moveCommand);
            // The move counts as successful only if the command returns 0 and its error trace
            // holds no "#ERR#" marker; any other outcome is passed back as 0, which the caller
            // treats as failure.
            return output == 0 && !moveCommand.Errtrace.Contains("#ERR#") ? 1 : 0;
        }

        /// <summary>
        /// to manage WSview frame, the UI.
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="COoption"></param>
        /// <returns></returns>
        public static bool ALMforgetchange_UI(string filename, string COoption)
        {
            try
            {
                // Exit code 0 sends ALMUNDOCHKOUT; any other code clears the status bar and
                // returns false.
                if (ALMforgetchg(filename, COoption) == 0)
                {
                    AlmEventManager.Instance().SendAfterEvent(new AlmActionEventArgs("", AlmCommands.ALMUNDOCHKOUT, filename, 0));
                    return true;
                }
                CatInfoDlgManager.ClearStatusBar();
            }
            catch (Exception e)
            {
                // Covers the null and missing-file exceptions thrown by ALMforgetchg, so callers
                // only ever see false.
                CatLogManager.SendMail(e, null);
            }

            return false;
        }

        private static int ALMforgetchg(string filename, string COoption)
        {
            if (filename == null) throw new ArgumentNullException("filename");
            // No workspace fallback here: the name must exist as given.
            if (!File.Exists(filename)) throw new FileNotFoundException(filename);
            // The command runs in the file's own directory with the bare name, for example
            // "C:\ws\src\a.cpp" gives wlm_forget_chg "a.cpp" plus the option, run from C:\ws\src.
            var args = string.Format("wlm_forget_chg \"{0}\" {1}", Path.GetFileName(filename), COoption);
            var forgetChgCommand = new CatDosCommand("ALM", args, PresentationResources.ForgetLocalChanges){
                                                                                                                           WorkingPath = Path.GetDirectoryName(filename)
            };
            var output = CatToolServices.Instance.ExecuteDosCommand(forgetChgCommand);
            return output;
        }

        /// <summary>
        /// to manage WSview frame, the UI.
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="COoption"></param>
        /// <returns></returns>
        public static bool ALMmkpriv_UI(string filename, string COoption)
        {
            try
            {
                // Same pattern as ALMforgetchange_UI, with ALMMKPRIV as the event.
                if (ALMmkpriv(filename, COoption) == 0)
                {
                    AlmEventManager.Instance().SendAfterEvent(new AlmActionEventArgs("",
                                                                                     AlmCommands.ALMMKPRIV, filename, 0));
                    return true;
                }
                CatInfoDlgManager.ClearStatusBar();
            }
            catch (Exception e)
            {
                CatLogManager.SendMail(e, null);
            }

            return false;
        }

        private static int ALMmkpriv(string filename, string COoption)
        {
            // No existence check, so a name for a file not yet on disk is passed through.
            if (filename == null) throw new ArgumentNullException("filename");

            // The full name is passed and the command runs from the workspace root rather than the
            // file's directory.
            var args = string.Format("wlm_mk_priv \"{0}\" {1} ", filename, COoption);
          
            var cMKPrivCommand = new CatDosCommand("ALM", args, PresentationResources.SetPrivateAcquisition)
                                 {
                                     WorkingPath = CatToolServices.Instance.CurrentWorkspacePath
                                 };
            var output = CatToolServices.Instance.ExecuteDosCommand(cMKPrivCommand);

            return output;
        }

        /// <summary>
        /// to manage WSview frame, the UI.
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="unrm"></param>
        /// <returns></returns>
        public static bool ALMrm_UI(string filename, bool unrm)
        {
            // Starts false and is set only on exit code 0; the status bar is cleared on both
            // success and failure here.
            var output = false;
            try
            {
                // A name relative to the workspace, as the pane gives, is taken in the workspace.
                if (!File.Exists(filename))
                    filename = Path.Combine(CatToolServices.Instance.CurrentWorkspacePath, filename);
                if (ALMrm(filename, unrm) == 0)
                {
                    // The same ALMRM event is sent whether the file was removed or restored.
                    AlmEventManager.Instance().SendAfterEvent(new AlmActionEventArgs("", AlmCommands.ALMRM, filename, 0));
                    output = true;
                }
                CatInfoDlgManager.ClearStatusBar();
            }
            catch (Exception e)
            {
                CatLogManager.SendMail(e, null);
            }

            return output;
        }

        private static int ALMrm(string filename, bool unrm)
        {
            if (filename == null) throw new ArgumentNullException("filename");
            // A file to restore may be missing: it was deleted outside the client.
            if (!unrm && !File.Exists(filename)) throw new FileNotFoundException(filename);

            // "-unrm" turns the removal into a restore, for example wlm_rm "a.cpp" -unrm run in
            // the file's directory.
            var option = unrm ? "-unrm" : "";
            var args = string.Format("wlm_rm \"{0}\" {1}", Path.GetFileName(filename), option);
            var removeCommand = new CatDosCommand("ALM", args, PresentationResources.RemoveElement){
                                                                                                                   WorkingPath = Path.GetDirectoryName(filename)};
            var output = CatToolServices.Instance.ExecuteDosCommand(removeCommand);
            return output;
        }

        /// <summary>
        /// to manage WSview frame, the UI.
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static bool ALMrmpriv_UI(string filename)
        {
            try
            {
                // Exit code 0 sends ALMRMPRIV; other codes clear the status bar and return false.
                if (AlmRmPriv(filename) == 0)
                {
                    AlmEventManager.Instance().SendAfterEvent(new AlmActionEventArgs("", AlmCommands.ALMRMPRIV, filename, 0));
                    return true;
                }
                CatInfoDlgManager.ClearStatusBar();
            }
            catch (Exception e)
            {
                CatLogManager.SendMail(e, null);
            }

            return false;
        }

        private static int AlmRmPriv(string filename)
        {
            if (filename == null) throw new ArgumentNullException("filename");
            if (!File.Exists(filename)) throw new FileNotFoundException(filename);

            // Built by concatenation with the bare file name and no options; the working path is
            // the file's directory.
            var args = "wlm_rm_priv \"" + Path.GetFileName(filename) + "\"";
            var cRMPrivCommand = new CatDosCommand("ALM", args, PresentationResources.RemovePrivateAcquisition){
                                                                                                                               WorkingPath = Path.GetDirectoryName(filename)
            };
            var output = CatToolServices.Instance.ExecuteDosCommand(cRMPrivCommand);
            return output;
        }

        #region IOpenWorkspace
        /// <inheritdoc />
        public int OnActivateOpenTabs(string workspaceName)
        {
            // The workspace name is not used; the method shows two tool windows through DTE named
            // commands and always returns 0.
            var dte = (DTE2)CatToolServices.Instance.ServiceProvider.GetService(typeof(EnvDTE.DTE));
            dte.ExecuteCommand("View.WorkspaceExplorer3DS", "");
            dte.ExecuteCommand("View.TaskWnd3DS", "");
            return 0;
        }

        /// <inheritdoc />
        public int OnFinishOpenTask(ref string wsName)
        {
            // wsName is in/out: on input it selects the workspace, and once one is found it is
            // overwritten with that workspace's name, even if later steps fail.
            if (wsName == null) throw new ArgumentNullException("wsName");
            var dte = (DTE2)CatToolServices.Instance.ServiceProvider.GetService(typeof(EnvDTE.DTE));
            dte.ExecuteCommand("View.SolveTorRDExplorer", "");
            dte.ExecuteCommand("View.TaskWnd3DS", "");

            // The pane comes from GetWizardOpenCont, which must have run before this.
            if (_myPane == null)
                throw new NullReferenceException("_myPane is null");

            var workspaceName = wsName;
            Workspace newWorkspace = null;
            // A blank name falls back to the pane's current workspace; otherwise the first
            // workspace whose name matches exactly, case included, is taken.
            if (!string.IsNullOrWhiteSpace(workspaceName))
                newWorkspace = _myPane.Workspaces.FirstOrDefault(x => x.Name.Equals(workspaceName));
            else
                // ReSharper disable once PossibleNullReferenceException
                newWorkspace = _myPane.CurrentWorkspace;
            
            if (newWorkspace == null) return -1;
            // ReSharper disable once PossibleNullReferenceException
            wsName = newWorkspace.Name;
            // The new workspace is not opened if the previous solution could not be closed; the
            // pane and the tree are then kept for another try.
            var result = ClosePreviousSolution();
            if (!result) return -1;

            // The pane is disposed once the previous solution is closed, so it cannot be used for
            // the rest of this method.
            _myPane.Dispose();
            // Cleared so that DismissOpenPanel later finds nothing to dispose a second time.
            _myPane = null;
            if (WorkspaceTree != null)
                WorkspaceTree.Nodes.Clear();

            // Sends the same request as OnCancelOpenTask, but with "ALMEngineUI" as the last
            // argument instead of an empty string.
            CatEventManager.Instance().SendRequestEvent(new CatEventArgs("", "", CATCommands.CATNEWWORKSPACE, "ALMEngineUI"));

            if (newWorkspace != null)
            {
                // ReSharper disable once SuspiciousTypeConversion.Global
                var workspaces = (IWorkspaceUIService)Package.GetGlobalService(typeof(IWorkspaceUIService));
                // ReSharper disable once PossibleNullReferenceException
                workspaces.OpenWorkspace(newWorkspace);
                // Change the provider in the workspace shell
                WorkspaceShell.CurrentServiceProvider = WorkspaceShell.GetServiceProvider(typeof(Wlm.Package.WlmPackage).GUID.ToString());

                // The projection directory comes from the workspace path; FillTree throws if that
                // directory does not exist.
                var lWorkspace = new WlmWorkspace(newWorkspace.Name)
                                 {
                                     Id = newWorkspace.Id,
                                     ProjectionDirectory = newWorkspace.Path
                                 };
                // A result of 0 means the backend accepted the switch; the name and bound tasks
                // are set before the tree is built from WsManager's current workspace.
                if (ALMEngineServices.Instance.ChangeWorkspace(lWorkspace) == 0)
                {
                    WsManager.Instance.WorkspaceName = lWorkspace.Name;
                    WlmCommands.PopulateBoundTasks(null);

                    // create root ws view node and show in tree: the root node is manage by application and not by viewtool..
                    var node = FillTree(WsManager.Instance.CurrentWorkspace);
                    if (node != null)
                    {
                        FillComponentView(node);

                        //to show rootnode
                        var tree = base.WorkspaceTree;
                        if (tree != null)
                        {
                            // The tree is cleared and refilled between BeginUpdate and EndUpdate,
                            // so only the new root is shown, and then it is expanded.
                            WorkspaceTree.BeginUpdate();
                            WorkspaceTree.Nodes.Clear();
                            WorkspaceTree.Nodes.Add(node);
                            WorkspaceNode.Expand();
                            WorkspaceTree.EndUpdate();
                        }

                        // The solution is loaded from the root's associated object; then the
                        // environment is rewritten from BuildEnv plus the variable list of
                        // EnvVarDlg, and the runtime environment is computed from it.
                        CatwsViewTools.Instance().LoadSolution(node.AssocObject);
                        var envVarList = CatToolServices.Instance.BuildEnv + CATWSDialog.EnvVarDlg.CompleteVarList();
                        CatToolServices.Instance.OverWriteEnvironment(envVarList);
                        MkmkEngine.ComputeRuntimeEnv();
                    }
                    else
                    {
                        // A missing root is only reported in debug mode; the method still sends
                        // ALMOPENWS and returns 0.
                        if (CatToolServices.DebugMode > 0)
                            MessageBox.Show(Resources._Root_node_not_built);
                    }
                    // Sent whether or not a root node was built, and followed by a tree refresh.
                    AlmEventManager.Instance().SendAfterEvent(new AlmActionEventArgs("", AlmCommands.ALMOPENWS, lWorkspace.Name, 0));
                    RefreshTreeView();
                 }
                else
                {
                    // By this point the pane has been disposed, so a failed switch cannot be
                    // retried with it.
                    if (CatToolServices.DebugMode > 0)
                        MessageBox.Show(Resources._Switch_to_new_workspace_failed);
                    return -1;
                }
            }
            // -1 is returned when no workspace is found, closing the previous solution fails or
            // the backend refuses the workspace change.
            return 0;
        }

        /// <inheritdoc />
        public int OnCancelOpenTask()
        {
            // Sends the new-workspace request with an empty last argument and then releases the
            // pane; always returns 0.
            CatEventManager.Instance().SendRequestEvent(new CatEventArgs("", "", CATCommands.CATNEWWORKSPACE, ""));
            DismissOpenPanel();
            return 0;
        }
        #endregion

        private void OnAlmEventRequest(object sender, AlmEventArgs args)
        {
            // Command ids other than the two handled below are ignored.
            switch (args.AlmCmdId)
            {
                case AlmCommands.ALMSOURCEMOVE:
                {
                    // A source move only asks for this tool to be activated for CATOPENSOLUTION.
                    CatEventManager.Instance().SendRequestEvent(new CatActivateEventArgs(CATCommands.CATOPENSOLUTION, this));
                    break;
                }
                case AlmCommands.ALMOPENWS:
                {
                    CatEventManager.Instance().SendRequestEvent(new CatActivateEventArgs(CATCommands.CATOPENSOLUTION, this));

                    // After activation, a before-event carrying the name and transaction id is
                    // sent, and then the workspace is opened with a tool list holding only this
                    // tool.
                    var workspaceName = args.WorkspaceName;
                    AlmEventManager.Instance().SendBeforeEvent(new AlmEventArgs(workspaceName, args.TransactionId, AlmCommands.ALMOPENWS));
                    var workspaceToolList = new System.Collections.Generic.List<CATWSViewToolBarAdaptor> { this };
                    CatGenericCommands.OpenWorkspace(workspaceToolList, workspaceName);
                    break;
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="workspace"></param>
        /// <returns></returns>
        private CatwsViewTreeNode FillTree(WlmWorkspace workspace)
        {
            // Rejects a null workspace or a projection directory that does not exist, before any
            // service is used.
            if (workspace == null) throw new ArgumentNullException("workspace");
            if (!Directory.Exists(workspace.ProjectionDirectory))
                throw new ArgumentException("invalid dir");

            // ReSharper disable once SuspiciousTypeConversion.Global
            var workspaces = (IWorkspaceUIService)Package.GetGlobalService(typeof(IWorkspaceUIService));
            var modelview = new AlmWorkspace(workspaces, workspace);

            // Refresh property pane
            modelview.RefreshPropertyPane();
            CatwsViewTreeNode root;
            modelview.GetTreeNode(2, out root);

            // The new root and the current tree are sent with CATADDSUBSOLUTION before the root is
            // returned; the caller checks the root for null.
            CatEventManager.Instance().SendRequestEvent(new CatRefreshTreeEventArgs(CATCommands.CATADDSUBSOLUTION, root, WorkspaceTree));
            return root;
        }

        /// <inheritdoc />
        public override void Initialize(CatTreeView treeview)
        {
            // Base initialization runs first, then the New button is hidden and the menu is bound
            // to this tool.
            base.Initialize(treeview);
            if (NewButton != null) NewButton.Visible = false;
            AlmMenu.Instance().Initialize(this);
            // Resources modified outside the plugin: their nodes are selected and read again.
            AlmEventManager.Instance().AfterAlmCommand -= AlmMenu.Instance().AfterAlmEvent;
            AlmEventManager.Instance().AfterAlmCommand += AlmMenu.Instance().AfterAlmEvent;

            //Create specific ALM event interception
            AlmEventManager.Instance().RequestAlmCommand += OnAlmEventRequest;
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // Fixed display text; GetOpenName returns nearly the same text with different casing.
            return "FENDELOR ALM Central";
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        protected override ToolStrip FullToolBar()
        {
            // This tool supplies no full toolbar.
            return null;
        }

        /// <inheritdoc />
        public override int RefreshTreeView()
        {
            int output;
            try
            {
                // Any exception from the base refresh is reported and turned into -1; otherwise
                // the base result is returned.
                output = base.RefreshTreeView();
            }
            catch (Exception error)
            {
                CatLogManager.SendMail(error, null);
                output = -1;
            }
            return output;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override ToolStripButton NewToolStrip()
        {
            // This tool supplies no "new" button.
            return null;
        }

        #region IOpenWorkspace Members
        /// <inheritdoc />
        public string GetOpenName()
        {
            return "FENDELOR ALM central";
        } 

        /// <inheritdoc />
        public Control GetWizardOpenCont()
        {
            // ReSharper disable once SuspiciousTypeConversion.Global
            var service = (IWorkspaceUIService)Package.GetGlobalService(typeof(IWorkspaceUIService));
            // Without the service, null is returned and any pane stored earlier is kept.
            if (service == null)
                return null;
            // ReSharper disable once PossibleNullReferenceException
            _myPane = (ALMOpenFrame)service.OpenView;

            return _myPane;
        }

        /// <inheritdoc />
        public bool OpenValidation()
        {
            // Uses the pane without a null check, so GetWizardOpenCont must have stored one first.
            return _myPane.IsValid();
        }
        #endregion

        private void DismissOpenPanel()
        {
            // Disposes and clears the pane, so a second call does nothing.
            if (_myPane != null)
            {
                _myPane.Dispose();
                _myPane = null;
            }
        }

        /// <summary>
        /// Set by GetWizardOpenCont and cleared either by OnFinishOpenTask after the previous
        /// solution closes or by DismissOpenPanel.
        /// </summary>
        private ALMOpenFrame _myPane;
    }
}
