/*
 * Implements IDataService as a thin adapter over the static WlmCommands calls, so the state these
 * operations depend on lives in that shared static layer rather than in this instance. Each
 * operation comes as a pair: an overload without progress builds a new Progress<string> and
 * forwards to the overload taking IProgress<string>, which checks most arguments for null and then
 * mostly makes a single WlmCommands call. Some methods test IsSuccess and throw a general
 * Exception on failure, handing back only the payload, while others return the whole result object
 * for the caller to inspect. Workspace and task descriptions are cached in the process-wide
 * MemoryCache for an hour, and ListFileVersions unpacks a zip through the injected IFileService
 * and reads an XML description from it. Initialize must succeed once for IsInitialized to become
 * true, and nothing in this class sets it back to false.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Net;
using System.Runtime.Caching;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.WLMModel;
using System.IO;
using System.Xml.Serialization;
using QuavaNex.VisualStudio.Common.Foundation.Services;
using QuavaNex.VisualStudio.Wlm.Infrastructure.Dto;
using QuavaNex.VisualStudio.Wlm.Infrastructure.Services;
using Tuple = System.Tuple;

namespace QuavaNex.VisualStudio.WLMProvider.Services
{
	/// <summary>
	/// Holds no connection or session state of its own beyond the initialized flag; credentials,
	/// connection and command results all come from WlmCommands, so two instances of this class act
	/// on the same underlying client.
	/// </summary>
	public class WlmClientLegacyService : IDataService
	{
		#region Fields 
		/// <summary>
		/// Lifetime of a cached describe result, as an absolute expiry: an entry stored at time T
		/// is dropped at T plus 3600 seconds, one hour later, however often it is read in between.
		/// </summary>
		private const int ValidityInSeconds = 3600;
		/// <summary>
		/// Used only by ListFileVersions, which gets a fresh zip file name from it and extracts
		/// that zip to a folder.
		/// </summary>
		private readonly IFileService _fileService;
		/// <summary>
		/// Set to MemoryCache.Default, the single cache shared by the whole process, so entries
		/// written here outlive this instance and are seen by every other instance and by any other
		/// code using the default cache.
		/// </summary>
		private readonly MemoryCache _cache;
		/// <summary>
		/// Backing field for IsInitialized; starts false and is set to true only by a successful
		/// Initialize.
		/// </summary>
		private bool _isInitialized;
		#endregion 

		#region Properties
		public IFileService FileService
		{
			get { return _fileService; }
		}

		/// <summary>
		/// Exposed as protected so a derived class reads and writes the same shared cache and the
		/// same keys as DescribeWorkspace and DescribeTask.
		/// </summary>
		protected MemoryCache Cache
		{
			get { return _cache; }
		}

		#endregion

		#region Constructors
		/// <summary>
		/// The file service is the only dependency that is injected; everything else is reached
		/// through static members, so a null fileService is rejected right away rather than failing
		/// later inside ListFileVersions.
		/// </summary>
		public WlmClientLegacyService(IFileService fileService)
		{
			if (fileService == null) throw new ArgumentNullException("fileService");

			_cache = MemoryCache.Default;
			_fileService = fileService;
		}
		#endregion

		#region IDataService Members
		/// <summary>
		/// Derived classes may set the flag through the protected setter; in this class it only
		/// ever moves from false to true.
		/// </summary>
		public bool IsInitialized
		{
			get { return _isInitialized; }
			protected set { _isInitialized = value; }
		}

		/// <summary>
		/// Read from WlmCommands on every access rather than stored here, so the value reflects
		/// whatever that static layer holds at the moment of the call.
		/// </summary>
		public NetworkCredential CurrentCredential
		{
			get { return WlmCommands.CurrentCredential; }
		}

		/// <summary>
		/// Same forwarding pattern as every other short overload below: a new
		/// Progress&lt;string&gt; stands in for the caller's progress sink, so the longer
		/// overload's null check on progress always passes.
		/// </summary>
		public PromptResult Initialize(string clientPath)
		{
			return Initialize(clientPath, new Progress<string>());
		}

		/// <summary>
		/// Initialization runs in two stages, the shared tool services first if needed, then the
		/// Wlm client, and only the second stage decides the returned result and the flag.
		/// </summary>
		public PromptResult Initialize(string clientPath, IProgress<string> progress)
		{
			if (clientPath == null) throw new ArgumentNullException("clientPath");
			if (progress == null) throw new ArgumentNullException("progress");

			// TckInit runs only while PsiInit is still null, so once the shared CatToolServices
			// instance has been set up, later calls to Initialize skip straight to WlmInit.
			if (CatToolServices.Instance.PsiInit == null)
				CatToolServices.Instance.TckInit("", true);

			// The client path is handed to WlmInit unchanged; an empty string passes the null
			// check and goes through as is.
			PromptResult res = WlmCommands.WlmInit(clientPath);

			// A failed result leaves IsInitialized untouched, so an earlier success keeps the flag
			// true even if a later call fails; the failure is returned to the caller, not thrown.
			if (res.IsSuccess)
				IsInitialized = true;

			return res;
		}

// ReSharper disable once InconsistentNaming
		public WlmClientResults.WlmAboutResult About()
		{
			return About(new Progress<string>());
		}

// ReSharper disable once InconsistentNaming
		public WlmClientResults.WlmAboutResult About(IProgress<string> progress)
		{
			if (progress == null) throw new ArgumentNullException("progress");

			// The about result is returned whole, success or not, so callers check its own status.
			WlmClientResults.WlmAboutResult res = WlmCommands.WlmAbout();

			return res;
		}

		public WlmClientResults.WlmConnectResult Connect(string userName, string password, string domain)
		{
			return Connect(userName, password, domain, new Progress<string>());
		}

		/// <summary>
		/// Only progress, userName and domain are checked for null; the password goes to WlmConnect
		/// exactly as passed.
		/// </summary>
		public WlmClientResults.WlmConnectResult Connect(string userName, string password, string domain, IProgress<string> progress)
		{
			if (progress == null) throw new ArgumentNullException("progress");
			if (userName == null) throw new ArgumentNullException("userName");
			if (domain == null) throw new ArgumentNullException("domain");

			// The connect result is returned without looking at IsSuccess, so a refused login
			// comes back as a result object rather than an exception.
			WlmClientResults.WlmConnectResult res = WlmCommands.WlmConnect(userName, password, domain);

			return res;
		}

		public WlmClientResults.WlmDisconnectResult Disconnect()
		{
			return Disconnect(new Progress<string>());
		}

		public WlmClientResults.WlmDisconnectResult Disconnect(IProgress<string> progress)
		{
			if (progress == null) throw new ArgumentNullException("progress");

			// Disconnect takes no arguments beyond progress and returns the raw result, leaving
			// success checks to the caller.
			WlmClientResults.WlmDisconnectResult res = WlmCommands.WlmDisconnect();

			return res;
		}

		public IReadOnlyList<WLMClientWorkspace> ListWorkspaces(string owner)
		{
			return ListWorkspaces(owner, new Progress<string>());
		}

		/// <summary>
		/// Unlike Connect, a failed listing is not returned: it becomes a general Exception, and
		/// the caller gets only the Workspaces collection on success.
		/// </summary>
		public IReadOnlyList<WLMClientWorkspace> ListWorkspaces(string owner, IProgress<string> progress)
		{
			if (owner == null) throw new ArgumentNullException("owner");
			if (progress == null) throw new ArgumentNullException("progress");

            WlmClientResults.WlmWorkspaceListResult res = WlmCommands.WlmListWorkspace(owner);

			// The thrown Exception carries no details from the result, so callers that need the
			// failure reason must call WlmCommands directly.
			if (!res.IsSuccess)
			{
				throw new Exception();
			}

			return res.Workspaces;
		}

		public WLMClientWorkspaceDetails DescribeWorkspace(string id)
		{
			return DescribeWorkspace(id, new Progress<string>());
		}

		/// <summary>
		/// Read-through cache: a hit returns the stored result with no client call, a miss calls
		/// WlmDescribeWorkspace and stores the result only if it succeeded.
		/// </summary>
		public WLMClientWorkspaceDetails DescribeWorkspace(string id, IProgress<string> progress)
		{
			if (id == null) throw new ArgumentNullException("id");
			if (progress == null) throw new ArgumentNullException("progress");
			// The key is the hash code of the (id, type) pair turned into a string; for example,
			// id "ws1" with WLMClientWorkspaceDetails yields one number, and every later call with
			// "ws1" in the same process produces the same key and finds the same entry.
			string key = new Tuple<string, Type>(id, typeof(WLMClientWorkspaceDetails)).GetHashCode().ToString();
            // Cache.Get returns null both when no entry exists and when the hour has run out, and
            // either case takes the fetch path below.
            var res = (WlmClientResults.WlmWorkspaceDescribeResult)Cache.Get(key);

			if (res == null)
			{
                res = WlmCommands.WlmDescribeWorkspace(id);

				// Throwing before Cache.Set means failures are never cached, so the next call for
				// the same id asks the client again.
				if (!res.IsSuccess)
				{
					throw new Exception();
				}

				// The whole result object is cached, not just the workspace, and it expires one
				// hour after this call, whether it is read again or not.
				Cache.Set(key, res, DateTimeOffset.Now.AddSeconds(ValidityInSeconds));
			}

			// A cached hit returns the same Workspace object stored earlier, so changes a caller
			// makes to it are seen by later callers until the entry expires.
			return res.Workspace;
		}

		public IReadOnlyList<task> ListTasks(string owner)
		{
			return ListTasks(owner, new Progress<string>());
		}

		/// <summary>
		/// Same shape as ListWorkspaces: a failure throws, a success returns only the Tasks
		/// collection.
		/// </summary>
		public IReadOnlyList<task> ListTasks(string owner, IProgress<string> progress)
		{
			if (owner == null) throw new ArgumentNullException("owner");
			if (progress == null) throw new ArgumentNullException("progress");

            WlmClientResults.WlmTaskListResult res = WlmCommands.WlmListTask(owner);

			if (!res.IsSuccess)
			{
				throw new Exception();
			}

			return res.Tasks;
		}

		public task DescribeTask(string id)
		{
			return DescribeTask(id, new Progress<string>());
		}

		/// <summary>
		/// Same read-through caching as DescribeWorkspace, with a separate key and payload type.
		/// </summary>
		public task DescribeTask(string id, IProgress<string> progress)
		{
			if (id == null) throw new ArgumentNullException("id");
			if (progress == null) throw new ArgumentNullException("progress");

			// Using typeof(task) rather than the workspace type in the tuple normally gives a task
			// a different key from a workspace with the same id, so the two describe caches keep
			// apart.
			string key = new Tuple<string, Type>(id, typeof(task)).GetHashCode().ToString();
			var res = (WlmClientResults.WlmTaskDescribeResult)Cache.Get(key);

			if (res == null)
			{
				// Only a successful result gets past the check below and into the cache, for the
				// same one-hour absolute expiry.
				res = WlmCommands.WlmDescribeTask(id);

				if (!res.IsSuccess)
				{
					throw new Exception();
				}

				Cache.Set(key, res, DateTimeOffset.Now.AddSeconds(ValidityInSeconds));
			}

			return res.Task;
		}

        public IReadOnlyList<OperationSet> ListOperationSets()
        {
            return ListOperationSets(new Progress<string>());
        }

        /// <summary>
        /// A failed listing throws; on success only the OperationSets collection is returned.
        /// </summary>
        public IReadOnlyList<OperationSet> ListOperationSets(IProgress<string> progress)
        {
            if (progress == null) throw new ArgumentNullException("progress");

            var res = WlmCommands.WlmListOperationSets();

            if (!res.IsSuccess)
            {
                throw new Exception();
            }

            return res.OperationSets;
        }

        public WlmClientResults.WlmOperationSetDescribeResult DescribeOperationSet(string opsetId)
        {
            return DescribeOperationSet(opsetId, new Progress<string>());
        }

        /// <summary>
        /// Operation set descriptions are not cached, unlike workspace and task descriptions, so
        /// every call reaches the client and returns its raw result.
        /// </summary>
        public WlmClientResults.WlmOperationSetDescribeResult DescribeOperationSet(string opsetId, IProgress<string> progress)
        {
            if (opsetId == null) throw new ArgumentNullException("opsetId");
            if (progress == null) throw new ArgumentNullException("progress");
            return WlmCommands.WlmDescribeOperationSet(opsetId);
        }

        public OperationSet AddOperationSet(string workspaceId, string taskId, string comment)
        {
            return AddOperationSet(workspaceId, taskId, comment, new Progress<string>());
        }

        /// <summary>
        /// None of the arguments, progress included, is checked here; they go to WlmAddOperationSet
        /// as given, a failure throws, and on success the created OperationSet is returned.
        /// </summary>
        public OperationSet AddOperationSet(string workspaceId, string taskId, string comment, IProgress<string> progress)
        {
            WlmClientResults.WlmOperationSetAddResult res = WlmCommands.WlmAddOperationSet(workspaceId, taskId, comment);
            if (!res.IsSuccess)
            {
                throw new Exception();
            }
            return res.OperationSet;
        }


        public WlmClientResults.WlmOperationSetUpdateResult UpdateOperationSet(string opsetId, string workspaceId, string taskId, string comment)
        {
            return UpdateOperationSet(opsetId, workspaceId, taskId, comment, new Progress<string>());
        }

        /// <summary>
        /// Also passes every argument straight through without checks, and returns the update
        /// result whether or not it succeeded.
        /// </summary>
        public WlmClientResults.WlmOperationSetUpdateResult UpdateOperationSet(string opsetId, string workspaceId, string taskId, string comment, IProgress<string> progress)
        {
            return WlmCommands.WlmUpdateOperationSet(opsetId, workspaceId, taskId, comment);
        }

        public WlmClientResults.WlmTransactionListResult ListTransactions(string workspaceId)
        {
            return ListTransactions(workspaceId, new Progress<string>());
        }

        /// <summary>
        /// Returns the whole transaction list result, so a failure reaches the caller as a result
        /// object rather than an exception.
        /// </summary>
        public WlmClientResults.WlmTransactionListResult ListTransactions(string workspaceId, IProgress<string> progress)
        {
            if (workspaceId == null) throw new ArgumentNullException("workspaceId");
            if (progress == null) throw new ArgumentNullException("progress");

            return WlmCommands.WlmListTransactions(workspaceId);
        }


        public WlmClientResults.WlmValidationDescribeResult DescribeValidation(string workspaceId, string validationId)
        {
            return DescribeValidation(workspaceId, validationId, new Progress<string>());
        }

        /// <summary>
        /// Both ids are required; the validation is looked up within the given workspace and the
        /// raw result is returned.
        /// </summary>
        public WlmClientResults.WlmValidationDescribeResult DescribeValidation(string workspaceId, string validationId, IProgress<string> progress)
        {
            if (workspaceId == null) throw new ArgumentNullException("workspaceId");
            if (validationId == null) throw new ArgumentNullException("validationId");
            if (progress == null) throw new ArgumentNullException("progress");
            return WlmCommands.WlmDescribeValidation(workspaceId, validationId);
        }

        public IReadOnlyList<WLMClientReplicationsWorkspace> ListReplications()
        {
            return ListReplications(new Progress<string>());
        }

        /// <summary>
        /// One of the listing methods that throw on failure; on success it returns only the
        /// Replications collection.
        /// </summary>
        public IReadOnlyList<WLMClientReplicationsWorkspace> ListReplications(IProgress<string> progress)
        {
            if (progress == null) throw new ArgumentNullException("progress");
            WlmClientResults.WlmReplicationListResult res = WlmCommands.WlmListReplication();
            if (!res.IsSuccess)
            {
                throw new Exception();
            }
            return res.Replications;
        }

        public WlmClientResults.WlmReplicationStartResult StartReplication(string workspaceId, string image, string path)
        {
            return StartReplication(workspaceId, image, path, new Progress<string>());
        }

        /// <summary>
        /// All three inputs are required and forwarded in order; the start result is returned
        /// unchecked, so the caller reads its success flag.
        /// </summary>
        public WlmClientResults.WlmReplicationStartResult StartReplication(string workspaceId, string image, string path, IProgress<string> progress)
        {
            if (workspaceId == null) throw new ArgumentNullException("workspaceId");
            if (image == null) throw new ArgumentNullException("image");
             if (path == null) throw new ArgumentNullException("path");
            if (progress == null) throw new ArgumentNullException("progress");
            return WlmCommands.WlmStartReplication(workspaceId, image, path);
        }

        public WlmClientResults.WlmReplicationRefreshResult RefreshReplication(string workspaceId, RefreshMode mode)
        {
            return RefreshReplication(workspaceId, mode, new Progress<string>());
        }

        /// <summary>
        /// The refresh mode is a value type and needs no null check; it is passed to
        /// WlmRefreshReplication as chosen by the caller.
        /// </summary>
        public WlmClientResults.WlmReplicationRefreshResult RefreshReplication(string workspaceId, RefreshMode mode, IProgress<string> progress)
        {
            if (workspaceId == null) throw new ArgumentNullException("workspaceId");
            if (progress == null) throw new ArgumentNullException("progress");
            return WlmCommands.WlmRefreshReplication(workspaceId, mode);
        }

        public WlmClientResults.WlmReplicationGetStatusResult GetReplicationStatus(string workspaceId)
        {
            return GetReplicationStatus(workspaceId, new Progress<string>());
        }

        /// <summary>
        /// Returns the status result directly; no caching applies, so each call asks the client for
        /// the current status.
        /// </summary>
        public WlmClientResults.WlmReplicationGetStatusResult GetReplicationStatus(string workspaceId, IProgress<string> progress)
        {
            if (workspaceId == null) throw new ArgumentNullException("workspaceId");
            if (progress == null) throw new ArgumentNullException("progress");
            return WlmCommands.WlmGetReplicationStatus(workspaceId);
        }

        public WlmClientResults.WlmReplicationDeployResult DeployReplication(string workspaceId)
        {
            return DeployReplication(workspaceId, new Progress<string>());
        }

        /// <summary>
        /// Deploys through the client and returns the raw result for the caller to check.
        /// </summary>
        public WlmClientResults.WlmReplicationDeployResult DeployReplication(string workspaceId, IProgress<string> progress)
        {
            if (workspaceId == null) throw new ArgumentNullException("workspaceId");
            if (progress == null) throw new ArgumentNullException("progress");
            return WlmCommands.WlmDeployReplication(workspaceId);
        }

        public WlmClientResults.WlmValidateStartResult StartValidation(string workspaceId)
        {
            return StartValidation(workspaceId, new Progress<string>());
        }

        /// <summary>
        /// Starts a validation for the workspace; the returned result is not inspected here.
        /// </summary>
        public WlmClientResults.WlmValidateStartResult StartValidation(string workspaceId, IProgress<string> progress)
        {
            if (workspaceId == null) throw new ArgumentNullException("workspaceId");
            if (progress == null) throw new ArgumentNullException("progress");
            return WlmCommands.WlmStartValidation(workspaceId);
        }

        public WlmClientResults.WlmValidateGetStatusResult GetValidationStatus(string workspaceId)
        {
            return GetValidationStatus(workspaceId, new Progress<string>());
        }

        /// <summary>
        /// Each call queries the client afresh, as nothing from validations is cached.
        /// </summary>
        public WlmClientResults.WlmValidateGetStatusResult GetValidationStatus(string workspaceId, IProgress<string> progress)
        {
            if (workspaceId == null) throw new ArgumentNullException("workspaceId");
            if (progress == null) throw new ArgumentNullException("progress");
            return WlmCommands.WlmGetValidationStatus(workspaceId);
        }

        public WlmClientResults.WlmValidateGetDetailsResult GetValidationDetails(string workspaceId)
        {
            return GetValidationDetails(workspaceId, new Progress<string>());
        }

        /// <summary>
        /// Returns the details result unchanged, success or failure.
        /// </summary>
        public WlmClientResults.WlmValidateGetDetailsResult GetValidationDetails(string workspaceId, IProgress<string> progress)
        {
            if (workspaceId == null) throw new ArgumentNullException("workspaceId");
            if (progress == null) throw new ArgumentNullException("progress");
            return WlmCommands.WlmGetValidationDetails(workspaceId);
        }

        public void AddElement(string elementName)
        {
            AddElement(elementName, new Progress<string>());
        }

        /// <summary>
        /// Only progress is checked; the element name goes to WlmAddElement as given, a failure
        /// throws, and success returns nothing.
        /// </summary>
        public void AddElement(string elementName, IProgress<string> progress)
        {
            if (progress == null) throw new ArgumentNullException("progress");

            WlmClientResults.WlmElementAddResult result = WlmCommands.WlmAddElement(elementName);

            if (!result.IsSuccess)
            {
                throw new Exception();
            }
        }

        public void MoveElement(string elementName, string destinationName, bool forceOperation)
        {
            MoveElement(elementName, destinationName, forceOperation, new Progress<string>());
        }

        /// <summary>
        /// The force flag is forwarded to WlmMoveElement unchanged; a failed move throws a general
        /// Exception.
        /// </summary>
        public void MoveElement(string elementName, string destinationName, bool forceOperation, IProgress<string> progress)
        {
            if (progress == null) throw new ArgumentNullException("progress");

            WlmClientResults.WlmElementMoveResult result = WlmCommands.WlmMoveElement(elementName, destinationName, forceOperation);

            if (!result.IsSuccess)
            {
                throw new Exception();
            }
        }

        public void RemoveElement(string elementName, bool forceOperation)
        {
            RemoveElement(elementName, forceOperation, new Progress<string>());
        }

        /// <summary>
        /// Same pattern as MoveElement: the names are passed through unchecked and any failure
        /// turns into an exception.
        /// </summary>
        public void RemoveElement(string elementName, bool forceOperation, IProgress<string> progress)
        {
            if (progress == null) throw new ArgumentNullException("progress");

            WlmClientResults.WlmElementRemoveResult result = WlmCommands.WlmRemoveElement(elementName, forceOperation);

            if (!result.IsSuccess)
            {
                throw new Exception();
            }
        }

        public void Checkout(string filePath, bool forceOperation)
        {
            Checkout(filePath, forceOperation, new Progress<string>());
        }

        /// <summary>
        /// Unlike the element methods, the file path is required here; the force flag goes through
        /// as given and a failure throws.
        /// </summary>
        public void Checkout(string filePath, bool forceOperation, IProgress<string> progress)
        {
            if (filePath == null) throw new ArgumentNullException("filePath");
            if (progress == null) throw new ArgumentNullException("progress");

            WlmClientResults.WlmCheckoutResult result = WlmCommands.WlmCheckout(filePath, forceOperation);

            if (!result.IsSuccess)
            {
                throw new Exception();
            }
        }

        public WlmClientResults.WlmMergeListResult ListMerges(string workspaceId)
        {
            return ListMerges(workspaceId, new Progress<string>());
        }

        /// <summary>
        /// Returns the whole merge list result for the workspace, leaving success checks to the
        /// caller.
        /// </summary>
        public WlmClientResults.WlmMergeListResult ListMerges(string workspaceId, IProgress<string> progress)
        {
            if (workspaceId == null) throw new ArgumentNullException("workspaceId");
            if (progress == null) throw new ArgumentNullException("progress");
            return WlmCommands.WlmListMerges(workspaceId);
        }

        public WlmClientResults.WlmMergeGetResult GetContentMerge(string workspaceId, string softwareObjectId, string archivePath)
        {
            return GetContentMerge(workspaceId, softwareObjectId, archivePath, new Progress<string>());
        }

        /// <summary>
        /// All three merge getters take the same three required inputs and return
        /// WlmMergeGetResult; they differ only in which WlmCommands call they make for a content,
        /// move or add/remove merge.
        /// </summary>
        public WlmClientResults.WlmMergeGetResult GetContentMerge(string workspaceId, string softwareObjectId, string archivePath, IProgress<string> progress)
        {
            if (workspaceId == null) throw new ArgumentNullException("workspaceId");
            if (softwareObjectId == null) throw new ArgumentNullException("softwareObjectId");
            if (archivePath == null) throw new ArgumentNullException("archivePath");
            if (progress == null) throw new ArgumentNullException("progress");

            return WlmCommands.WlmGetContentMerge(workspaceId, softwareObjectId, archivePath);
        }

        public WlmClientResults.WlmMergeGetResult GetMoveMerge(string workspaceId, string softwareObjectId, string archivePath)
        {
            return GetMoveMerge(workspaceId, softwareObjectId, archivePath, new Progress<string>());
        }

        /// <summary>
        /// Same as GetContentMerge but for a move merge; the raw result is returned.
        /// </summary>
        public WlmClientResults.WlmMergeGetResult GetMoveMerge(string workspaceId, string softwareObjectId, string archivePath, IProgress<string> progress)
        {
            if (workspaceId == null) throw new ArgumentNullException("workspaceId");
            if (softwareObjectId == null) throw new ArgumentNullException("softwareObjectId");
            if (archivePath == null) throw new ArgumentNullException("archivePath");
            if (progress == null) throw new ArgumentNullException("progress");

            return WlmCommands.WlmGetMoveMerge(workspaceId, softwareObjectId, archivePath);
        }

        public WlmClientResults.WlmMergeGetResult GetAddRemoveMerge(string workspaceId, string softwareObjectId, string archivePath)
        {
            return GetAddRemoveMerge(workspaceId, softwareObjectId, archivePath, new Progress<string>());
        }

        /// <summary>
        /// Same checks as the other two getters, for an add/remove merge.
        /// </summary>
        public WlmClientResults.WlmMergeGetResult GetAddRemoveMerge(string workspaceId, string softwareObjectId, string archivePath, IProgress<string> progress)
        {
            if (workspaceId == null) throw new ArgumentNullException("workspaceId");
            if (softwareObjectId == null) throw new ArgumentNullException("softwareObjectId");
            if (archivePath == null) throw new ArgumentNullException("archivePath");
            if (progress == null) throw new ArgumentNullException("progress");

            return WlmCommands.WlmGetAddRemoveMerge(workspaceId, softwareObjectId, archivePath);
        }

        public WlmClientResults.WlmMergeSolveResult SolveContentMergeWithIntent(string workspaceId, string softwareObjectId, string resultPath, string intentId)
        {
            return SolveContentMergeWithIntent(workspaceId, softwareObjectId, resultPath, intentId, new Progress<string>());
        }

        /// <summary>
        /// The six solve methods pair a merge kind with either an intent id or a task id; this one
        /// resolves a content merge, with resultPath naming the merged output, and returns the raw
        /// solve result.
        /// </summary>
        public WlmClientResults.WlmMergeSolveResult SolveContentMergeWithIntent(string workspaceId, string softwareObjectId, string resultPath, string intentId, IProgress<string> progress)
        {
            if (workspaceId == null) throw new ArgumentNullException("workspaceId");
            if (softwareObjectId == null) throw new ArgumentNullException("softwareObjectId");
            if (resultPath == null) throw new ArgumentNullException("resultPath");
            if (intentId == null) throw new ArgumentNullException("intentId");
            if (progress == null) throw new ArgumentNullException("progress");

            return WlmCommands.WlmSolveContentMergeWithIntent(workspaceId, softwareObjectId, resultPath, intentId);
        }

        public WlmClientResults.WlmMergeSolveResult SolveContentMergeWithTask(string workspaceId, string softwareObjectId, string resultPath, string taskId)
        {
            return SolveContentMergeWithTask(workspaceId, softwareObjectId, resultPath, taskId, new Progress<string>());
        }

        /// <summary>
        /// Same as the intent variant, but the fix is tied to a task id instead.
        /// </summary>
        public WlmClientResults.WlmMergeSolveResult SolveContentMergeWithTask(string workspaceId, string softwareObjectId, string resultPath, string taskId, IProgress<string> progress)
        {
            if (workspaceId == null) throw new ArgumentNullException("workspaceId");
            if (softwareObjectId == null) throw new ArgumentNullException("softwareObjectId");
            if (resultPath == null) throw new ArgumentNullException("resultPath");
            if (taskId == null) throw new ArgumentNullException("taskId");
            if (progress == null) throw new ArgumentNullException("progress");

            return WlmCommands.WlmSolveContentMergeWithTask(workspaceId, softwareObjectId, resultPath, taskId);
        }

        public WlmClientResults.WlmMergeSolveResult SolveMoveMergeWithIntent(string workspaceId, string softwareObjectId, string pathToKeep, string intentId)
        {
            return SolveMoveMergeWithIntent(workspaceId, softwareObjectId, pathToKeep, intentId, new Progress<string>());
        }

        /// <summary>
        /// For a move merge, pathToKeep names the location to keep in place of a result path; all
        /// four strings are required.
        /// </summary>
        public WlmClientResults.WlmMergeSolveResult SolveMoveMergeWithIntent(string workspaceId, string softwareObjectId, string pathToKeep, string intentId, IProgress<string> progress)
        {
            if (workspaceId == null) throw new ArgumentNullException("workspaceId");
            if (softwareObjectId == null) throw new ArgumentNullException("softwareObjectId");
            if (pathToKeep == null) throw new ArgumentNullException("pathToKeep");
            if (intentId == null) throw new ArgumentNullException("intentId");
            if (progress == null) throw new ArgumentNullException("progress");

            return WlmCommands.WlmSolveMoveMergeWithIntent(workspaceId, softwareObjectId, pathToKeep, intentId);
        }

        public WlmClientResults.WlmMergeSolveResult SolveMoveMergeWithTask(string workspaceId, string softwareObjectId, string pathToKeep, string taskId)
        {
            return SolveMoveMergeWithTask(workspaceId, softwareObjectId, pathToKeep, taskId, new Progress<string>());
        }

        /// <summary>
        /// Task-based version of the move merge solve, with the same required inputs.
        /// </summary>
        public WlmClientResults.WlmMergeSolveResult SolveMoveMergeWithTask(string workspaceId, string softwareObjectId, string pathToKeep, string taskId, IProgress<string> progress)
        {
            if (workspaceId == null) throw new ArgumentNullException("workspaceId");
            if (softwareObjectId == null) throw new ArgumentNullException("softwareObjectId");
            if (pathToKeep == null) throw new ArgumentNullException("pathToKeep");
            if (taskId == null) throw new ArgumentNullException("taskId");
            if (progress == null) throw new ArgumentNullException("progress");

            return WlmCommands.WlmSolveMoveMergeWithTask(workspaceId, softwareObjectId, pathToKeep, taskId);
        }

        public WlmClientResults.WlmMergeSolveResult SolveAddRemoveMergeWithIntent(string workspaceId, string softwareObjectId, bool keepFile, string intentId)
        {
            return SolveAddRemoveMergeWithIntent(workspaceId, softwareObjectId, keepFile, intentId, new Progress<string>());
        }

        /// <summary>
        /// For an add/remove merge the choice is the keepFile flag, a value type, so only the three
        /// strings and progress are null-checked.
        /// </summary>
        public WlmClientResults.WlmMergeSolveResult SolveAddRemoveMergeWithIntent(string workspaceId, string softwareObjectId, bool keepFile, string intentId, IProgress<string> progress)
        {
            if (workspaceId == null) throw new ArgumentNullException("workspaceId");
            if (softwareObjectId == null) throw new ArgumentNullException("softwareObjectId");
            if (intentId == null) throw new ArgumentNullException("intentId");
            if (progress == null) throw new ArgumentNullException("progress");

            return WlmCommands.WlmSolveAddRemoveMergeWithIntent(workspaceId, softwareObjectId, keepFile, intentId);
        }

        public WlmClientResults.WlmMergeSolveResult SolveAddRemoveMergeWithTask(string workspaceId, string softwareObjectId, bool keepFile, string taskId)
        {
            return SolveAddRemoveMergeWithTask(workspaceId, softwareObjectId, keepFile, taskId, new Progress<string>());
        }

        /// <summary>
        /// Task-based version of the add/remove solve; keepFile is forwarded unchanged.
        /// </summary>
        public WlmClientResults.WlmMergeSolveResult SolveAddRemoveMergeWithTask(string workspaceId, string softwareObjectId, bool keepFile, string taskId, IProgress<string> progress)
        {
            if (workspaceId == null) throw new ArgumentNullException("workspaceId");
            if (softwareObjectId == null) throw new ArgumentNullException("softwareObjectId");
            if (taskId == null) throw new ArgumentNullException("taskId");
            if (progress == null) throw new ArgumentNullException("progress");

            return WlmCommands.WlmSolveAddRemoveMergeWithTask(workspaceId, softwareObjectId, keepFile, taskId);
        }

        public WlmClientResults.WlmCheckinResult SimulateCheckin(string workspaceId)
        {
            return SimulateCheckin(workspaceId, new Progress<string>());
        }

        /// <summary>
        /// Shares the WlmCheckinResult type with Checkin, so the same code can read both results;
        /// the result is returned unchecked.
        /// </summary>
        public WlmClientResults.WlmCheckinResult SimulateCheckin(string workspaceId, IProgress<string> progress)
        {
            if (workspaceId == null) throw new ArgumentNullException("workspaceId");
            if (progress == null) throw new ArgumentNullException("progress");

            return WlmCommands.WlmSimulateCheckin(workspaceId);
        }

        public WlmClientResults.WlmCheckinResult Checkin(string workspaceId)
        {
            return Checkin(workspaceId, new Progress<string>());
        }

        /// <summary>
        /// Returns the check-in result whether or not it succeeded, so callers test it themselves.
        /// </summary>
        public WlmClientResults.WlmCheckinResult Checkin(string workspaceId, IProgress<string> progress)
        {
            if (workspaceId == null) throw new ArgumentNullException("workspaceId");
            if (progress == null) throw new ArgumentNullException("progress");

            return WlmCommands.WlmCheckin(workspaceId);
        }

        public WlmClientResults.WlmPromoteResult SimulatePromote(string workspaceId)
        {
            return SimulatePromote(workspaceId, new Progress<string>());
        }

        /// <summary>
        /// Shares WlmPromoteResult with Promote and returns the raw result.
        /// </summary>
        public WlmClientResults.WlmPromoteResult SimulatePromote(string workspaceId, IProgress<string> progress)
        {
            if (workspaceId == null) throw new ArgumentNullException("workspaceId");
            if (progress == null) throw new ArgumentNullException("progress");

            return WlmCommands.WlmSimulatePromote(workspaceId);
        }

        public WlmClientResults.WlmPromoteResult Promote(string workspaceId)
        {
            return Promote(workspaceId, new Progress<string>());
        }

        /// <summary>
        /// Returns the promote result unchecked, like SimulatePromote.
        /// </summary>
        public WlmClientResults.WlmPromoteResult Promote(string workspaceId, IProgress<string> progress)
        {
            if (workspaceId == null) throw new ArgumentNullException("workspaceId");
            if (progress == null) throw new ArgumentNullException("progress");

            return WlmCommands.WlmPromote(workspaceId);
        }

        public WlmClientResults.WlmSynchronizeResult Synchronize(string workspaceId)
        {
            return Synchronize(workspaceId, new Progress<string>());
        }

        /// <summary>
        /// Synchronizes the workspace and returns the raw result for the caller to test.
        /// </summary>
        public WlmClientResults.WlmSynchronizeResult Synchronize(string workspaceId, IProgress<string> progress)
        {
            if (workspaceId == null) throw new ArgumentNullException("workspaceId");
            if (progress == null) throw new ArgumentNullException("progress");

            return WlmCommands.WlmSynchronize(workspaceId);
        }

        public IReadOnlyList<WLMChkObject> CheckWorkspace(string workspaceId)
        {
            return CheckWorkspace(workspaceId, new Progress<string>());
        }

        /// <summary>
        /// A failed check throws; on success only the Items collection is returned.
        /// </summary>
        public IReadOnlyList<WLMChkObject> CheckWorkspace(string workspaceId, IProgress<string> progress)
        {
            if (workspaceId == null) throw new ArgumentNullException("workspaceId");
            if (progress == null) throw new ArgumentNullException("progress");
            WlmClientResults.WlmCheckResult res = WlmCommands.WlmCheck(workspaceId);
            if (!res.IsSuccess)
            {
                throw new Exception();
            }
            return res.Items;
        }

        public IReadOnlyList<FileVersionsType> ListFileVersions(string fileName)
        {
            return ListFileVersions(fileName, new Progress<string>());
        }

        /// <summary>
        /// Asks the client to write the file's versions into a new zip, unpacks it next to itself,
        /// reads description.xml from the unpacked folder, and returns the listed versions with
        /// names turned into full paths.
        /// </summary>
        public IReadOnlyList<FileVersionsType> ListFileVersions(string fileName, IProgress<string> progress)
        {
            if (fileName == null) throw new ArgumentNullException("fileName");
            if (progress == null) throw new ArgumentNullException("progress");

            // A fresh name per call keeps separate calls from writing into the same zip and
            // folder.
            string randomFileName = FileService.GetRandomFileName("zip");


            // The zip name is passed to WlmFileVersions as the output location, and the steps
            // below read the zip from that path.
            WlmClientResults.WlmFileVersionsResult res = WlmCommands.WlmFileVersions(fileName, randomFileName);

            if (!res.IsSuccess)
            {
                throw new Exception();
            }


            // The target folder sits beside the zip and is named after it without the extension;
            // for example, a zip at C:\Temp\abc.zip is unpacked into C:\Temp\abc.
            string targetDirectory = Path.Combine(Path.GetDirectoryName(randomFileName), Path.GetFileNameWithoutExtension(randomFileName));

            FileService.ExtractToDirectory(randomFileName, targetDirectory);


            // The description is expected at the root of the unpacked folder; if it is not there,
            // OpenRead throws and the exception reaches the caller.
            FileInfo xmlFile = new FileInfo(Path.Combine(targetDirectory, "description.xml"));

            IReadOnlyList<FileVersionsType> result;

            using (var sr = new StreamReader(xmlFile.OpenRead()))
            {
                // The description is read as a WLMClientFileVersions document, and only its
                // FileVersions list is kept.
                var xmlSerializer = new XmlSerializer(typeof(WLMClientFileVersions));
                result = ((WLMClientFileVersions)(xmlSerializer.Deserialize(sr))).FileVersions;
            }

            // Each Name in the description is taken as relative to the unpacked folder and
            // rewritten in place; for example, v1.cs becomes C:\Temp\abc\v1.cs, so callers can
            // open the file directly.
            foreach (FileVersionsType fileVersionsType in result)
            {
                fileVersionsType.Name = Path.Combine(targetDirectory, fileVersionsType.Name);
            }

            return result;
        }

        public void AddBoundTask(string workspaceId, string taskId)
        {
            AddBoundTask(workspaceId, taskId, new Progress<string>());
        }

        /// <summary>
        /// Both ids are required; a failed bind throws, and success returns nothing.
        /// </summary>
        public void AddBoundTask(string workspaceId, string taskId, IProgress<string> progress)
        {
            if (workspaceId == null) throw new ArgumentNullException("workspaceId");
            if (taskId == null) throw new ArgumentNullException("taskId");
            if (progress == null) throw new ArgumentNullException("progress");

            WlmClientResults.WlmBoundTaskAddResult result = WlmCommands.WlmAddBoundTask(workspaceId, taskId);

            if (!result.IsSuccess)
            {
                throw new Exception();
            }
        }

        public void RemoveBoundTask(string workspaceId, string taskId)
        {
            RemoveBoundTask(workspaceId, taskId, new Progress<string>());
        }

        /// <summary>
        /// Mirror of AddBoundTask with the same checks, throwing when the unbind fails.
        /// </summary>
        public void RemoveBoundTask(string workspaceId, string taskId, IProgress<string> progress)
        {
            if (workspaceId == null) throw new ArgumentNullException("workspaceId");
            if (taskId == null) throw new ArgumentNullException("taskId");
            if (progress == null) throw new ArgumentNullException("progress");

            WlmClientResults.WlmBoundTaskRemoveResult result = WlmCommands.WlmRemoveBoundTask(workspaceId, taskId);

            if (!result.IsSuccess)
            {
                throw new Exception();
            }
        }

        public IReadOnlyList<task> ListBoundTask(string workspaceId)
        {
            return ListBoundTask(workspaceId, new Progress<string>());
        }

        /// <summary>
        /// Returns the task objects bound to the workspace, of the same type ListTasks returns; a
        /// failed listing throws.
        /// </summary>
        public IReadOnlyList<task> ListBoundTask(string workspaceId, IProgress<string> progress)
        {
            if (workspaceId == null) throw new ArgumentNullException("workspaceId");
            if (progress == null) throw new ArgumentNullException("progress");

            WlmClientResults.WlmBoundTaskListResult res = WlmCommands.WlmListBoundTasks(workspaceId);
            if (!res.IsSuccess)
            {
                throw new Exception();
            }
            return res.Tasks;
        }
        #endregion
    }
}
