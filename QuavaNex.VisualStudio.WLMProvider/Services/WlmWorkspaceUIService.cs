/*
 * Connects the IDE's workspace, source-control, explorer and choice-item interfaces to the WLM
 * back end, and runs commit, promote, synchronize, checkout and refresh commands behind the shared
 * CurActionDlg progress dialog and status bar. Commit, Promote, Synchronize and Refresh show that
 * dialog and hide it again afterwards, and all but Refresh call a private ...UI method that turns
 * the result into an int code and mails any exception through CatLogManager.SendMail. The ...UI
 * methods reach the server either through ForgeService, blocking on its tasks with .Result, or
 * through the static WLM command layer and the ALMEngineServices singleton. Commit and promote
 * rebuild the intent objects held by WlmObjectManager, and commit, promote and synchronize then
 * post a request to close the current solution.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.IO;
using System.Net.NetworkInformation;
using global::QuavaNex.VisualStudio.CATSCMBase;
using global::QuavaNex.VisualStudio.CATWSViewBase;
using global::QuavaNex.VisualStudio.CATWSInterop;
using global::QuavaNex.VisualStudio.CATWSDialog;
using WLM = global::QuavaNex.VisualStudio.WLMModel;
using global::QuavaNex.VisualStudio.Common.Application.Services;
using global::QuavaNex.VisualStudio.Common.Application.ProgressViewModel;
using global::QuavaNex.VisualStudio.IDE.Business.Shell.Services;
using global::QuavaNex.VisualStudio.IDE.Package.Shell.Views.ObjectBrowser;
using global::QuavaNex.VisualStudio.WLMView;
using global::QuavaNex.VisualStudio.WLMProvider.Views;
using global::QuavaNex.VisualStudio.WLMProvider.Properties;
using global::QuavaNex.VisualStudio.Wlm.Business.Services;
using global::QuavaNex.VisualStudio.Wlm.Application.Services;
using global::QuavaNex.VisualStudio.Wlm.Infrastructure.Services;
using global::QuavaNex.VisualStudio.Wlm.Infrastructure.Dto;
using global::QuavaNex.VisualStudio.Wlm.Business.Model;

namespace QuavaNex.VisualStudio.WLMProvider.Services
{
    /// <summary>
    /// Service for user interface related to workspace.
    /// </summary>
    public class WlmWorkspaceUIService: global::QuavaNex.VisualStudio.Wlm.Application.Services.IWorkspaceUIService,
        global::QuavaNex.VisualStudio.Wlm.Application.Services.ISourceCodeManagementUIService,
        global::QuavaNex.VisualStudio.IDE.Application.Shell.Services.IWorkspaceUIService,
        global::QuavaNex.VisualStudio.IDE.Application.Shell.Services.IExplorerUIService,
        global::QuavaNex.VisualStudio.IDE.Application.Shell.Services.IChoiceItem
    {
        /// <summary>
        /// Assigned once in the constructor, which rejects null for the three injected services;
        /// the conflict service is built there from the message service, so all four fields are
        /// non-null once construction succeeds.
        /// </summary>
        private readonly IMessageService _messageService;
        private readonly ICredentialService _credentialService;
        private readonly IForgeService _forgeService;
        private readonly ISolveConflictService _solveConflictService;
        /// <summary>
        /// Only stored and handed back; nothing in this class creates it, so it stays null until a
        /// caller sets ExplorerView. _scmView, by contrast, is created lazily by ScmView.
        /// </summary>
        private object _explorerView;
        private object _scmView;

        /// <summary>
        /// Gets the Message Service.
        /// </summary>
        /// <value>The Message Service.</value>
        protected IMessageService MessageService
        {
            get { return _messageService; }
        }

        /// <summary>
        /// Gets the Credential Service.
        /// </summary>
        /// <value>The Credential Service.</value>
        protected ICredentialService CredentialService
        {
            get { return _credentialService; }
        }

        /// <summary>
        /// Gets the forge service object.
        /// </summary>
        /// <value>The Forge Service.</value>
        protected IForgeService ForgeService
        {
            get { return _forgeService; }
        }

        /// <summary>
        /// Gets the Solve Conflict Service.
        /// </summary>
        /// <value>The Solve Conflict Service.</value>
        protected ISolveConflictService SolveConflictService
        {
            get { return _solveConflictService; }
        }

        /// <inheritdoc />
        public object ExplorerView
        {
            get { return _explorerView; }
            set { _explorerView = value; }
        }

        /// <inheritdoc />
        public object ScmView
        {
            get
            {
                // Built on first read and then reused, so every later read, including reads
                // through ISourceCodeManagementUIService.View, returns the same control instance.
                if (_scmView == null)
                    {
                    _scmView = new AlmInfoPaneControl(ForgeService, SolveConflictService);
                    }
                return _scmView;
            }
        }


        /// <summary>
        /// Initializes an instance of the <see cref="WlmWorkspaceUIService"/> class.
        /// </summary>
        /// <param name="messageService">The service to manage Message.</param>
        /// <param name="credentialService">The service to manage credentials.</param>
        /// <param name="forgeService">The service to to handle Communication with server.</param>
        public WlmWorkspaceUIService(IMessageService messageService, ICredentialService credentialService, IForgeService forgeService)
        {
            if (messageService == null) throw new ArgumentNullException("messageService");
            if (credentialService == null) throw new ArgumentNullException("credentialService");
            if (forgeService == null) throw new ArgumentNullException("forgeService");
                        
            _messageService = messageService;
            _credentialService = credentialService;
            _forgeService = forgeService;
            // Reads MessageService, so it must come after _messageService is assigned above.
            _solveConflictService = new QuavaNex.VisualStudio.Wlm.Package.Services.SolveConflict.SolveConflictService(MessageService);
        }


        #region ALM code

        /// <summary>
        /// Returns true only when an ICMP echo to the host of Settings.Default.ServerId succeeds;
        /// PingWlmServerUi and every command that checks the server build on this.
        /// </summary>
        private static bool PingWlmServer()
        {
            // get server bare address
            Uri serverUri = new Uri(Settings.Default.ServerId, UriKind.Absolute);
            string host = serverUri.Host;

            // ping : wait max 1 sec
            bool retval = false;
            Ping pingSender = new Ping();
            try
            {
                // Send waits at most 1000 ms; a timeout comes back as a non-success status and
                // gives false, while a failure that throws is swallowed below and also gives
                // false.
                PingReply reply = pingSender.Send(host, 1000); 
                if (reply.Status == IPStatus.Success)
                    retval = true;
            }
            catch { }
            // Runs after the try in both outcomes, since the empty catch neither returns nor
            // rethrows.
            pingSender.Dispose();

            return retval;
        }

        /// <summary>
        /// Wraps the ping for commands: on failure it asks the user to connect and returns false,
        /// so each caller can simply stop.
        /// </summary>
        private static bool PingWlmServerUi()
        {
            if (PingWlmServer())
                return true;

            MessageBox.Show("Please connect before using this command", "FENDELOR Alm command", MessageBoxButtons.OK, MessageBoxIcon.Information);
            return false;
        }


        /// <summary>
        /// Called after a check-in or promotion. It walks every WlmIntent in WlmObjectManager and
        /// deletes those whose RelatedTask is not a WlmGenericTask. It leaves intents of tasks from
        /// other workspaces alone. For tasks in the current workspace, it unlinks the task from the
        /// workspace's children and the intent from the task's children, then deletes the intent.
        /// </summary>
        private static void UpdateIntentInsideObjectManager()
        {
            // --------------------------------------------------------------------
            // update local model : intent objects should have been rewritten 
            // they are linked to a task that is dead wirth server rewrite
            WLM.WsManager wsm = WLM.WsManager.Instance;
            // Debug.Assert only fires in debug builds; a release build goes on with whatever
            // CurrentWorkspace holds.
            System.Diagnostics.Debug.Assert(WLM.WsManager.Instance.CurrentWorkspace != null, "Current workspace not defined");
            WLM.WlmObjectManager objm = WLM.WlmObjectManager.Instance;

            WLM.WlmWorkspace ws = wsm.CurrentWorkspace;

            IEnumerable<WLM.WlmIntent> intents = objm.GetObjects<WLM.WlmIntent>();
            WLM.WlmGenericTask tsk;
            foreach (WLM.WlmIntent it in intents)
            {
                // if null : something wrong : out of thinking : delete it for the moment
                tsk = it.RelatedTask as WLM.WlmGenericTask;
                if (tsk == null)
                {
                    objm.DeleteObject(it);
                    continue;
                }

                // not in this workspace -> do nothing
                if (!Object.Equals(tsk.Workspace, ws))
                    continue;

                // same wks : remove container link if any
                // caution : only works if tsk.BindAsLink == true;
                (ws.Children as List<WLM.WlmObject>).Remove(tsk);
                (it.RelatedTask.Children as List<WLM.WlmObject>).Remove(it);

                objm.DeleteObject(it);
            }
        }



        // --------------------------------------------------------------------
        // set photo informatin in dictionary TaskId -> OpSetDescription
        // format taken from the xml file result al_mcommit
        // only intents are recorded
        // it is expected to fail automatically if input is in another format
        //
        // caution : multiple task reference has only been seen in initial checkin
        // we will assume "whatever"
        //
        // when cr is a Change, crID s'appelle "Change reason ID ?"
        private static void OpSetPhoto(Dictionary<string, string> lst)
        {
            System.Diagnostics.Debug.Assert(WLM.WsManager.Instance.CurrentWorkspace != null, "Current workspace not defined");
            // The string returned by CheckInWorkingFolder for the current workspace is parsed
            // below as WLMClientCheckins XML; an answer in another shape makes Deserialize throw,
            // and that exception leaves through AlmCommit to CommitUI.
            string retstring = WLM.WlmCommands.CheckInWorkingFolder(WLM.WsManager.Instance.CurrentWorkspace, true);

            XmlSerializer ser = new XmlSerializer(typeof(WLMClientCheckins));


            WLMClientCheckins content = (ser.Deserialize(new StringReader(retstring))) as WLMClientCheckins;

            // A null root or a null item array returns with lst untouched, which AlmCommit reads
            // as nothing to commit.
            if (null == content)
                return;

            if (null == content.WLMClientCheckin)
                return;

            foreach (WLMCheckinDescriptionType item in content.WLMClientCheckin)
            {
                if (null == item)
                    continue;

                // Only items whose id resolves to a WlmIntent are recorded.
                WLM.WlmObject wo = WLM.WlmObjectManager.Instance.GetObject(item.wlmDeliveryId);
                // GetSpecializedObject turns the generic object into its concrete type; an id that
                // is unknown or resolves to anything other than an intent gives null and is
                // skipped.
                WLM.WlmIntent cr = wo == null ? null : WLM.WlmObjectManager.GetSpecializedObject(wo) as WLM.WlmIntent;
                
                if (null == cr || null == cr.RelatedTask)
                    continue;

                WLM.WlmGenericTask tk = cr.RelatedTask as WLM.WlmGenericTask;
                if (null == tk)
                    continue;

                // First item wins per task: if two check-in items lead through their intents to
                // the same task T1, only the Title of the first delivery object is kept, so each
                // task id maps to exactly one title.
                if (!lst.Keys.Contains(tk.Id))
                    lst.Add(tk.Id, wo.Title);
            }
        }

        // --------------------------------------------------------------------
        private static void RegenerateOpSets(Dictionary<string, string> lst)
        {
            System.Diagnostics.Debug.Assert(WLM.WsManager.Instance.CurrentWorkspace != null, "Current workspace not defined");
            // Read once, so every intent rebuilt below is created in the same workspace.
            string wsid = WLM.WsManager.Instance.CurrentWorkspace.Id;
            WLM.WlmIntent cr = null;


            // For each task id and title pair, a fresh WlmIntent named after the title is passed
            // by ref to wlm_mk_intent together with the task id and workspace id; an empty
            // dictionary creates nothing.
            foreach (KeyValuePair<string,string> item in lst)
            {
                cr = new WLM.WlmIntent(item.Value);

                WLM.WlmCommands.wlm_mk_intent(item.Key, wsid, item.Value, ref cr);
            }

            // Called once after the loop rather than once per intent, so the bound tasks are
            // repopulated with all the new intents already made.
            WLM.WlmCommands.PopulateBoundTasks(null);
        }


        /// <summary>
        /// Returns false when the server does not answer or the engine check-in returns a non-zero
        /// code. It returns true after a successful check-in and also when there is nothing to
        /// commit, so callers treat an empty commit as success.
        /// </summary>
        private static bool AlmCommit()
        {
            if (!PingWlmServerUi())
                return false;

            // used only to make the UI interaction
            bool IsUIModal = !CatwsViewTools.CurActionDlg.InvokeRequired;

            if (IsUIModal)
            {
                CatInfoDlgManager.UpdateStatusBar(Common.Package.Resources.Dictionaries.PresentationResources.CheckingIn);

                CatwsViewTools.CurActionDlg.MacroAction = Common.Package.Resources.Dictionaries.PresentationResources.CheckingIn;
                CatwsViewTools.CurActionDlg.Show();
                Cursor.Current = Cursors.WaitCursor;
            }


            // Set photo info : keep below the associated Tasks and pphotos
            // because they could be reinserted if the user so wishes
            Dictionary<string, string> lst = new Dictionary<string, string>();
            // Must run before Checkin and UpdateIntentInsideObjectManager, because it reads the
            // intents and their tasks that those steps replace or delete; the saved task-to-title
            // pairs are the only input RegenerateOpSets gets.
            OpSetPhoto(lst);

            if (0 == lst.Count)
            {
                MessageBox.Show(Resources._Nothing_to_commit, Resources._Commit, MessageBoxButtons.OK,
                                MessageBoxIcon.Information);
                // was canceled : nothing committed : nothing to forbid any other command => return true
                return true;
            }


            // The before event is sent only once there is something to commit; a return of 0 from
            // Checkin means the check-in succeeded.
            AlmEventManager.Instance().SendBeforeEvent(
                new AlmEventArgs("", "", AlmCommands.CheckIn));

            if (ALMEngineServices.Instance.Checkin() == 0)
            {
                // Stays 0 and is sent below as the cost in the CheckIn after event.
                int cost = 0;
                Cursor.Current = Cursors.Default;

                // --------------------------------------------------------------------
                // update intent structure
                UpdateIntentInsideObjectManager();
                

                // --------------------------------------------------------------------
                // refresh checkout file list
                ALMEngineServices.Instance.RefreshLsOutDictionary();

                // --------------------------------------------------------------------
                if (MessageBox.Show(Resources._Do_you_want_to_keep_the_association_with_the_tasks__, Resources._Commit, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // The intents are rebuilt from lst only on Yes; on No the tasks keep no intent
                    // for this workspace after UpdateIntentInsideObjectManager.
                    RegenerateOpSets(lst);
                }

                if (IsUIModal)
                {
                    CatInfoDlgManager.UpdateStatusBar(Common.Package.Resources.Dictionaries.PresentationResources.FileCheckedIn);
                
                    CatwsViewTools.CurActionDlg.NoShow();
                }
                
                // The after event and the close-solution request are sent only on success, once
                // the intent model and the checked-out list have been updated.
                AlmEventManager.Instance().SendAfterEvent(new AlmActionEventArgs("", AlmCommands.CheckIn, "", cost));

                // post new order "close current solution" (from CatIdeOLE.Edit(string, int) method )
                CatEventManager.Instance().SendRequestEvent(new CatEventArgs("", "", CATCommands.CloseSolution, ""));

                return true;
            }

            return false;
        }

        /// <summary>
        /// Turns AlmCommit into 0 for true and -1 for false; an exception is mailed through
        /// CatLogManager.SendMail, not rethrown, and also gives -1.
        /// </summary>
        private static int CommitUI()
        {
            try
            {
                // This setting is reached only when AlmCommit does not throw.
                int retval = (AlmCommit()) ? 0 : -1;

                Cursor.Current = Cursors.Default;

                return retval;
            }
            catch (Exception e)
            {
                CatLogManager.SendMail(e);
            }

            return -1;
        }


        private static bool AlmRefresh()
        {
            return false;
        }


        /// <summary>
        /// Returns -2 when the ping fails, otherwise 0 or -1 from AlmRefresh; an exception is
        /// mailed and gives -1.
        /// </summary>
        private static int RefreshUI()
        {
            // be sure that server is up
            if (!PingWlmServerUi())
                return (-2);

            try
            {
                int retval = (AlmRefresh()) ? 0 : -1;

                Cursor.Current = Cursors.Default;

                return retval;
            }
            catch (Exception e)
            {
                CatLogManager.SendMail(e);
            }

            return -1;
        }


        private static bool AlmPromote(bool simul, out string result)
        {
            result = "";
            // result is set to empty first, so a caller stopped by a failed ping still gets a
            // non-null string.
            if (!PingWlmServerUi())
                return false;

            bool IsUIModal = !CatwsViewTools.CurActionDlg.InvokeRequired;
            if (IsUIModal)
            {
                CatInfoDlgManager.UpdateStatusBar(Common.Package.Resources.Dictionaries.PresentationResources.PromotingWorkspace);
                CatwsViewTools.CurActionDlg.MacroAction = Common.Package.Resources.Dictionaries.PresentationResources.PromotingWorkspace;
                CatwsViewTools.CurActionDlg.Show();
            }

            bool retval = false;

            // simul adds the " -simul" argument to the wlm_promote call; PromoteUI always passes
            // false.
            string args = "";
            if (simul)
                args = " -simul";

            // A return of 0 from wlm_promote means success; the same code is later sent as the
            // cost of the Promotion after event, and result receives the command output.
            int ret = WLM.WlmCommands.wlm_promote(WLM.WsManager.Instance.CurrentWorkspace, args, null, out result);

            if (IsUIModal)
            {
                if (ret == 0)
                {
                    CatInfoDlgManager.UpdateStatusBar(Common.Package.Resources.Dictionaries.PresentationResources.WorkspacePromoted);
                    retval = true;
                }

                CatInfoDlgManager.ClearStatusBar();
            }

            // --------------------------------------------------------------------
            // update intent structure
            UpdateIntentInsideObjectManager();
                

            // Unlike AlmCommit, the intent update, the after event and the close-solution request
            // run whatever wlm_promote returned.
            AlmEventManager.Instance().SendAfterEvent(new AlmActionEventArgs("", AlmCommands.Promotion, "", ret ));
            CatEventManager.Instance().SendRequestEvent(new CatEventArgs("", "", CATCommands.CloseSolution, ""));

            if (IsUIModal)
                CatwsViewTools.CurActionDlg.NoShow();

            return retval;
        }

        /// <summary>
        /// Returns 1 when the promotion list is empty or the dialog is not confirmed with OK, a
        /// code Promote does not count as an error since it only checks for -1. Otherwise it
        /// returns 0 or -1 from AlmPromote, and an exception is mailed and gives -1.
        /// </summary>
        private int PromoteUI()
        {
            try
            {
                AlmPromoteDlg dlg = new AlmPromoteDlg();
                if (!dlg.Fill())
                {
                    MessageBox.Show(Resources._Promotion_list_seems_to_be_empty, Resources._Promote, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return 1;
                }

                if (dlg.ShowDialog() != DialogResult.OK)
                    return 1;

                // Go bach to IDE : Content may change on Promote
                WlmViewManager.Instance.DrawNodes();
                // Views are redrawn before the promotion starts, once the user has confirmed the
                // dialog.
                WlmPropertiesWindow.Refresh();

                Cursor.Current = Cursors.WaitCursor;
                string ExecutionOutPut;
                int ret = ((AlmPromote(false, out ExecutionOutPut)) ? 0 : -1);
                // The dialog gets the final 0 or -1 code through OnAfterOk after the promotion has
                // run.
                dlg.OnAfterOk(ret);

                Cursor.Current = Cursors.Default;
                return ret;
            }
            catch (Exception e)
            {
                CatLogManager.SendMail(e);
            }

            return -1;
        }


        private int CheckoutUI(string fileName)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                // Blocks on the task with .Result, so a faulted task surfaces as an
                // AggregateException, which the catch mails and turns into -1.
                OperationSet opSet = ForgeService.NewEditOperationAsync(fileName).Result;

                Cursor.Current = Cursors.Default;

                // A null operation set means nothing was opened for edit: the status bar is
                // cleared and neither the status dictionary nor any event is touched.
                if (opSet == null)
                {
                    CatInfoDlgManager.ClearStatusBar();
                    return (-1);
                }

                string _Path = CatToolServices.FromFullPathToRelative(fileName).Trim();
                // The engine's status dictionary is keyed by the trimmed workspace-relative path;
                // the indexer overwrites an existing entry instead of adding a second one.
                ALMEngineServices.Instance._ALMDico[_Path] = ALMSourceControlStatus.scsCheckedOut;

                // Send after Edit event 
                AlmEventManager.Instance().SendAfterEvent(new AlmActionEventArgs("", AlmCommands.Edit, fileName, 0));

                return 0;
            }
            catch (Exception e)
            {
                CatLogManager.SendMail(e);
            }

            return -1;
        }


        private bool AlmSync(bool simul, bool keepCo)
        {
            // Works in two phases: first the wlm_sync command line writes XML to a temporary file,
            // which is echoed to the ALM output pane and the log. Then ForgeService checks the
            // workspace and refreshes it in Syncs mode. Returns false when no id is known for the
            // workspace name, the workspace cannot be fetched, it has conflicts, or the refresh
            // fails.
            string _WsId = WsIdManager.Instance.GetId(CatToolServices.Instance.WorkspaceName);
            if (null == _WsId)
                return false;

            string _TmpFile = CatToolServices.GetTempFile("Sync");

            // The temp path is quoted so that a path containing spaces stays a single argument
            // after -o.
            string args = string.Format("wlm_sync -xml -o \"{0}\"", _TmpFile);
            CatDosCommand Command = new CatDosCommand("ALM", args, Common.Package.Resources.Dictionaries.PresentationResources.SynchronizeWorkspace)
            {
                OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("ALM"),
                Category = "ALM",
                IsModal = true
            };


            CatToolServices.Instance.ExecuteDosCommand(Command);


            // --------------------------------------------------------------------
            // play output here : change id if necessary
            string line;

            using (StreamReader sr = new StreamReader(_TmpFile))
            {
                while (!sr.EndOfStream)
                {
                    line = sr.ReadLine();

                    // Command.Trace should be equivalent to : File.ReadAllText(_TmpFile);
                    Command.Trace.Append(line);
                    // ReadLine strips the line break, so it is added back for the output pane.
                    Command.OutputPane.OutputString(line + "\n");
                }
            }
            CatToolServices.Instance.ModifyLog(Command);
            // Deleted only after the log is written; an exception while reading leaves the file in
            // place.
            File.Delete(_TmpFile);

            // Blocks on the fetch; the id used here comes from ForgeService.CurrentWorkspace, not
            // from _WsId above.
            Workspace ws = ForgeService.GetWorkspaceAsync(ForgeService.CurrentWorkspace.Id).Result;

            if (ws == null)
            {
                MessageServiceExtensions.ShowWarning(MessageService, "Error during get workspace.");
                return false;

            }
            // Conflicts stop the sync before the refresh, and the user is told to solve them
            // first.
            if (ws.HasConflicts)
            {
                MessageServiceExtensions.ShowWarning(MessageService, "Can not synchronize. You need to solve your conflicts first.");
                return false;
            }

            var progress = new Progress<CommandProgress>();
            // Blocks on the Syncs refresh; only a successful result leads to the close-solution
            // request.
            Common.Business.Services.TaskResult taskR = ForgeService.RefreshAsync(Wlm.Infrastructure.Services.RefreshMode.Syncs, progress).Result;
            if (!taskR.IsSuccess)
                return false;

            // post new order "close current solution" (from CatIdeOLE.Edit(string, int) method )
            CatEventManager.Instance().SendRequestEvent(new CatEventArgs("", "", CATCommands.CloseSolution, ""));

            return true;
        }

        /// <summary>
        /// Returns -2 when the ping fails, before any dialog is shown; otherwise 0 or -1 from
        /// AlmSync, with an exception mailed and also giving -1.
        /// </summary>
        private int SynchroUI()
        {
            // be sure that server is up
            if (!PingWlmServerUi())
                return (-2);

            try
            {
                CatInfoDlgManager.UpdateStatusBar("Synchronize workspace");
                CatwsViewTools.CurActionDlg.MacroAction = "Synchronize workspace";
                CatwsViewTools.CurActionDlg.Show();

                int retval = (AlmSync(false, true) ? 0 : -1);

                Cursor.Current = Cursors.Default;

                CatInfoDlgManager.ClearStatusBar();
                CatwsViewTools.CurActionDlg.NoShow();

                return retval;
            }
            catch (Exception e)
            {
                CatLogManager.SendMail(e);
            }

            return -1;
        }

        #endregion


        #region IWorkspaceUIService Members

        /// <inheritdoc />
        public object OpenView
        {
            get
            {
                // A new frame is built on each read, so two reads never return the same instance.
                return new ALMOpenFrame(CredentialService, ForgeService);
             }
        }

        /// <inheritdoc />
        public async void OpenWorkspace(QuavaNex.VisualStudio.Wlm.Business.Model.Workspace workspace)
        {
            // As an async void method, callers cannot await the open, and an exception from
            // OpenWorkspaceAsync is raised on the captured context instead of reaching the caller.
            await ForgeService.OpenWorkspaceAsync(workspace);
        }


        /// <inheritdoc />
        public async void CloseWorkspace()
        {
            // Fire and forget, like OpenWorkspace: CloseWorkspace returns before the close
            // finishes.
            await ForgeService.CloseWorkspaceAsync();
        }


        /// <inheritdoc />
        public void CheckoutFile(string fileName)
        {
            // Shows no progress dialog of its own; CheckoutUI handles the cursor, the status bar
            // and exceptions.
            bool error = (CheckoutUI(fileName) == -1);
        }


        /// <inheritdoc />
        public void SimulateCommit()
        {
        }


        /// <inheritdoc />
        public void Commit()
        {
            // commit interactif : plus besoin du "simuler"
            CatInfoDlgManager.UpdateStatusBar("Commiting...");
            CatwsViewTools.CurActionDlg.MacroAction = "Commiting workspace";
            // The dialog stays up for the whole CommitUI call and is hidden below whatever the
            // outcome, since CommitUI does not throw.
            CatwsViewTools.CurActionDlg.Show();


            bool error = (CommitUI() == -1);                                           // interactif

            CatInfoDlgManager.ClearStatusBar();
            CatwsViewTools.CurActionDlg.NoShow();
        }


        /// <inheritdoc />
        public void Refresh(RefreshMode mode)
        {
            CatInfoDlgManager.UpdateStatusBar("Refreshing...");
            CatwsViewTools.CurActionDlg.MacroAction = "Refreshing workspace";
            CatwsViewTools.CurActionDlg.Show();


            // Blocks until the refresh ends; a failed refresh is told to the user.
            Common.Business.Services.TaskResult taskR = ForgeService.RefreshAsync(mode).Result;


            // Status bar and dialog are cleared before the failure check, and taskR.Message is
            // shown only when the refresh did not succeed.
            CatInfoDlgManager.ClearStatusBar();
            CatwsViewTools.CurActionDlg.NoShow();
            if (!taskR.IsSuccess)
                MessageServiceExtensions.ShowWarning(MessageService, taskR.Message);
        }


        /// <inheritdoc />
        public void SimulatePromote()
        {
        }


        /// <inheritdoc />
        public void Promote()
        {
            // promote interactif : plus besoin du "simuler"
            CatInfoDlgManager.UpdateStatusBar("Promoting...");
            CatwsViewTools.CurActionDlg.MacroAction = "Promoting workspace";
            CatwsViewTools.CurActionDlg.Show();


            // PromoteUI catches its own exceptions, so the clearing below always runs.
            bool error = (PromoteUI() == -1);


            CatInfoDlgManager.ClearStatusBar();
            CatwsViewTools.CurActionDlg.NoShow();
        }



        /// <inheritdoc />
        public void Synchronize()
        {
            CatInfoDlgManager.UpdateStatusBar("Synchronizing...");
            CatwsViewTools.CurActionDlg.MacroAction = "Synchronizing workspace";
            CatwsViewTools.CurActionDlg.Show();


            // SynchroUI catches its own exceptions, so the status bar and dialog are always
            // cleared afterwards.
            bool error = (SynchroUI() == -1);


            CatInfoDlgManager.ClearStatusBar();
            CatwsViewTools.CurActionDlg.NoShow();
        }


        /// <inheritdoc />
        public string Title
        {
            // Fixed text for the choice item; Description and ImageName both return empty strings.
            get { return "MKMK Workspace for WLM"; }
        }


        /// <inheritdoc />
        public string Description
        {
            get { return string.Empty; }
        }

        /// <inheritdoc />
        public string ImageName
        {
            get { return string.Empty; }
        }


        /// <inheritdoc />
        public void ShowHelpViewer()
        {
            // The help viewer is the tool window of the IDE package, which shows it.
            var shell = (global::Microsoft.VisualStudio.Shell.Interop.IVsShell)global::Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(global::Microsoft.VisualStudio.Shell.Interop.SVsShell));
            // The package is found by the GUID of the IDEPackage type; LoadPackage loads it when
            // needed, and any result other than S_OK leaves the help viewer unshown without an
            // error.
            Guid packageGuid = typeof(global::QuavaNex.VisualStudio.IDE.Package.IDEPackage).GUID;
            global::Microsoft.VisualStudio.Shell.Interop.IVsPackage package;
            if (shell.LoadPackage(ref packageGuid, out package) == global::Microsoft.VisualStudio.VSConstants.S_OK)
                ((global::QuavaNex.VisualStudio.IDE.Package.IDEPackage)package).ShowHelpViewer();
        }

        /// <inheritdoc />
        public void ShowObjectBrowser()
        {
            // A new browser bound to ForgeService is created and shown on each call.
            ObjectBrowser ob = new ObjectBrowser(ForgeService);
            ob.Show();
        }


        #endregion

        #region WLM ISourceCodeManagementUIService implementation

        object global::QuavaNex.VisualStudio.Wlm.Application.Services.ISourceCodeManagementUIService.View
        {
            // Reading through this interface triggers the lazy creation in ScmView.
            get { return this.ScmView; }
        }

        #endregion

        #region IExplorerUIService implementation

        /// <inheritdoc />
        object global::QuavaNex.VisualStudio.IDE.Application.Shell.Services.IExplorerUIService.ExplorerView
        {
            // Returns whatever was last assigned through the public ExplorerView setter, which may
            // be null.
            get { return this.ExplorerView; }
        }

        #endregion
    }
}
