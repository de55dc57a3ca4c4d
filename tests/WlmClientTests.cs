/*
 * Drives the WLM client commands through WlmClientLegacyService and the ALM engine layer
 * (ALMEngineServices, ALMEngineUI, WlmCommands) against the client under stubs/wlm, each test in a
 * new session set up by TestEnvironment. Service calls return results with IsSuccess, and the
 * engine calls return 0 or 1. The tests check both the results and the files left in the DEV and
 * INT folders. Helpers check files out and in, read what a simulated check-in would send, and
 * filter CheckWorkspace findings by code. The engine tests first make DEV the current workspace
 * and collect the after-command events the engine raises.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSDialog;
using QuavaNex.VisualStudio.CATWSInterop;
using QuavaNex.VisualStudio.Common.Foundation.Services;
using QuavaNex.VisualStudio.Wlm.Infrastructure.Dto;
using QuavaNex.VisualStudio.Wlm.Infrastructure.Services;
using QuavaNex.VisualStudio.WLMModel;
using QuavaNex.VisualStudio.WLMProvider;
using QuavaNex.VisualStudio.WLMProvider.Services;
using Xunit;

namespace QuavaNex.VisualStudio.Tests
{
    /// <summary>
    /// The WLM client commands through the data service and the ALM engine (WLMProvider), on the
    /// stand-in of the client (stubs/wlm) with a fresh state folder a test; jdoe is connected and
    /// works in DEV, whose parent is INT.
    /// </summary>
    public class WlmClientTests
    {
        /// <summary>
        /// Folder of the client's start scripts; the session test starts the client from a missing
        /// script and from an existing one.
        /// </summary>
        private static readonly string Tools = Path.Combine(TestEnvironment.Stub("wlm"), "tools");
        /// <summary>
        /// xUnit builds a new class instance for every test, so each test has its own service.
        /// </summary>
        private readonly WlmClientLegacyService _service = new WlmClientLegacyService(new FileService());
        /// <summary>
        /// Folders of the DEV and INT workspaces on disk, filled by the constructor.
        /// </summary>
        private readonly string _dev, _int;

        /// <summary>
        /// The session is opened first. INT's folder is then taken from the client's own
        /// description, so the tests compare against where the client keeps it.
        /// </summary>
        public WlmClientTests()
        {
            _dev = TestEnvironment.NewWlmSession();
            _int = WlmCommands.WlmDescribeWorkspace("INT").Workspace.path;
        }

        /// <summary>
        /// Paths are written with forward slashes and joined to the DEV folder as they are;
        /// Path.Combine leaves the separators unchanged.
        /// </summary>
        private string Dev(string path)
        {
            return Path.Combine(_dev, path);
        }

        /// <summary>
        /// Checks the file out, writes the content and checks the workspace in.
        /// </summary>
        private void Change(string workspace, string file, string content)
        {
            // The file is checked out before the write so the check-in takes it as a change. A
            // write alone shows up only as !WLMModified in CheckWorkspace.
            _service.Checkout(file, false);
            File.WriteAllText(file, content);
            Assert.True(_service.Checkin(workspace).IsSuccess);
        }

        /// <summary>
        /// The changes of DEV that a check-in would send.
        /// </summary>
        internal static List<SoftwareObjectChangeType> Pending(WlmClientLegacyService service)
        {
            // When nothing is pending the client's list is null and is read as an empty array. The
            // changes of all check-in descriptions are flattened into one list.
            var checkins = service.SimulateCheckin("DEV").Checkins.WLMClientCheckin ?? new WLMCheckinDescriptionType[0];
            return checkins.SelectMany(c => c.SoftwareObjectChange).ToList();
        }

        private List<string> Findings(string code)
        {
            // Keeps the paths of the findings with the given code, such as !WLMCreate for a file
            // the client does not know.
            return _service.CheckWorkspace("DEV").Where(i => i.code == code).Select(i => i.path).ToList();
        }

        [Fact]
        public void SessionStartsTheClientAndConnectsOnlyWithTheRightPassword()
        {
            // Initialize may set these two variables, so both are saved first and restored in
            // finally for the tests that follow.
            var tck = Environment.GetEnvironmentVariable("TCK_NAME");
            var adl = Environment.GetEnvironmentVariable("ADL_USER_PATH");
            try
            {
                // A script that does not exist fails and leaves the service uninitialized; only
                // then is the real script run.
                Assert.False(_service.Initialize(Path.Combine(Tools, "missing_init")).IsSuccess);
                Assert.False(_service.IsInitialized);
                Assert.True(_service.Initialize(Path.Combine(Tools, "wlm_init")).IsSuccess);
            }
            finally
            {
                Environment.SetEnvironmentVariable("TCK_NAME", tck);
                Environment.SetEnvironmentVariable("ADL_USER_PATH", adl);
            }
            Assert.True(_service.IsInitialized);
            // A successful start also fills the shared CatToolServices instance.
            Assert.NotNull(CatToolServices.Instance.PsiInit);
            Assert.True(_service.About().IsSuccess);

            // The session setup has already signed jdoe in, so the credential exists without a
            // Connect call.
            Assert.Equal("jdoe", _service.CurrentCredential.UserName);
            Assert.True(_service.Disconnect().IsSuccess);
            Assert.False(WlmCommands.IsConnected);
            // Without a connection, listing throws instead of returning a failed result.
            Assert.Throws<Exception>(() => _service.ListWorkspaces("jdoe"));
            // A wrong password is refused with the client's message and leaves no credential
            // behind.
            var refused = _service.Connect("jdoe", "wrong", "http://127.0.0.1/wlm");
            Assert.False(refused.IsSuccess);
            Assert.Contains("Invalid password", refused.ErrorMessage);
            Assert.Null(_service.CurrentCredential);
        }

        [Fact]
        public void WorkspacesAndTasksAreListedAndDescribedAndCachedApart()
        {
            Assert.Equal(new[] { "DEV" }, _service.ListWorkspaces("jdoe").Select(w => w.name));
            Assert.Equal("INT", _service.DescribeWorkspace("DEV").parent);
            Assert.Equal(new[] { "T1" }, _service.ListTasks("jdoe").Select(t => t.id));
            Assert.Equal("Parse the new format", _service.DescribeTask("T1").title);
            // A workspace id equal to a cached task id is asked of the client, which knows no such
            // workspace.
            Assert.Throws<Exception>(() => _service.DescribeWorkspace("T1"));
        }

        [Fact]
        public void OperationSetsAreAddedUpdatedAndDescribed()
        {
            // The id the client gives the new operation set is used for the update and the
            // lookups. Adding one to an unknown task throws.
            var added = _service.AddOperationSet("DEV", "T1", "first try");
            Assert.True(_service.UpdateOperationSet(added.id, "DEV", "T1", "second try").IsSuccess);
            Assert.Equal("second try", _service.DescribeOperationSet(added.id).OperationSet.comment);
            Assert.Contains(added.id, _service.ListOperationSets().Select(o => o.id));
            Assert.Throws<Exception>(() => _service.AddOperationSet("DEV", "T9", "no such task"));
        }

        [Fact]
        public void ValidationIsStartedAndFollowed()
        {
            // Before StartValidation there is no status to read, so the call fails. Afterwards the
            // status, details and description all refer to the started id.
            Assert.False(_service.GetValidationStatus("DEV").IsSuccess);
            var started = _service.StartValidation("DEV").Validation;
            Assert.Equal("Success", started.status);
            Assert.Equal(started.id, _service.GetValidationStatus("DEV").Validation.id);
            Assert.Equal("Ended", _service.GetValidationDetails("DEV").Validation.state);
            Assert.Equal(started.id, _service.DescribeValidation("DEV", started.id).Validation.id);
        }

        [Fact]
        public void ReplicationIsStartedRefreshedAndDeployed()
        {
            // A new folder receives the replica; deployment writes DEV's Parser.cs into it under
            // the same relative path.
            var target = TestEnvironment.NewFolder("replica");
            Assert.True(_service.StartReplication("DEV", "nightly", target).IsSuccess);
            Assert.True(_service.RefreshReplication("DEV", RefreshMode.Complete).IsSuccess);
            Assert.Equal("Refreshed Complete", _service.GetReplicationStatus("DEV").Replication.status);
            Assert.True(_service.DeployReplication("DEV").IsSuccess);
            Assert.Equal("class Parser {}\n", File.ReadAllText(Path.Combine(target, "Fw/src/Parser.cs")));
            Assert.Equal("Deployed", _service.ListReplications().Single().status);
        }

        [Fact]
        public void ElementsAreAddedCheckedOutMovedAndRemoved()
        {
            // A file written straight into the workspace is unknown to the client and reported as
            // !WLMCreate until AddElement declares it.
            File.WriteAllText(Dev("Fw/src/Lexer.cs"), "class Lexer {}\n");
            Assert.Equal(new[] { Dev("Fw/src/Lexer.cs") }, Findings("!WLMCreate"));
            _service.AddElement(Dev("Fw/src/Lexer.cs"));
            _service.Checkout(Dev("Fw/src/Parser.cs"), false);
            // The move target is relative to the workspace root, unlike the full source path.
            _service.MoveElement(Dev("Fw/readme.txt"), "Fw/README.txt", false);
            _service.RemoveElement(Dev("Fw/src/Parser.cs"), false);
            // Checking out a path the client does not hold throws.
            Assert.Throws<Exception>(() => _service.Checkout(Dev("Fw/src/Nothing.cs"), false));

            Assert.Empty(Findings("!WLMCreate"));
            Assert.True(File.Exists(Dev("Fw/README.txt")));
            // Each predicate must match exactly one change: one with a creation id and new
            // content, one deleted, and one neither deleted nor carrying new content.
            var pending = Pending(_service);
            Assert.Single(pending, c => !string.IsNullOrEmpty(c.creationId) && c.HasNewContent);
            Assert.Single(pending, c => c.Deleted);
            Assert.Single(pending, c => !c.Deleted && !c.HasNewContent);
        }

        [Fact]
        public void CheckinTakesThePendingChangesAndIsATransaction()
        {
            // A checkout alone, with the content unchanged, already counts as one pending change.
            // The check-in clears it and records one transaction of type checkin.
            _service.Checkout(Dev("Fw/src/Parser.cs"), false);
            Assert.Single(Pending(_service));
            Assert.True(_service.Checkin("DEV").IsSuccess);
            Assert.Empty(Pending(_service));
            Assert.Equal(new[] { "checkin" }, _service.ListTransactions("DEV").Transactions.Select(t => t.type));
        }

        [Fact]
        public void PromoteDeliversToTheParentWhereSimulatePromoteOnlyLists()
        {
            // After DEV's check-in, the simulation lists one content change while INT's file keeps
            // its old text. Only Promote writes it into INT, after which the simulation reports no
            // intents (null, not an empty list).
            Change("DEV", Dev("Fw/src/Parser.cs"), "class Parser { int line; }\n");
            var listed = (WLMDisplayIntentsResponseDetails)_service.SimulatePromote("DEV").Response.ResponseDetails;
            Assert.Equal("content", listed.IntentSOSOChgs.Single().SOSOChgs.Single().SoftObjChange.Single().changeType);
            Assert.Equal("class Parser {}\n", File.ReadAllText(Path.Combine(_int, "Fw/src/Parser.cs")));

            Assert.True(_service.Promote("DEV").IsSuccess);
            Assert.Equal("class Parser { int line; }\n", File.ReadAllText(Path.Combine(_int, "Fw/src/Parser.cs")));
            Assert.Null(((WLMDisplayIntentsResponseDetails)_service.SimulatePromote("DEV").Response.ResponseDetails).IntentSOSOChgs);
        }

        [Fact]
        public void SynchronizeBringsTheParentsChanges()
        {
            // The change is checked in on INT, DEV's parent. Synchronize copies it into DEV, and
            // with no local edit no merge is left.
            Change("INT", Path.Combine(_int, "Fw/readme.txt"), "Parser framework, v2\n");
            Assert.True(_service.Synchronize("DEV").IsSuccess);
            Assert.Equal("Parser framework, v2\n", File.ReadAllText(Dev("Fw/readme.txt")));
            Assert.Empty(_service.ListMerges("DEV").Merges);
        }

        [Fact]
        public void ChangesMadeHereAndInTheParentWaitAsAMergeUntilSolved()
        {
            // The same file is changed on INT and on DEV, where it is checked out but not checked
            // in, so synchronizing leaves one content merge.
            Change("INT", Path.Combine(_int, "Fw/readme.txt"), "from INT\n");
            _service.Checkout(Dev("Fw/readme.txt"), false);
            File.WriteAllText(Dev("Fw/readme.txt"), "from DEV\n");
            _service.Synchronize("DEV");
            var merge = _service.ListMerges("DEV").Merges.Single();
            Assert.Equal("content", merge.type);

            // The merge sides arrive as a zip at a random path; once extracted, theirs/ holds
            // INT's version. The solution is written to its own file and handed in with task T1,
            // after which no merge remains and DEV's file holds that text.
            var files = new FileService();
            var archive = files.GetRandomFileName("zip");
            var sides = TestEnvironment.NewFolder("merge");
            Assert.True(_service.GetContentMerge("DEV", merge.soId, archive).IsSuccess);
            files.ExtractToDirectory(archive, sides);
            Assert.Equal("from INT\n", File.ReadAllText(Path.Combine(sides, "theirs/readme.txt")));
            var solution = Path.Combine(sides, "solution.txt");
            File.WriteAllText(solution, "from both\n");
            Assert.True(_service.SolveContentMergeWithTask("DEV", merge.soId, solution, "T1").IsSuccess);
            Assert.Empty(_service.ListMerges("DEV").Merges);
            Assert.Equal("from both\n", File.ReadAllText(Dev("Fw/readme.txt")));
        }

        [Fact]
        public void CheckFindsFilesChangedOutsideTheClient()
        {
            // Three edits are made without the client, each found under its own code: an empty new
            // file, a deleted known file and a changed known file.
            File.WriteAllText(Dev("Fw/src/Lexer.cs"), "");
            File.Delete(Dev("Fw/readme.txt"));
            File.WriteAllText(Dev("Fw/src/Parser.cs"), "changed\n");
            Assert.Equal(new[] { Dev("Fw/src/Lexer.cs") }, Findings("!WLMCreate"));
            Assert.Equal(new[] { Dev("Fw/readme.txt") }, Findings("!WLMDelete"));
            Assert.Equal(new[] { Dev("Fw/src/Parser.cs") }, Findings("!WLMModified"));
        }

        [Fact]
        public void FileVersionsAreExtractedWithTheirPaths()
        {
            // After one check-in the file has two versions. Each entry's Name is the path of an
            // extracted copy, listed from first to last.
            Change("DEV", Dev("Fw/readme.txt"), "second\n");
            var versions = _service.ListFileVersions(Dev("Fw/readme.txt"));
            Assert.Equal(new[] { "Parser framework\n", "second\n" }, versions.Select(v => File.ReadAllText(v.Name)));
        }

        [Fact]
        public void TasksAreBoundToTheWorkspaceAndUnbound()
        {
            _service.AddBoundTask("DEV", "T1");
            Assert.Equal(new[] { "T1" }, _service.ListBoundTask("DEV").Select(t => t.id));
            _service.RemoveBoundTask("DEV", "T1");
            Assert.Empty(_service.ListBoundTask("DEV"));
            // Unbinding a task that is no longer bound throws.
            Assert.Throws<Exception>(() => _service.RemoveBoundTask("DEV", "T1"));
        }

        [Fact]
        public void IntentsOfTheCommitAreMadeBoundAndPromoted()
        {
            // DEV is made the engine's current workspace first, since the intent and the check-in
            // below run against WsManager.Instance.CurrentWorkspace.
            OpenDev();
            WlmCommands.WlmAddBoundTask("DEV", "T1");
            // PopulateBoundTasks fills the shared object manager and WsManager's task list with
            // the bound tasks, which the next lines check.
            WlmCommands.PopulateBoundTasks(null);
            var task = WlmObjectManager.Instance.GetObject("T1");
            Assert.IsType<WlmTask>(task);
            Assert.Contains("T1", WsManager.Instance.TaskList);

            var intent = new WlmIntent("Parser work");
            // Returns 0 on success and fills the intent passed by ref, linking it to the task
            // object the manager already holds.
            Assert.Equal(0, WlmCommands.wlm_mk_intent("T1", "DEV", "Parser work", ref intent));
            Assert.Same(task, intent.RelatedTask);
            Assert.Contains(intent, WlmObjectManager.Instance.GetObjects<WlmIntent>());
            _service.Checkout(Dev("Fw/src/Parser.cs"), false);
            // With true, the pending check-ins are returned as XML while they stay pending. The
            // single check-in carries the intent's id as its delivery id.
            var pending = (WLMClientCheckins)new XmlSerializer(typeof(WLMClientCheckins)).Deserialize(
                new StringReader(WlmCommands.CheckInWorkingFolder(WsManager.Instance.CurrentWorkspace, true)));
            Assert.Equal(intent.Id, pending.WLMClientCheckin.Single().wlmDeliveryId);

            // The real check-in must return 0. The promotion run with -simul then only describes
            // its intents, naming this one by comment and task.
            Assert.Equal(0, ALMEngineServices.Instance.Checkin());
            Assert.Equal(0, WlmCommands.wlm_promote(WsManager.Instance.CurrentWorkspace, "-simul", null, out var result));
            var response = (WLMResponse)new XmlSerializer(typeof(WLMResponse)).Deserialize(new StringReader(result));
            var promoted = ((WLMDisplayIntentsResponseDetails)response.ResponseDetails).IntentSOSOChgs.Single().WLMIntent;
            Assert.Equal(new[] { "Parser work", "T1" }, new[] { promoted.comment, promoted.task.id });
        }

        // ----------------------------------------------- ALM engine (WLMProvider)

        private void OpenDev()
        {
            // The workspace object gets DEV's id and folder; ChangeWorkspace returns 0 once the
            // client has switched.
            var workspace = new WlmWorkspace("DEV") { Id = "DEV", ProjectionDirectory = _dev };
            Assert.Equal(0, ALMEngineServices.Instance.ChangeWorkspace(workspace));
        }

        /// <summary>
        /// Runs the command and returns the ALM events it sent.
        /// </summary>
        private static List<AlmActionEventArgs> Events(Func<bool> command)
        {
            // Events are gathered through the shared AlmEventManager. The handler is removed in
            // finally so a failing command does not leave it attached for later tests.
            var events = new List<AlmActionEventArgs>();
            // Each after-event is cast to AlmActionEventArgs; an event of another type makes the
            // handler throw.
            EventHandler<AlmAfterEventArgs> onEvent = (sender, e) => events.Add((AlmActionEventArgs)e);
            AlmEventManager.Instance().AfterAlmCommand += onEvent;
            try
            {
                Assert.True(command());
            }
            finally
            {
                AlmEventManager.Instance().AfterAlmCommand -= onEvent;
            }
            return events;
        }

        [Fact]
        public void ChangeWorkspaceSwitchesOnlyWhenTheClientDoes()
        {
            // An unknown workspace gives 1 and leaves CurrentWorkspacePath unchanged, even though
            // INT's folder was supplied.
            Assert.Equal(1, ALMEngineServices.Instance.ChangeWorkspace(new WlmWorkspace("NOPE") { Id = "NOPE", ProjectionDirectory = _int }));
            Assert.NotEqual(_int, CatToolServices.Instance.CurrentWorkspacePath);
            OpenDev();
            Assert.Equal(_dev, CatToolServices.Instance.CurrentWorkspacePath);
            Assert.Equal("DEV", WsManager.Instance.CurrentWorkspace.Name);
        }

        [Fact]
        public void ElementStatusTellsCheckedInAndCheckedOutElements()
        {
            OpenDev();
            _service.Checkout(Dev("Fw/src/Parser.cs"), false);
            // The refresh fills _ALMDico, keyed by workspace-relative paths with backslashes.
            ALMEngineServices.Instance.RefreshLsOutDictionary();
            var statuses = ALMEngineServices.Instance._ALMDico;
            Assert.Equal(ALMSourceControlStatus.scsCheckedIn, statuses[@"Fw\readme.txt"]);
            Assert.Equal(ALMSourceControlStatus.scsCheckedOut, statuses[@"Fw\src\Parser.cs"]);
            // The two files, and the folders Fw and Fw\src that hold them.
            Assert.Equal(4, statuses.Count);
            // The single pending change's id is also known to the object manager as a software
            // object.
            Assert.IsType<WlmSoftwareObject>(WlmObjectManager.Instance.GetObject(Pending(_service).Single().id));
        }

        [Fact]
        public void DeclareAsksTheTypeOfAnUnknownExtension()
        {
            OpenDev();
            File.WriteAllText(Dev("Fw/src/Lexer.cs"), "");
            File.WriteAllText(Dev("Fw/grammar.ebnf"), "");
            // A relative path with a known extension is declared without a dialog and raises
            // exactly one ALMMKELEM event. An unknown extension opens AdlMkElemDlg, which
            // ModalWatcher catches. Both files end up as created elements.
            Assert.Equal(AlmCommands.ALMMKELEM, Events(() => ALMEngineUI.ALMmkelem_UI(@"Fw\src\Lexer.cs")).Single().AlmCmdId);
            using (var watcher = new ModalWatcher())
            {
                Events(() => ALMEngineUI.ALMmkelem_UI(Dev("Fw/grammar.ebnf")));
                Assert.IsType<AdlMkElemDlg>(watcher.Forms.Single());
            }
            Assert.Equal(2, Pending(_service).Count(c => !string.IsNullOrEmpty(c.creationId)));
        }

        [Fact]
        public void MoveMovesTheElementInTheWorkspace()
        {
            OpenDev();
            // On success the command returns the new relative path. The event's ElementPath joins
            // the old full path and the new relative path with a semicolon. Moving the old path
            // again, now that it is gone, returns an empty string.
            var moved = Events(() => ALMEngineUI.ALMmv_UI(Dev("Fw/readme.txt"), "Fw/doc/readme.txt") == "Fw/doc/readme.txt");
            Assert.Equal(Dev("Fw/readme.txt") + ";Fw/doc/readme.txt", moved.Single().ElementPath);
            Assert.True(File.Exists(Dev("Fw/doc/readme.txt")));
            Assert.Equal("", ALMEngineUI.ALMmv_UI(Dev("Fw/readme.txt"), "Fw/again.txt"));
        }

        [Fact]
        public void RemoveMarksTheElementAndRestoreTakesItBack()
        {
            OpenDev();
            // The false flag marks the element removed; true takes the removal back, leaving
            // nothing pending.
            Events(() => ALMEngineUI.ALMrm_UI(Dev("Fw/readme.txt"), false));
            Assert.True(Pending(_service).Single().Deleted);
            Events(() => ALMEngineUI.ALMrm_UI(Dev("Fw/readme.txt"), true));
            Assert.Empty(Pending(_service));
        }

        [Fact]
        public void ForgetChangesRestoresTheCheckedInContent()
        {
            OpenDev();
            _service.Checkout(Dev("Fw/readme.txt"), false);
            File.WriteAllText(Dev("Fw/readme.txt"), "lost\n");
            // Puts back the checked-in text and drops the checkout; a second call, with nothing
            // left to forget, returns false.
            Events(() => ALMEngineUI.ALMforgetchange_UI(Dev("Fw/readme.txt"), ""));
            Assert.Equal("Parser framework\n", File.ReadAllText(Dev("Fw/readme.txt")));
            Assert.Empty(Pending(_service));
            Assert.False(ALMEngineUI.ALMforgetchange_UI(Dev("Fw/readme.txt"), ""));
        }

        [Fact]
        public void PrivateFilesAreLeftOutOfTheCheckAndRemoved()
        {
            OpenDev();
            File.WriteAllText(Dev("Fw/local.txt"), "mine\n");
            // A file made private is not reported by the check, and removing it as private deletes
            // it from disk.
            Events(() => ALMEngineUI.ALMmkpriv_UI(Dev("Fw/local.txt"), ""));
            Assert.Empty(Findings("!WLMCreate"));
            Events(() => ALMEngineUI.ALMrmpriv_UI(Dev("Fw/local.txt")));
            Assert.False(File.Exists(Dev("Fw/local.txt")));
        }

        /// <summary>
        /// A service provider whose every lookup throws, so the engine's check-in meets an
        /// exception.
        /// </summary>
        private sealed class BrokenHost : IServiceProvider
        {
            public object GetService(Type serviceType)
            {
                throw new InvalidOperationException("no host");
            }
        }

        [Fact]
        public void CheckinFailsOnAnErrorOfTheClientOrAnException()
        {
            OpenDev();
            _service.Checkout(Dev("Fw/readme.txt"), false);
            // The shared provider is set to BrokenHost and reset to null in finally. The check-in
            // returns 1 while it is set, 0 once it is gone, and 1 again after the client
            // disconnects.
            CatToolServices.Instance.ServiceProvider = new BrokenHost();
            try
            {
                Assert.Equal(1, ALMEngineServices.Instance.Checkin());
            }
            finally
            {
                CatToolServices.Instance.ServiceProvider = null;
            }
            Assert.Equal(0, ALMEngineServices.Instance.Checkin());
            Assert.Empty(Pending(_service));
            _service.Disconnect();
            Assert.Equal(1, ALMEngineServices.Instance.Checkin());
        }
    }
}
