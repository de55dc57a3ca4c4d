/*
 * Wraps the outcome of each WLM client command in its own type so callers can tell results apart
 * by type. Each class passes the shared WlmClientResult to the base constructor, and those with
 * output parse it once, in the constructor, through the inherited Read or ReadList, into a
 * read-only property. Commands without output data add nothing to the base.
 */
using System.Collections.Generic;
using QuavaNex.VisualStudio.Wlm.Infrastructure.Dto;

namespace QuavaNex.VisualStudio.Wlm.Infrastructure.Services
{
    /// <summary>
    /// The results of the WLM client commands, one class a command, each with the data of its
    /// output file (null, or empty for a list, when the command failed).
    /// </summary>
    public static class WlmClientResults
    {
        /// <summary>
        /// These sixteen classes only copy the base result, so a caller can read nothing from them
        /// but what WlmClientResult holds, such as IsSuccess and ErrorMessage.
        /// </summary>
        public class WlmAboutResult : WlmClientResult { public WlmAboutResult(WlmClientResult result) : base(result) { } }
        public class WlmConnectResult : WlmClientResult { public WlmConnectResult(WlmClientResult result) : base(result) { } }
        public class WlmDisconnectResult : WlmClientResult { public WlmDisconnectResult(WlmClientResult result) : base(result) { } }
        public class WlmReplicationStartResult : WlmClientResult { public WlmReplicationStartResult(WlmClientResult result) : base(result) { } }
        public class WlmReplicationRefreshResult : WlmClientResult { public WlmReplicationRefreshResult(WlmClientResult result) : base(result) { } }
        public class WlmReplicationDeployResult : WlmClientResult { public WlmReplicationDeployResult(WlmClientResult result) : base(result) { } }
        public class WlmElementAddResult : WlmClientResult { public WlmElementAddResult(WlmClientResult result) : base(result) { } }
        public class WlmElementMoveResult : WlmClientResult { public WlmElementMoveResult(WlmClientResult result) : base(result) { } }
        public class WlmElementRemoveResult : WlmClientResult { public WlmElementRemoveResult(WlmClientResult result) : base(result) { } }
        public class WlmCheckoutResult : WlmClientResult { public WlmCheckoutResult(WlmClientResult result) : base(result) { } }
        /// <summary>
        /// Carries no data: the merge archive goes to the path given to the merge get call, and
        /// ForgeService unpacks it from there.
        /// </summary>
        public class WlmMergeGetResult : WlmClientResult { public WlmMergeGetResult(WlmClientResult result) : base(result) { } }
        /// <summary>
        /// Only success and message: ForgeService turns them into a TaskResult unchanged.
        /// </summary>
        public class WlmMergeSolveResult : WlmClientResult { public WlmMergeSolveResult(WlmClientResult result) : base(result) { } }
        public class WlmSynchronizeResult : WlmClientResult { public WlmSynchronizeResult(WlmClientResult result) : base(result) { } }
        public class WlmFileVersionsResult : WlmClientResult { public WlmFileVersionsResult(WlmClientResult result) : base(result) { } }
        public class WlmBoundTaskAddResult : WlmClientResult { public WlmBoundTaskAddResult(WlmClientResult result) : base(result) { } }
        public class WlmBoundTaskRemoveResult : WlmClientResult { public WlmBoundTaskRemoveResult(WlmClientResult result) : base(result) { } }

        /// <summary>
        /// Pattern of the classes below: the base constructor runs first, so the base's state is
        /// ready when ReadList parses it, and the private setter fixes the property after
        /// construction.
        /// </summary>
        public class WlmWorkspaceListResult : WlmClientResult
        {
            public WlmWorkspaceListResult(WlmClientResult result) : base(result)
            {
                Workspaces = ReadList<WLMClientWorkspace>();
            }

            public IReadOnlyList<WLMClientWorkspace> Workspaces { get; private set; }
        }

        public class WlmWorkspaceDescribeResult : WlmClientResult
        {
            public WlmWorkspaceDescribeResult(WlmClientResult result) : base(result)
            {
                Workspace = Read<WLMClientWorkspaceDetails>();
            }

            public WLMClientWorkspaceDetails Workspace { get; private set; }
        }

        /// <summary>
        /// Same task element type as WlmBoundTaskListResult; only the command differs.
        /// </summary>
        public class WlmTaskListResult : WlmClientResult
        {
            public WlmTaskListResult(WlmClientResult result) : base(result)
            {
                Tasks = ReadList<task>();
            }

            public IReadOnlyList<task> Tasks { get; private set; }
        }

        /// <summary>
        /// A single task, read with Read rather than ReadList.
        /// </summary>
        public class WlmTaskDescribeResult : WlmClientResult
        {
            public WlmTaskDescribeResult(WlmClientResult result) : base(result)
            {
                Task = Read<task>();
            }

            public task Task { get; private set; }
        }

        /// <summary>
        /// The list, describe, add and update results of operation sets all parse the same
        /// OperationSet type, as a list or as one item.
        /// </summary>
        public class WlmOperationSetListResult : WlmClientResult
        {
            public WlmOperationSetListResult(WlmClientResult result) : base(result)
            {
                OperationSets = ReadList<OperationSet>();
            }

            public IReadOnlyList<OperationSet> OperationSets { get; private set; }
        }

        public class WlmOperationSetDescribeResult : WlmClientResult
        {
            public WlmOperationSetDescribeResult(WlmClientResult result) : base(result)
            {
                OperationSet = Read<OperationSet>();
            }

            public OperationSet OperationSet { get; private set; }
        }

        public class WlmOperationSetAddResult : WlmClientResult
        {
            public WlmOperationSetAddResult(WlmClientResult result) : base(result)
            {
                OperationSet = Read<OperationSet>();
            }

            public OperationSet OperationSet { get; private set; }
        }

        public class WlmOperationSetUpdateResult : WlmClientResult
        {
            public WlmOperationSetUpdateResult(WlmClientResult result) : base(result)
            {
                OperationSet = Read<OperationSet>();
            }

            public OperationSet OperationSet { get; private set; }
        }

        public class WlmTransactionListResult : WlmClientResult
        {
            public WlmTransactionListResult(WlmClientResult result) : base(result)
            {
                Transactions = ReadList<WLMClientTransaction>();
            }

            public IReadOnlyList<WLMClientTransaction> Transactions { get; private set; }
        }

        /// <summary>
        /// Four results read a WLMClientValidation: describe, start, get-status and get-details;
        /// ForgeService uses start and get-status and reads id, state and status from them.
        /// </summary>
        public class WlmValidationDescribeResult : WlmClientResult
        {
            public WlmValidationDescribeResult(WlmClientResult result) : base(result)
            {
                Validation = Read<WLMClientValidation>();
            }

            public WLMClientValidation Validation { get; private set; }
        }

        public class WlmValidateStartResult : WlmClientResult
        {
            public WlmValidateStartResult(WlmClientResult result) : base(result)
            {
                Validation = Read<WLMClientValidation>();
            }

            public WLMClientValidation Validation { get; private set; }
        }

        /// <summary>
        /// Read by both ValidateAsync and ListValidationHistoryAsync; its state string decides when
        /// polling stops.
        /// </summary>
        public class WlmValidateGetStatusResult : WlmClientResult
        {
            public WlmValidateGetStatusResult(WlmClientResult result) : base(result)
            {
                Validation = Read<WLMClientValidation>();
            }

            public WLMClientValidation Validation { get; private set; }
        }

        public class WlmValidateGetDetailsResult : WlmClientResult
        {
            public WlmValidateGetDetailsResult(WlmClientResult result) : base(result)
            {
                Validation = Read<WLMClientValidation>();
            }

            public WLMClientValidation Validation { get; private set; }
        }

        /// <summary>
        /// Replication list and status parse the same WLMClientReplicationsWorkspace, as a list and
        /// as one item.
        /// </summary>
        public class WlmReplicationListResult : WlmClientResult
        {
            public WlmReplicationListResult(WlmClientResult result) : base(result)
            {
                Replications = ReadList<WLMClientReplicationsWorkspace>();
            }

            public IReadOnlyList<WLMClientReplicationsWorkspace> Replications { get; private set; }
        }

        public class WlmReplicationGetStatusResult : WlmClientResult
        {
            public WlmReplicationGetStatusResult(WlmClientResult result) : base(result)
            {
                Replication = Read<WLMClientReplicationsWorkspace>();
            }

            public WLMClientReplicationsWorkspace Replication { get; private set; }
        }

        /// <summary>
        /// ForgeService reads type, soId and path of each merge, and counts them to set
        /// HasConflicts.
        /// </summary>
        public class WlmMergeListResult : WlmClientResult
        {
            public WlmMergeListResult(WlmClientResult result) : base(result)
            {
                Merges = ReadList<WLMClientMerge>();
            }

            public IReadOnlyList<WLMClientMerge> Merges { get; private set; }
        }

        /// <summary>
        /// A single WLMClientCheckins object, not a list.
        /// </summary>
        public class WlmCheckinResult : WlmClientResult
        {
            public WlmCheckinResult(WlmClientResult result) : base(result)
            {
                Checkins = Read<WLMClientCheckins>();
            }

            public WLMClientCheckins Checkins { get; private set; }
        }

        /// <summary>
        /// Promote parses a WLMResponse rather than a domain object.
        /// </summary>
        public class WlmPromoteResult : WlmClientResult
        {
            public WlmPromoteResult(WlmClientResult result) : base(result)
            {
                Response = Read<WLMResponse>();
            }

            public WLMResponse Response { get; private set; }
        }

        /// <summary>
        /// Check output parsed as a list of WLMChkObject.
        /// </summary>
        public class WlmCheckResult : WlmClientResult
        {
            public WlmCheckResult(WlmClientResult result) : base(result)
            {
                Items = ReadList<WLMChkObject>();
            }

            public IReadOnlyList<WLMChkObject> Items { get; private set; }
        }

        public class WlmBoundTaskListResult : WlmClientResult
        {
            public WlmBoundTaskListResult(WlmClientResult result) : base(result)
            {
                Tasks = ReadList<task>();
            }

            public IReadOnlyList<task> Tasks { get; private set; }
        }
    }
}
