/*
 * Keeps a local view of the external ALM tool's state by running its wlm_* command lines through
 * DOS-command wrappers and parsing what they return. ChangeWorkspace runs wlm_ch_ws, takes the
 * environment printed by the trailing SET and applies it to the process, records the new
 * workspace, then calls RefreshLsOutDictionary. A refresh clears _ALMDico and runs wlm_ls_out,
 * whose XML marks each listed path as checked in, then wlm_ls_co, whose listing marks paths as
 * checked out. Because the checkout pass runs second, it overrides the first. Checkin commits and
 * reports failure from the command's trace, while the tool window is located lazily through the
 * window properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSDialog;
using QuavaNex.VisualStudio.CATWSViewBase;
using QuavaNex.VisualStudio.Wlm.Infrastructure.Dto;
using QuavaNex.VisualStudio.WLMModel;
using QuavaNex.VisualStudio.WLMProvider.Properties;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Window = EnvDTE.Window;

namespace QuavaNex.VisualStudio.WLMProvider
{
    public class ALMEngineServices
    {
        #region singleton

        /// <summary>
        /// Created once during type initialization; with the constructor private, Instance is the
        /// only way to reach it.
        /// </summary>
        private static readonly ALMEngineServices ALMEngine = new ALMEngineServices();

        private ALMEngineServices()
        {
        }
        #endregion

        #region enum

        public enum ALMCommands
        {
            Alm_Remove,
            Alm_UnRemove,
            alm_mk_elem,
            alm_co,
            alm_unco,
            alm_mk_priv,
            Alm_Remove_priv,
            alm_mv,
            alm_sync,
            alm_mk_data,
            alm_forget_chg,
            alm_ci,
            alm_mk_fw,
			alm_mk_mod,
			alm_restore
        }

        #endregion

        #region properties

        /// <summary>
        /// Maps backslash-separated paths to their status, and is filled only after ChangeWorkspace
        /// or a direct refresh has run.
        /// </summary>
        public readonly Dictionary<string, ALMSourceControlStatus> _ALMDico = new Dictionary<string, ALMSourceControlStatus>();
        public readonly List<string> ALMExtentList = new List<string>();
        /// <summary>
        /// Checkin clears this table; nothing here adds entries to it.
        /// </summary>
        public readonly Hashtable ALMWSInfo = new Hashtable();
        private CatTreeView _almTreeView;
        private Window _almWindow;

        /// <summary>
        /// Holds the SET output captured by the last successful workspace change, later extended
        /// with the variables from EnvVarDlg.
        /// </summary>
        private string WSEnv = "";

        public CatTreeView AlmTreeView
        {
            get
            {
                if (_almTreeView == null)
                    InitAlmWindow();

                return _almTreeView;
            }
            set { _almTreeView = value; }
        }

        /// <summary>
        /// If InitAlmWindow cannot find the window, the field stays null and every later read tries
        /// again.
        /// </summary>
        public Window ALMWindow
        {
            get
            {
                if (_almWindow == null)
                    InitAlmWindow();
                return _almWindow;
            }
        }

        public static ALMEngineServices Instance => ALMEngine;

        #endregion

        #region public methods

        public int ChangeWorkspace(WlmWorkspace wlmWorkspace)
        {
            var logFilePath = CatToolServices.GetTempFile("WlmChWs");
            // The "&& SET" suffix runs only when wlm_ch_ws succeeds, so the trace ends with the
            // full environment, which is then applied. For example, Id 42 gives "wlm_ch_ws 42 -o
            // "<temp>" -xml  && SET ".
            var args = string.Format("wlm_ch_ws {0} -o \"{1}\" -xml  && SET ", wlmWorkspace.Id, logFilePath);

            var execCmd = new CatDosCommand("3DS ALM", args, WLMProvider_Resources.Change_Workspace)
            {
                OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("ALM")
            };

            // On a nonzero exit code it returns 1 before any environment or workspace state is
            // changed.
            if (CatToolServices.Instance.ExecuteDosCommand(execCmd) != 0)
                return 1;
            WSEnv = execCmd.Trace.ToString();
            // The environment is applied twice: first the raw SET output, then again after
            // CompleteVarList has added to it.
            CatToolServices.Instance.OverWriteEnvironment(WSEnv);
            CatToolServices.Instance.CurrentWorkspacePath = wlmWorkspace.ProjectionDirectory;
            CatToolServices.Instance.WorkspaceName = wlmWorkspace.Name;
            WsManager.Instance.Workspace = wlmWorkspace;

            // By this point the environment, name and WsManager workspace are already updated, so
            // returning 1 here does not roll them back.
            if (string.IsNullOrEmpty(CatToolServices.Instance.CurrentWorkspacePath))
                return 1;
            else
            {
                WSEnv += EnvVarDlg.CompleteVarList();
                CatToolServices.Instance.OverWriteEnvironment(WSEnv);
                RefreshLsOutDictionary();
                File.Delete(logFilePath);
                return 0;
            }
        }

        /// <summary>
        /// Returns 1 when there is no current workspace, when a trace line contains
        /// "&lt;Error&gt;", or when an exception is thrown, and returns 0 otherwise. The exit code
        /// of the commit is not checked.
        /// </summary>
        public int Checkin()

        {
            try
            {
                if (WsManager.Instance.CurrentWorkspace == null)
                    return 1;

                var args = string.Format("wlm_checkin -xml");

                var execCmd = new CatDosCommand("ALM", args, WLMProvider_Resources.Commit)
                {
                    OutputPane = CatwsViewTools.Instance().GetBuildOutputPane("ALM")
                };

                CatToolServices.Instance.ExecuteDosCommand(execCmd);
                var outStr = execCmd.Trace.ToString();

                // The table is cleared whatever the commit outcome is, even when the trace is
                // empty.
                ALMWSInfo.Clear();
                if (string.IsNullOrEmpty(outStr))
                    return 0;

                using (var reader = new StringReader(outStr))
                {
                    // Peek returns -1 at the end of the text, which ends the scan.
                    while (reader.Peek() > 1)
                    {
                        string line = reader.ReadLine();
                        if (line != null && line.Contains("<Error>"))
                        {
                            return 1;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The exception is reported through the mail helper and turned into a failure
                // code.
                CatLogManager.SendMail(e, null);
                return 1;
            }

            return 0;
        }

        #endregion

        #region private methods

        private void InitAlmWindow()
        {
            try
            {
                var uiShell =
                    (IVsUIShell) CatToolServices.Instance.ServiceProvider.GetService(typeof(SVsUIShell));

                var almGuid = Guid.Parse("{14C49BB9-4E2F-48FB-BF74-7D968F8A164C}");
                IVsWindowFrame pFrame;
                
                // The tool window is created when it does not exist yet.
                var found = uiShell.FindToolWindow((uint) __VSFINDTOOLWIN.FTW_fForceCreate,
                    ref almGuid, out pFrame);
                if (found != VSConstants.S_OK)
                    return;



                var dte2 = CatToolServices.Instance.ServiceProvider.GetService(typeof(DTE)) as DTE2;

                if (dte2 == null || dte2.Windows == null)
                    return;

                // The same GUID passed to FindToolWindow is used to fetch the EnvDTE wrapper of
                // that frame.
                _almWindow = dte2.Windows.Item("{14C49BB9-4E2F-48FB-BF74-7D968F8A164C}");

                if (_almWindow == null)
                    return;

                _almWindow.Caption = WLMProvider_Resources._FENDELOR_ALM_Helper;
            }
            catch
            {
                // ignored
            }
        }

        public void RefreshLsOutDictionary()
        {
            if (_ALMDico == null)
                return;

            _ALMDico.Clear();
            // The argument is passed as an empty string; the whole listing is reloaded either way.
            UpdateElementStatus("");
        }

        public void UpdateElementStatus(string modifiedelem)
        {
            var tempFile = CatToolServices.GetTempFile("WlmLsOut");
            try
            {
                var args = string.Format("wlm_ls_out -o \"{0}\" -xml", tempFile);

                var execCmd = new WlmDosCommand("ALM", args, WLMProvider_Resources.Get_elements_status,
                    tempFile) {RegisterTrace = CatToolServices.DebugMode > 0};

                CatToolServices.Instance.ExecuteDosCommand(execCmd);
                // Any error text stops the refresh before parsing, so a preceding Clear leaves
                // _ALMDico empty.
                if (execCmd.Errtrace.Length > 0)
                    return;

                // Order matters: wlm_ls_out first marks paths checked in, and ParseLsCoFile then
                // overwrites the checked-out ones.
                ParseLsOutFile(tempFile, execCmd);
                ParseLsCoFile();
                CatToolServices.Instance.ModifyLog(execCmd);
            }
            catch (Exception e)
            {
                CatLogManager.SendMail(e, null);
            }
            finally
            {
                // ParseLsOutFile has usually deleted this file already, and File.Delete does not
                // throw for a missing file.
                File.Delete(tempFile);
            }
        }

        private void ParseLsCoFile()
        {
            var tempFile = CatToolServices.GetTempFile("WlmLsCo");

            var args = "wlm_ls_co";

            var execCmd = new WlmDosCommand("ALM", args, WLMProvider_Resources.List_check_outed_files, tempFile)

            {RegisterTrace = CatToolServices.DebugMode > 0};

            CatToolServices.Instance.ExecuteDosCommand(execCmd);
            // The listing is read from the trace; the temp file is not kept.
            File.Delete(tempFile);

            if (execCmd.Errtrace.Length != 0)
                return;

            if (_ALMDico == null)
                return;

            var extractData = execCmd.Trace.ToString();

            // Braces become line breaks, so "{a/b}{c/d}" splits into "a/b" and "c/d", stored as
            // "a\b" and "c\d". Unlike the wlm_ls_out paths, these are not trimmed.
            extractData = extractData.Replace("{", Environment.NewLine);
            extractData = extractData.Replace("}", Environment.NewLine);

            var splittedExtractData = extractData.Split(new[] {Environment.NewLine},
                StringSplitOptions.RemoveEmptyEntries);
            foreach (var entry in splittedExtractData)
            {
                var connectedElement = entry.Replace("/", "\\");

                // The indexer overwrites any existing entry, so a checked-in path becomes checked
                // out without a duplicate-key error.
                _ALMDico[connectedElement] = ALMSourceControlStatus.scsCheckedOut;
            }
        }

        private void ParseLsOutFile(string tempfile, CatDosCommand execCmd)
        {
            if (_ALMDico == null)
                return;

            var output = new WlmClientOutput();
            output.BuildFromFile(tempfile);
            File.Delete(tempfile);

            if (string.IsNullOrWhiteSpace(output.InnerXml))
                return;

            var serializer = new XmlSerializer(typeof(WLMLsOut));

            
            // A result that does not deserialize to WLMLsOut is skipped and the dictionary is left
            // unchanged.
            if (serializer.Deserialize(new StringReader(output.InnerXml)) is WLMLsOut lsOut)
            {
                foreach (var softwareObject in lsOut.SoftwareObject)
                {
                    // For example, "/ws/src/a.cs " becomes "\ws\src\a.cs" after the replace and
                    // the trim.
                    var fullPath = softwareObject.FileSystemEntity.path.Replace("/", "\\");

                    fullPath = fullPath.Trim();

                    _ALMDico[fullPath] = ALMSourceControlStatus.scsCheckedIn;
                    var wlmSoftwareObject = new WlmSoftwareObject(fullPath) {Id = softwareObject.id};

                    // Each listed object is also registered with WlmObjectManager under its path
                    // and id.
                    WlmObjectManager.Instance.AddOrUpdateObject(wlmSoftwareObject);
                }
            }
        }

        public void AddFilesToStorage(IEnumerable<string> files)
        {
            if (_ALMDico == null)
                return;

            foreach (var file in files)
                _ALMDico.Add(file, ALMSourceControlStatus.scsCheckedIn);
        }
        #endregion
    }
}
