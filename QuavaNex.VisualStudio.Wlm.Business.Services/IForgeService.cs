using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QuavaNex.VisualStudio.Common.Application.ProgressViewModel;
using QuavaNex.VisualStudio.Common.Business.Services;
using QuavaNex.VisualStudio.IDE.Business.Shell.Services;
using QuavaNex.VisualStudio.Wlm.Business.Model;
using QuavaNex.VisualStudio.Wlm.Business.Model.Conflict;
using QuavaNex.VisualStudio.Wlm.Business.Model.Validation;
using QuavaNex.VisualStudio.Wlm.Infrastructure.Dto;
using QuavaNex.VisualStudio.Wlm.Infrastructure.Services;

namespace QuavaNex.VisualStudio.Wlm.Business.Services
{
    /// <summary>
    /// The workspace service of the WLM workspaces: the open workspace and the operations on it.
    /// It is also the workspace service that the object browser reads the dictionaries through.
    /// </summary>
    public interface IForgeService : IWorkspaceService
    {
        /// <summary>
        /// The open workspace; null when none is.
        /// </summary>
        new Workspace CurrentWorkspace { get; }

        /// <summary>
        /// The user of the client's session; null when not connected.
        /// </summary>
        string CurrentUserName { get; }

        Task<IEnumerable<Workspace>> ListWorkspacesAsync(string owner);

        Task OpenWorkspaceAsync(Workspace workspace);

        Task CloseWorkspaceAsync();

        /// <summary>
        /// The workspace as the server describes it now; null when it cannot be read.
        /// </summary>
        Task<Workspace> GetWorkspaceAsync(string id);

        Task<TaskResult> RefreshAsync(RefreshMode mode);

        Task<TaskResult> RefreshAsync(RefreshMode mode, IProgress<CommandProgress> progress);

        /// <summary>
        /// Checks the file out; null when the client refuses.
        /// </summary>
        Task<OperationSet> NewEditOperationAsync(string fileName);

        /// <summary>
        /// Runs a validation of the open workspace to its end, telling each state of its run; fails
        /// when the validation aborts.
        /// </summary>
        Task<TaskResult> ValidateAsync(IProgress<CommandProgress<WlmValidationGraph>> progress);

        Task ListValidationHistoryAsync(IProgress<WlmValidation> progress);

        Task<TaskResult<IEnumerable<WlmConflict>>> ListConflictsAsync();

        Task<TaskResult<ConflictData>> DownloadConflictDataAsync(WlmConflict conflict);

        Task<TaskResult> SolveConflictAsync(ConflictSolution solution);
    }
}
