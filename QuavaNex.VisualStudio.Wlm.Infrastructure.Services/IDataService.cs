/*
 * Synchronous contract of the calls ForgeService makes to the WLM client. Most return a
 * WlmClientResults class holding the client's success flag and message plus the parsed output,
 * while ListWorkspaces, DescribeWorkspace and ListBoundTask return the data alone and Checkout
 * returns nothing. ForgeService runs every call inside Task.Run.
 */
using System.Collections.Generic;
using System.Net;
using QuavaNex.VisualStudio.Wlm.Infrastructure.Dto;

namespace QuavaNex.VisualStudio.Wlm.Infrastructure.Services
{
    /// <summary>
    /// The data service of the WLM workspaces, through the WLM command-line client.
    /// </summary>
    public interface IDataService
    {
        NetworkCredential CurrentCredential { get; }

        IReadOnlyList<WLMClientWorkspace> ListWorkspaces(string owner);

        WLMClientWorkspaceDetails DescribeWorkspace(string id);

        WlmClientResults.WlmReplicationRefreshResult RefreshReplication(string workspaceId, RefreshMode mode);

        /// <summary>
        /// With no result value, a failed checkout shows only if the call throws, which is how
        /// ForgeService treats it.
        /// </summary>
        void Checkout(string filePath, bool forceOperation);

        WlmClientResults.WlmValidateStartResult StartValidation(string workspaceId);

        WlmClientResults.WlmValidateGetStatusResult GetValidationStatus(string workspaceId);

        WlmClientResults.WlmMergeListResult ListMerges(string workspaceId);

        /// <summary>
        /// The three merge get calls write an archive to archivePath, which ForgeService extracts
        /// once the result reports success.
        /// </summary>
        WlmClientResults.WlmMergeGetResult GetContentMerge(string workspaceId, string softwareObjectId, string archivePath);

        WlmClientResults.WlmMergeGetResult GetMoveMerge(string workspaceId, string softwareObjectId, string archivePath);

        WlmClientResults.WlmMergeGetResult GetAddRemoveMerge(string workspaceId, string softwareObjectId, string archivePath);

        WlmClientResults.WlmMergeSolveResult SolveContentMergeWithTask(string workspaceId, string softwareObjectId, string resultPath, string taskId);

        WlmClientResults.WlmMergeSolveResult SolveMoveMergeWithTask(string workspaceId, string softwareObjectId, string pathToKeep, string taskId);

        WlmClientResults.WlmMergeSolveResult SolveAddRemoveMergeWithTask(string workspaceId, string softwareObjectId, bool keepFile, string taskId);

        IReadOnlyList<task> ListBoundTask(string workspaceId);
    }
}
