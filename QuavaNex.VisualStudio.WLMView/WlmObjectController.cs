/*
 * Dispatches context-menu commands on work objects to workspace, document and web actions, then
 * refreshes whatever the command changed. A menu click reaches the public Execute, which reads the
 * Command from the item's Tag and pairs it with the object last stored in SelectedObject, so that
 * property must be set before the menu opens. The private Execute switches on the command id and
 * runs the action. After that, in a fixed order and as each case requests, it refreshes the object
 * and the properties window, redraws the nodes, and redraws the explorer view. Workspace
 * association and upload run through helpers that read and change the explorer's current view
 * selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows;

using QuavaNex.VisualStudio.CATWSInterop;
using QuavaNex.VisualStudio.WLMModel;
using QuavaNex.VisualStudio.WLMView.Properties;

using ElveLia;

using GarmeNo;

using EnvDTE;

using EnvDTE80;

using Microsoft.VisualStudio.Shell;

using Command = QuavaNex.VisualStudio.WLMModel.Command;
using MessageBox = System.Windows.MessageBox;
using Process = System.Diagnostics.Process;
using WinForm = System.Windows.Forms;

namespace QuavaNex.VisualStudio.WLMView
{
    public static class WlmObjectController
    {
        #region selection

        /// <summary>
        /// Holds the object the next menu command acts on; it is written from outside through
        /// SelectedObject and read only inside this class.
        /// </summary>
        private static WlmObject _selectedObject;

        public static WlmObject SelectedObject { private get { return _selectedObject; } set { _selectedObject = value; } }

        #endregion

        /// <summary>
        /// Updates the object's own state first, so that WlmPropertiesWindow.Fill shows the
        /// refreshed attributes rather than the old ones.
        /// </summary>
        private static void RefreshElementStatus (WlmObject obj)
        {
            obj.Update ();
            WlmPropertiesWindow.Fill (obj);
        }

        /// <summary>
        /// Runs one command on one object. A null object ends the call before anything is logged.
        /// Cases that cannot use the object return early, which also skips every refresh below.
        /// </summary>
        private static void Execute (Command command, WlmObject wlmObject)
        {
            if (null == wlmObject)
                return;

            // Flags set by the cases and acted on after the switch: drawNodes redraws the view
            // manager's nodes, and drawView redraws the explorer content.
            bool drawNodes = false;
            bool drawView = false;

            Log.HistoryLog ("command", command.Id);

            switch (command.Id)
            {
                case Command.ASSOCCURRWS_CMD: //Associate selected task to current workspace
                    ScmAssociateSelectedTaskToCurrentWs ();
                    drawView = true;
                    break;

                case Command.ASSOCWS_CMD: //Associate selected task to new workspace
                    // Opens the workspace explorer through a named IDE command and pumps pending
                    // window messages so it can come up before the open request is sent and the
                    // task is associated.
                    var applicationObject = ((DTE2) ServiceProvider.GlobalProvider.GetService (typeof (DTE)));
                    applicationObject.ExecuteCommand ("View.WorkspaceExplorer3DS", "");
                    WinForm.Application.DoEvents ();

                    // SendScmRequestEvent logs its own errors, so a failed request still lets the
                    // association and the refresh command run.
                    SendScmRequestEvent (AdlCommands.open);
                    ScmAssociateSelectedTaskToCurrentWs ();
                    drawView = true;
                    applicationObject.ExecuteCommand ("View.Workspacerefresh3DS", "");
                    break;

                case Command.RMWSASSOC_CMD: // Remove Task From Workspace
                    // Only tasks can be detached: the workspace node is dropped from the task's
                    // children before the workspace manager removes the task.
                    var wlmTask = wlmObject as WlmGenericTask;
                    if (null == wlmTask)
                        return;

                    wlmTask.Children.Remove (wlmTask.Workspace);
                    WsManager.Instance.RemoveTask (wlmTask);
                    drawView = true;
                    break;

                case Command.OPENRELWS_CMD:
                    wlmTask = wlmObject as WlmGenericTask;
                    // Accepts either a workspace or a task that has one; anything else, or a task
                    // with no workspace, ends the call.
                    var ws = wlmObject as WlmWorkspace ?? (null == wlmTask ? null : wlmTask.Workspace);
                    if (null == ws)
                        return;

                    applicationObject = ((DTE2) ServiceProvider.GlobalProvider.GetService (typeof (DTE)));
                    applicationObject.ExecuteCommand ("View.WorkspaceExplorer3DS", "");
                    WinForm.Application.DoEvents ();
                    ScmEventManager.Instance().SendRequestEvent (new ScmEventArgs (ws.Name, null,
                                                                                   AdlCommands.open));

                    // Clearing the object skips the element refresh after the switch, so only the
                    // explorer view is redrawn.
                    wlmObject = null;
                    drawView = true;
                    break;

                case Command.DOWNLOADDOC_CMD:
                    var doc = wlmObject as WlmGenericDocument;
                    if (null == doc)
                        return;

                    // Documents are addressed by their first father's Id plus their title
                    // attribute; a document with no fathers throws, and the public Execute logs
                    // the exception.
                    string fileName = doc.GetAttributeValue ("title");
                    WlmObject father = doc.Fathers[0];
                    string newFile = WlmCommands.wlm_co_doc (father.Id, fileName);
                    // The returned path is stored on the document, which lets a later upload offer
                    // to send that same file back.
                    doc.FilePath = newFile;
                    // The file is opened only when the document had a title.
                    if (null != fileName)
                        Process.Start (newFile);

                    break;

                case Command.DOCLOCK_CMD:
                    doc = wlmObject as WlmGenericDocument;
                    if (null == doc)
                        return;

                    fileName = doc.GetAttributeValue ("title");
                    father = doc.Fathers[0];
                    WlmCommands.wlm_lock_doc (father.Id, fileName);

                    // A lock change affects the drawn nodes, so the nodes are redrawn rather than
                    // the whole view.
                    drawNodes = true;
                    break;

                case Command.DOCUNLOCK_CMD:
                    doc = wlmObject as WlmGenericDocument;
                    if (null == doc)
                        return;

                    fileName = doc.GetAttributeValue ("title");
                    father = doc.Fathers[0];
                    WlmCommands.wlm_unlock_doc (father.Id, fileName);

                    drawNodes = true;
                    break;

                case Command.UPLOADDOC_CMD:
                    // UploadDocCmd redraws the view itself and returns false, so no extra node
                    // redraw follows.
                    drawNodes = UploadDocCmd (wlmObject);
                    break;

                case Command.VIEWPROMOTION_CMD:
                    // The status bar shows a retrieving message while the request runs and is
                    // emptied once the request returns.
                    SolveTorInfo.StatusBar = WLMView_Resources.Retrieving_information_from_SCM;
                    var fileChange = wlmObject as WlmFileChange;
                    ScmEndUserCommands.ViewOriginalPromotion (fileChange);
                    SolveTorInfo.StatusBar = "";
                    break;

                case Command.VIEWCURRENTDIFF_CMD:
                    SolveTorInfo.StatusBar = WLMView_Resources.Retrieving_information_from_SCM;
                    fileChange = wlmObject as WlmFileChange;
                    ScmEndUserCommands.ViewCurrentDifferences (fileChange);
                    SolveTorInfo.StatusBar = "";
                    break;

                case Command.CHECKDELIVAVAILABILITY_CMD:
                    // Asks for a workspace name. Only an OK result runs the availability check,
                    // and it uses the text exactly as typed.
                    var dialog = new OneFieldDialog (WLMView_Resources.Check_if_the_modification_is_available_in_the_workspace,
                                                     WLMView_Resources.workspace, "");
                    dialog.ShowDialog ();
                    if (dialog.DialogResult == WinForm.DialogResult.OK)
                    {
                        SolveTorInfo.StatusBar = WLMView_Resources.Retrieving_information_from_SCM;
                        string availableIn = dialog.EditedField;
                        ScmEndUserCommands.CheckIfAvailable (wlmObject, availableIn);
                        SolveTorInfo.StatusBar = "";
                    }
                    break;

                case Command.DSXNATIVE_CMD:
                    // For this command the menu item's Option carries the action URL as a string;
                    // any other type fails the cast and is caught by the public Execute.
                    string actionUrl = (string) command.Option;
                    WlmAction action = WlmObjectActions.GetAction (actionUrl);
                    var winDialog = new NativeCommandDialog (action);
                    winDialog.ShowDialog ();
                    break;

                case Command.OPENINWB:
                    // Navigate ignores objects whose Id is not four runs of digits.
                    Navigate (wlmObject);
                    break;
            }

            // Runs for every case that did not return early or clear the object, including
            // commands that only open dialogs.
            if (wlmObject != null)
                RefreshElementStatus (wlmObject);

            if (drawNodes)
                WlmViewManager.Instance.DrawNodes ();

            if (drawView)
                WlmExplorerContentControl.Instance.DrawView ();
        }

        /// <summary>
        /// Menu click handler. The sender must be a drop-down menu item whose Tag holds a Command,
        /// and other senders are ignored. Any exception, whether from the Tag or from the command
        /// itself, is logged instead of reaching the caller.
        /// </summary>
        public static void Execute (object sender, EventArgs e)
        {
            try
            {
                var menuItem = sender as WinForm.ToolStripDropDownItem;
                if (sender == null || menuItem == null) return;

                var command = (Command) menuItem.Tag;
                WlmObject wlmObject = SelectedObject;

                Execute (command, wlmObject);
            }
            catch (Exception ex)
            {
                Log.MessageNReportLog (ex);
            }
        }

        #region SCM Commands

        /// <summary>
        /// Sends a request event with no workspace name and "add" as its second argument.
        /// Exceptions are logged here rather than passed up, so the caller carries on.
        /// </summary>
        private static void SendScmRequestEvent (AdlCommands cmd)
        {
            try
            {
                ScmEventManager.Instance().SendRequestEvent (new ScmEventArgs (null, "add", cmd));
            }
            catch (Exception ex)
            {
                Log.MessageNReportLog (ex);
            }
        }

        #endregion

        /// <summary>
        /// Sends a file as the document's new content and rebuilds the document's father in the
        /// object model. The file is the stored FilePath when the user confirms it, otherwise one
        /// picked in a file dialog. A document whose locked attribute is exactly "FALSE" is locked
        /// for the upload and unlocked afterwards, on cancel as well; any other value leaves
        /// locking alone. Every path returns false.
        /// </summary>
        private static bool UploadDocCmd (WlmObject wlmObject)
        {
            var doc = wlmObject as WlmGenericDocument;
            if (null == doc)
                return false;

            string fileName = doc.GetAttributeValue ("title");
            WlmObject father = doc.Fathers[0];
            string fullFileName = doc.FilePath;
            // With no stored path the file dialog is shown without asking; with a path, answering
            // No to the prompt also leads to the dialog.
            bool askForFile = string.IsNullOrEmpty (fullFileName);
            if (!askForFile)
            {
                System.Windows.Forms.DialogResult uploadResult = WinForm.MessageBox.Show
                    (string.Format (WLMView_Resources.Do_you_want_to_upload_the_content_of_0_, doc.FilePath),
                     Resources.WLMObjectController_UploadDocCmd_Warning, WinForm.MessageBoxButtons.YesNo);
                askForFile = uploadResult == WinForm.DialogResult.No;
            }

            bool isUnlocked = "FALSE" == doc.GetAttributeValue ("locked");
            if (isUnlocked)
                WlmCommands.wlm_lock_doc (father.Id, fileName);

            if (askForFile)
            {
                var ofd = new WinForm.OpenFileDialog ();
                ofd.Title = Resources.WLMObjectController_UploadDocCmd_Please_indicate_the_file_to_upload;
                if (ofd.ShowDialog () == WinForm.DialogResult.Cancel)
                {
                    // Undoes the lock taken above, so a cancelled upload leaves the lock as it
                    // found it.
                    if (isUnlocked)
                        WlmCommands.wlm_unlock_doc (father.Id, fileName);
                    return false;
                }

                fullFileName = ofd.FileName;
            }


            bool checkedIn = WlmCommands.wlm_ci_doc (father.Id, fileName, fullFileName);
            // Whatever wlm_ci_doc returned, the father's details are reloaded with true and the
            // old document object is dropped from the manager and from the father's children. The
            // father is then stored again and the model checked.
            father.GetDetails (true);
            WlmObjectManager.Instance.DeleteObject (doc);
            father.Children.Remove (doc);
            WlmObjectManager.Instance.AddOrUpdateObject (father);
            WlmObjectManager.Instance.CheckModel ();
            if (checkedIn && null != fullFileName)
            {
                // After a check-in, unlock uses the name of the uploaded file, not the old title; a
                // failed check-in leaves the document under its old title. Example:
                // "C:\\a\\spec.docx" gives index 4 and name "spec.docx"; a path with no backslash
                // gives index -1 and the whole string.
                int index = fullFileName.LastIndexOf ("\\", StringComparison.Ordinal);
                fileName = fullFileName.Substring (index + 1, fullFileName.Length - index - 1);
            }
            if (isUnlocked)
                WlmCommands.wlm_unlock_doc (father.Id, fileName);

            // Selects the first document now under the father, if there is one, before redrawing
            // the explorer view.
            foreach (WlmObject childDoc in father.Children)
                if (childDoc is WlmGenericDocument)
                {
                    WlmExplorerContentControl.Instance.CurrentView.SelectedObject = childDoc;
                    break;
                }
            WlmExplorerContentControl.Instance.DrawView ();

            return false;
        }

        /// <summary>
        /// Associates the task selected in the explorer's current view, not SelectedObject, with
        /// the current workspace. Tasks in the Created or Assigned state are first promoted,
        /// through the WlmBug type when the task is one, and the task's details are then reloaded.
        /// Without a current workspace name nothing is added, though the promotion and reload have
        /// already run.
        /// </summary>
        public static void ScmAssociateSelectedTaskToCurrentWs ()
        {
            WlmObject obj = WlmExplorerContentControl.Instance.CurrentView.SelectedObject;
            if (!(obj is WlmGenericTask))
                return;

            var task = obj as WlmGenericTask;
            if ("Created".Equals (task.State) || "Assigned".Equals (task.State))
            {
                var bug = task as WlmBug;
                if (null != bug)
                    bug.PromoteToAssignedState ();
                else
                    task.PromoteToAssignedState ();
            }

            task.GetDetails ();
            string name = ScmController.CurrentWorkspaceName;
            if (String.IsNullOrEmpty (name))
            {
                return;
            }
            WsManager.Instance.AddNewTaskToCurrentWs (task);
        }

        /// <summary>
        /// Starts the URI built from the current credential's Domain, a fixed navigator page and
        /// the object Id. The Id must be four runs of digits with one character of any kind between
        /// each, such as 1.2.3.4. Other Ids, empty Ids and null objects are ignored.
        /// </summary>
        public static void Navigate (WlmObject obj)
        {
            if (null == obj || String.IsNullOrEmpty (obj.Id))
                return;

            var r = new Regex ("^([0-9]+).([0-9]+).([0-9]+).([0-9]+)$");
            Match match = r.Match (obj.Id);
            if (!match.Success)
                return;

            String domain = WlmConnection.CurrentCredential.Domain;
            const string pageToNavigate = "/enovia/common/emxNavigator.jsp?objectId=";
            String uri = domain + pageToNavigate + obj.Id;
            Process.Start (uri);
        }
    }
}
