/*
 * Singleton that tracks which tasks belong to which workspace. ReadFromFile loads the saved list
 * of WsInfo entries (workspace name plus task ids) from ApplicationSettings. From it, it rebuilds
 * a name-to-workspace table and a task-id-to-name table, and links each workspace and its tasks as
 * each other's children in WlmObjectManager. The current workspace is chosen by name through the
 * setters or CAT workspace-changed events. Task changes write the list back to settings, rebuild,
 * and raise WorkspaceChanged.
 */
using QuavaNex.VisualStudio.CATWSInterop;
using ElveLia;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using QuavaNex.VisualStudio.CATSCMBase;

namespace QuavaNex.VisualStudio.WLMModel
{
    public class WsManager
    {
        private static WsManager _instance;
        private static readonly object Padlock = new object();
        /// <summary>
        /// Task id to workspace name; when an id appears under several workspaces, the one read
        /// last wins.
        /// </summary>
        private Hashtable _idHash;
        private List<WsInfo> _listOfWsInfo;
        /// <summary>
        /// Workspace name to WlmWorkspace, rebuilt on every ReadFromFile and filled lazily by
        /// GetScmWs.
        /// </summary>
        private Hashtable _wsHash;
        /// <summary>
        /// Becomes true only when ReadFromFile ran with objects loaded; until then every Instance
        /// read reloads.
        /// </summary>
        private static bool _modelLoaded;


        public event EventHandler WorkspaceChanged;

        public WlmWorkspace CurrentWorkspace
        {
            get
            {
                return GetScmWs(_wsName);
            }
        }

        /// <summary>
        /// Null is ignored. A known name moves the index to its entry; an unknown name is appended
        /// to the in-memory list and becomes current without being saved. The index is updated even
        /// when the name is unchanged, but WorkspaceChanged is raised only when the name differs.
        /// </summary>
        public string WorkspaceName
        {
            set
            {
                if (null == value) return;
                if(_listOfWsInfo == null)
                    ReadFromFile();

                bool found = _listOfWsInfo != null && _listOfWsInfo.Exists(wsInfo => value.Equals(wsInfo.WsName));

                if (found)
                {
                    _currentWsIdx = _listOfWsInfo.FindIndex(wsInfo => wsInfo.WsName.Equals(value));
                }
                else
                {
                    var wsInfo = new WsInfo {WsName = value};
                    if (_listOfWsInfo != null)
                    {
                        _listOfWsInfo.Add(wsInfo);
                        _currentWsIdx = _listOfWsInfo.Count - 1;
                    }
                }

                if (_wsName == value) return;
                _wsName = value;
                if (null != WorkspaceChanged)
                    WorkspaceChanged(null, null);
            }
        }

        /// <summary>
        /// The workspace opened, as the server gives it (its id and projection folder): it becomes
        /// the current workspace, which keeps them.
        /// </summary>
        public WlmWorkspace Workspace
        {
            set
            {
                // Must be stored before ReadFromFile, because NewWs reads it to give the matching
                // entry its id and projection folder.
                _workspace = value;
                ReadFromFile();
                WorkspaceName = value.Name;
            }
        }

        private WlmWorkspace _workspace;

        /// <summary>
        /// -1 means no workspace selected; TaskList and AddNewTaskToCurrentWs then do nothing with
        /// the list.
        /// </summary>
        private int _currentWsIdx = -1;

        private String _wsName;

        #region Constructors

        /// <summary>
        /// The startup workspace name from CatToolServices sets _wsName only. It leaves the index
        /// at -1 and raises no event.
        /// </summary>
        private WsManager()
        {
            _listOfWsInfo = new List<WsInfo>();
            _currentWsIdx = -1;
            CatEventManager.Instance().CmdExecuted += OnCatEventRequest;
            if (!string.IsNullOrEmpty(CatToolServices.Instance.WorkspaceName))
                _wsName = CatToolServices.Instance.WorkspaceName;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Creation and the retried load both happen under the lock, so concurrent first reads
        /// build one instance.
        /// </summary>
        public static WsManager Instance
        {
            get
            {
                lock (Padlock)
                {
                    if (_instance == null) _instance = new WsManager();
                    if (!_modelLoaded) _instance.ReadFromFile();
                    return _instance;
                }
            }
        }


        /// <summary>
        /// Returns the current entry's live list, so changes to it reach the list held in settings.
        /// </summary>
        public List<string> TaskList
        {
            get
            {
                if (_currentWsIdx == -1) return new List<string>();
                return _listOfWsInfo[_currentWsIdx].TaskIdList;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Records the id once under the current workspace, saves the list and links task and
        /// workspace both ways. ReadFromFile then rebuilds both tables and the workspace objects
        /// before listeners are told.
        /// </summary>
        public void AddNewTaskToCurrentWs(WlmGenericTask task)
        {
            if (_currentWsIdx == -1) return;
            List<string> taskIdList = _listOfWsInfo[_currentWsIdx].TaskIdList;
            if (!taskIdList.Contains(task.Id))
                taskIdList.Add(task.Id);
            _idHash[task.Id] = CurrentWorkspace.Name;

            ApplicationSettings.ListOfWsInfo = _listOfWsInfo;

            if (!CurrentWorkspace.Children.Contains(task))
                CurrentWorkspace.Children.Add(task);
            if (!task.Children.Contains(CurrentWorkspace))
                task.Children.Add(CurrentWorkspace);
            task.Workspace = CurrentWorkspace;

            ReadFromFile();
            if (null != WorkspaceChanged)
                WorkspaceChanged(null, null);
        }

        private void OnCatEventRequest(object sender, CatEventArgs args)
        {
            switch (args.CmdId)
            {
                case CATCommands.CATMsgInteractiveCADStart:
                    //Do nothing
                    break;
                case CATCommands.CATMsgWorkspaceChanged:
                    {
                        // Selected through WorkspaceName, which also moves the task list index and raises
                        // WorkspaceChanged.
                        if (!string.IsNullOrEmpty(args.WorkspaceName))
                            WorkspaceName = args.WorkspaceName;
                        break;
                    }

                default:
                    //Do nothing
                    break;
            }
        }

        /// <summary>
        /// Tasks not in the id table are ignored; the id is removed from every workspace's list,
        /// not only the current one.
        /// </summary>
        public void RemoveTask(WlmGenericTask task)
        {
            if (null == task) return;
            if (!_idHash.ContainsKey(task.Id)) return;
            foreach (WsInfo wsInfo in _listOfWsInfo)
            {
                var taskIdList = wsInfo.TaskIdList;
                if (taskIdList.Contains(task.Id))
                    taskIdList.Remove(task.Id);
            }
            ApplicationSettings.ListOfWsInfo = _listOfWsInfo;
            _idHash.Remove(task.Id);
            ReadFromFile();
            if (null != WorkspaceChanged)
                WorkspaceChanged(null, null);
        }

        /// <summary>
        /// Creates and caches the workspace on first request, so repeated reads return the same
        /// object until the next ReadFromFile.
        /// </summary>
        private WlmWorkspace GetScmWs(string wsName)
        {
            if (null == wsName) return null;
            if (!_wsHash.ContainsKey(wsName))
            {
                var scmws = NewWs(wsName);
                _wsHash[wsName] = scmws;
            }
            return (WlmWorkspace) _wsHash[wsName];
        }

        /// <summary>
        /// A task with no recorded workspace gives a null name and so a null result.
        /// </summary>
        public WlmWorkspace GetScmRelatedWorkspace(WlmGenericTask task)
        {
            var wsName = (string) _idHash[task.Id];
            return GetScmWs(wsName);
        }

        /// <summary>
        /// The workspace opened keeps its server id and projection folder; any other is known by its
        /// name only.
        /// </summary>
        private WlmWorkspace NewWs(string wsName)
        {
            if (_workspace != null && _workspace.Name == wsName)
                return new WlmWorkspace(wsName) {Id = _workspace.Id, ProjectionDirectory = _workspace.ProjectionDirectory};
            return new WlmWorkspace(wsName) {Id = wsName};
        }

        /// <summary>
        /// The tables are reset before the object check, so while WlmObjectManager is empty both
        /// stay empty and _modelLoaded stays false. For each entry, any existing workspace with the
        /// same key is deleted from the manager. The workspace is then linked to every task the
        /// manager knows and added back; unknown task ids are skipped.
        /// </summary>
        private void ReadFromFile()
        {
            _listOfWsInfo = ApplicationSettings.ListOfWsInfo;
            _wsHash = new Hashtable();
            _idHash = new Hashtable();

            if (WlmObjectManager.Instance.WlmObjectListCount == 0) return; //Load data not completed yet.

            foreach (WsInfo wsInfo in _listOfWsInfo)
            {
                var ws = NewWs(wsInfo.WsName);
                if (WlmObjectManager.Instance.Contains(ws.Key))
                    WlmObjectManager.Instance.DeleteObject(ws);
                foreach (string tid in wsInfo.TaskIdList)
                {
                    var t = WlmObjectManager.Instance.GetObject(tid);
                    if (null == t) continue;
                    if (!ws.Children.Contains(t))
                        ws.Children.Add(t);
                    if (!t.Children.Contains(ws))
                        t.Children.Add(ws);
                    var wgt = t as WlmGenericTask;
                    if (wgt != null) wgt.Workspace = ws;
                }
                WlmObjectManager.Instance.AddOrUpdateObject(ws);
                _wsHash[wsInfo.WsName] = ws;
                foreach (string s in wsInfo.TaskIdList)
                    _idHash[s] = wsInfo.WsName;
            }
            _modelLoaded = true;
        }

        #endregion Methods
    }
}
