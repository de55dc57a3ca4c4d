/*
 * Turns the synchronous IDataService calls into task-based workspace operations: every server call
 * runs inside Task.Run, and outcomes come back as TaskResult values carrying the client's success
 * flag and error message rather than as exceptions. Opening and closing only set the shared
 * _currentWorkspace field; every other operation reads it through OpenedWorkspace before starting
 * its task, so the workspace it works on is fixed at call time. Conflicts follow a fixed path:
 * ListConflictsAsync builds typed conflicts, DownloadConflictDataAsync fetches and unpacks both
 * sides of one, and SolveConflictAsync sends the chosen solution back, each dispatching on the
 * same three conflict types. ValidateAsync starts a server validation and polls its status,
 * reporting a graph each round.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using QuavaNex.VisualStudio.Common.Application.ProgressViewModel;
using QuavaNex.VisualStudio.Common.Business.Services;
using QuavaNex.VisualStudio.Common.Foundation.Services;
using QuavaNex.VisualStudio.IDE.Business.Shell.Services;
using QuavaNex.VisualStudio.Wlm.Business.Model;
using QuavaNex.VisualStudio.Wlm.Business.Model.Conflict;
using QuavaNex.VisualStudio.Wlm.Business.Model.Validation;
using QuavaNex.VisualStudio.Wlm.Infrastructure.Dto;
using QuavaNex.VisualStudio.Wlm.Infrastructure.Services;

namespace QuavaNex.VisualStudio.Wlm.Business.Services
{
    /// <summary>
    /// The workspace service on the client operations of the data service. The operations run on
    /// the thread pool; those of the open workspace fail while none is open. WLM workspaces are
    /// the maker's own development workspaces: they are internal, and need no index.
    /// </summary>
    public class ForgeService : IForgeService
    {
        /// <summary>
        /// Milliseconds ValidateAsync sleeps between two status requests, so it makes at most two
        /// requests a second.
        /// </summary>
        private const int PollingDelay = 500;
        private readonly IDataService _dataService;
        private readonly IFileService _fileService;
        /// <summary>
        /// Written only by OpenWorkspaceAsync and CloseWorkspaceAsync, without locking; tasks
        /// already started keep the workspace they captured.
        /// </summary>
        private Workspace _currentWorkspace;

        public ForgeService(IDataService dataService, IFileService fileService)
        {
            if (dataService == null) throw new ArgumentNullException("dataService");
            if (fileService == null) throw new ArgumentNullException("fileService");
            _dataService = dataService;
            _fileService = fileService;
        }

        public Workspace CurrentWorkspace
        {
            get { return _currentWorkspace; }
        }

        /// <summary>
        /// Explicit implementation for IWorkspaceService returning the same field, so both views
        /// always agree.
        /// </summary>
        IWorkspace IWorkspaceService.CurrentWorkspace
        {
            get { return _currentWorkspace; }
        }

        public string CurrentUserName
        {
            get
            {
                NetworkCredential credential = _dataService.CurrentCredential;
                // Null when the data service holds no credential, otherwise that credential's user
                // name.
                return credential == null ? null : credential.UserName;
            }
        }

        /// <summary>
        /// Each workspace operation reads this on the caller's thread, before Task.Run, so calling
        /// one with no workspace open throws InvalidOperationException from the call itself instead
        /// of giving a faulted task.
        /// </summary>
        private Workspace OpenedWorkspace
        {
            get
            {
                if (_currentWorkspace == null)
                    throw new InvalidOperationException("No workspace is open.");
                return _currentWorkspace;
            }
        }

        public Task<IEnumerable<Workspace>> ListWorkspacesAsync(string owner)
        {
            // ListWorkspaces runs once inside the task, but Select is deferred, so new Workspace
            // objects are built each time the result is enumerated and differ between
            // enumerations.
            return Task.Run(() => _dataService.ListWorkspaces(owner)
                .Select(w => new Workspace { Id = w.id, Name = w.name, Path = w.path, IsInternal = true }));
        }

        public Task OpenWorkspaceAsync(Workspace workspace)
        {
            if (workspace == null) throw new ArgumentNullException("workspace");
            // Only records the workspace: nothing is checked against the server, and a second call
            // replaces the first without closing it.
            _currentWorkspace = workspace;
            return Task.FromResult(0);
        }

        public Task CloseWorkspaceAsync()
        {
            // Afterwards every operation that goes through OpenedWorkspace throws until another
            // workspace is opened.
            _currentWorkspace = null;
            return Task.FromResult(0);
        }

        public Task<Workspace> GetWorkspaceAsync(string id)
        {
            return Task.Run(() =>
            {
                try
                {
                    // Any exception from either call, and a failed merge listing, give a null
                    // workspace instead of a faulted task; HasConflicts is true as soon as one
                    // merge is listed.
                    var details = _dataService.DescribeWorkspace(id);
                    var merges = _dataService.ListMerges(id);
                    if (!merges.IsSuccess)
                        return null;
                    return new Workspace
                    {
                        Id = details.id, Name = details.name, Path = details.path, IsInternal = true,
                        HasConflicts = merges.Merges.Count > 0
                    };
                }
                catch (Exception)
                {
                    return null;
                }
            });
        }

        public Task<TaskResult> RefreshAsync(RefreshMode mode)
        {
            // A Progress with no handler attached, so the one report the refresh makes goes
            // nowhere.
            return RefreshAsync(mode, new Progress<CommandProgress>());
        }

        /// <summary>
        /// Refreshes the replication of the open workspace (its image on this machine) in the mode.
        /// </summary>
        public Task<TaskResult> RefreshAsync(RefreshMode mode, IProgress<CommandProgress> progress)
        {
            var workspace = OpenedWorkspace;
            return Task.Run(() =>
            {
                // Reported once, before the refresh; the outcome is only in the returned
                // TaskResult.
                progress.Report(new CommandProgress(new CommandInfo("Refresh " + workspace.Name)));
                var result = _dataService.RefreshReplication(workspace.Id, mode);
                return new TaskResult(result.IsSuccess, result.ErrorMessage);
            });
        }

        public Task<OperationSet> NewEditOperationAsync(string fileName)
        {
            var workspace = OpenedWorkspace;
            return Task.Run(() =>
            {
                try
                {
                    // Checkout gets the file name as given, with forceOperation false; since it
                    // returns nothing, only an exception counts as failure, and that becomes a
                    // null result.
                    _dataService.Checkout(fileName, false);
                }
                catch (Exception)
                {
                    return null;
                }
                return new OperationSet { workspace = workspace.Id, comment = "Edit " + fileName };
            });
        }

        public Task<TaskResult> ValidateAsync(IProgress<CommandProgress<WlmValidationGraph>> progress)
        {
            var workspace = OpenedWorkspace;
            return Task.Run(() =>
            {
                // One identifier for the whole run, local time down to milliseconds, set on every
                // graph reported so listeners can tell one run's reports from another's.
                var startId = DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss-fff");
                var start = _dataService.StartValidation(workspace.Id);
                // When the start request fails the loop never runs and the start's error message
                // is returned.
                bool running = start.IsSuccess;
                var validation = start.Validation;
                var error = start.ErrorMessage;
                while (running)
                {
                    var graph = ToGraph(validation);
                    graph.Id = startId;
                    progress.Report(new CommandProgress<WlmValidationGraph>(new CommandInfo("Validation " + validation.id), graph));
                    // Ended gives a successful TaskResult whatever Status holds, so a validation
                    // ending in Error still succeeds here; its outcome is the last reported
                    // graph's Status.
                    if (graph.State == ValidationItemState.Ended)
                        return new TaskResult(true);
                    Thread.Sleep(PollingDelay);
                    // A failed status request ends the loop with that request's error; there is no
                    // timeout or cancellation, so polling goes on while requests succeed and the
                    // state is not Ended.
                    var status = _dataService.GetValidationStatus(workspace.Id);
                    running = status.IsSuccess;
                    validation = status.Validation;
                    error = status.ErrorMessage;
                }
                return new TaskResult(false, error);
            });
        }

        /// <summary>
        /// Enum.TryParse is case-sensitive here and leaves the default on failure, so an unknown,
        /// null or differently cased string gives None: "Running" maps to Running, "running" to
        /// None, and a numeric string such as "3" to Ended.
        /// </summary>
        private static WlmValidationGraph ToGraph(WLMClientValidation validation)
        {
            ValidationItemState state;
            ValidationItemStatus status;
            Enum.TryParse(validation.state, out state);
            Enum.TryParse(validation.status, out status);
            return new WlmValidationGraph { State = state, Status = status };
        }

        /// <summary>
        /// Tells the validations of the open workspace that the server keeps: its last one.
        /// </summary>
        public Task ListValidationHistoryAsync(IProgress<WlmValidation> progress)
        {
            var workspace = OpenedWorkspace;
            return Task.Run(() =>
            {
                // Only the server's current validation is read, so at most one item is reported,
                // and none when the request fails.
                var last = _dataService.GetValidationStatus(workspace.Id);
                if (last.IsSuccess)
                    progress.Report(new WlmValidation(last.Validation.id) { Graph = ToGraph(last.Validation) });
            });
        }

        public Task<TaskResult<IEnumerable<WlmConflict>>> ListConflictsAsync()
        {
            var workspace = OpenedWorkspace;
            return Task.Run(() =>
            {
                var result = _dataService.ListMerges(workspace.Id);
                var conflicts = new List<WlmConflict>();
                foreach (var merge in result.Merges)
                {
                    WlmConflict conflict;
                    // The merge type string picks the conflict class: "content", "move", and
                    // anything else, null included, becomes add/remove.
                    if (merge.type == "content")
                        conflict = new WlmContentConflict();
                    else if (merge.type == "move")
                        conflict = new WlmMoveConflict();
                    else
                        conflict = new WlmAddRemoveConflict();
                    // Only the id and the local path are filled; Path.Combine joins the workspace
                    // path and the merge path, e.g. "C:\ws" and "src\a.c" give "C:\ws\src\a.c",
                    // while a rooted merge path replaces the workspace path.
                    conflict.SoftwareObject = new SoftwareObject { Id = merge.soId, FilePath = Path.Combine(workspace.Path, merge.path) };
                    conflicts.Add(conflict);
                }
                return new TaskResult<IEnumerable<WlmConflict>>(result.IsSuccess, conflicts, result.ErrorMessage);
            });
        }

        /// <summary>
        /// Downloads the archive of the two sides of the conflict ("mine/" and "theirs/" folders)
        /// and extracts it beside itself.
        /// </summary>
        public Task<TaskResult<ConflictData>> DownloadConflictDataAsync(WlmConflict conflict)
        {
            var workspace = OpenedWorkspace;
            return Task.Run(() =>
            {
                // A fresh archive path from the file service; the data service writes the archive
                // there.
                var archive = _fileService.GetRandomFileName("zip");
                var id = conflict.SoftwareObject.Id;
                WlmClientResult result;
                // Same type tests, in the same order, as SolveConflictAsync and
                // SolveConflictService, so a conflict is fetched, shown and solved as one kind.
                if (conflict is WlmContentConflict)
                    result = _dataService.GetContentMerge(workspace.Id, id, archive);
                else if (conflict is WlmMoveConflict)
                    result = _dataService.GetMoveMerge(workspace.Id, id, archive);
                else
                    result = _dataService.GetAddRemoveMerge(workspace.Id, id, archive);
                if (!result.IsSuccess)
                    return new TaskResult<ConflictData>(false, null, result.ErrorMessage);
                // The extraction folder is the archive path without its extension, e.g.
                // ".../tmp1.zip" gives ".../tmp1"; the archive stays on disk.
                var folder = Path.ChangeExtension(archive, null);
                _fileService.ExtractToDirectory(archive, folder);
                // Both sides are expected under the software object's file name, e.g. FilePath
                // "C:\ws\src\a.c" gives ".../tmp1/mine/a.c" and ".../tmp1/theirs/a.c"; their
                // existence is not checked here.
                var name = Path.GetFileName(conflict.SoftwareObject.FilePath);
                var data = new ConflictData { MinePath = Path.Combine(folder, "mine", name), TheirsPath = Path.Combine(folder, "theirs", name) };
                return new TaskResult<ConflictData>(true, data);
            });
        }

        /// <summary>
        /// Sends the solution to the server, recorded against the first task bound to the open
        /// workspace; fails when none is bound or the server refuses the solution.
        /// </summary>
        public Task<TaskResult> SolveConflictAsync(ConflictSolution solution)
        {
            var workspace = OpenedWorkspace;
            return Task.Run(() =>
            {
                // Only the first bound task is used; an exception from ListBoundTask faults the
                // task instead of producing a TaskResult.
                var task = _dataService.ListBoundTask(workspace.Id).FirstOrDefault();
                if (task == null)
                    return new TaskResult(false, "No task is bound to the workspace " + workspace.Name + ".");
                var conflict = solution.Conflict;
                var id = conflict.SoftwareObject.Id;
                WlmClientResult result;
                // Each kind sends its own part of the solution: ResultPath for content, PathToKeep
                // for move and KeepFile for add/remove; the other fields are ignored.
                if (conflict is WlmContentConflict)
                    result = _dataService.SolveContentMergeWithTask(workspace.Id, id, solution.ResultPath, task.id);
                else if (conflict is WlmMoveConflict)
                    result = _dataService.SolveMoveMergeWithTask(workspace.Id, id, solution.PathToKeep, task.id);
                else
                    result = _dataService.SolveAddRemoveMergeWithTask(workspace.Id, id, solution.KeepFile, task.id);
                return new TaskResult(result.IsSuccess, result.ErrorMessage);
            });
        }

        public IEnumerable<FileInfo> EnumerateDictionaries()
        {
            // Runs synchronously and throws when no workspace is open; "*dico" finds every file
            // whose name ends in dico at any depth below the workspace path.
            return new DirectoryInfo(OpenedWorkspace.Path).GetFiles("*dico", SearchOption.AllDirectories);
        }

        public FileInfo GetIndex()
        {
            return null;
        }
    }
}
