/*
 * Drives the ALM info pane and its workspace UI service through reflection against a fresh
 * workspace session, then checks both the pane's trees and the effects on files and on the WLM
 * client. The constructor points Visual Studio services at recording proxies and installs a
 * WinForms synchronization context. It then switches the engine to DEV and opens the one workspace
 * the open view offers, so every test starts with the pane already bound. Tests set the tree
 * selection, invoke handlers by name, read root nodes through Member, and inspect Fake.Calls for
 * what reached the IDE. Dispose detaches the service provider and empties the call log that all
 * tests share.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell.Interop;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSDialog;
using QuavaNex.VisualStudio.CATWSInterop;
using QuavaNex.VisualStudio.Common.Foundation.Services;
using QuavaNex.VisualStudio.Common.Package.Services;
using QuavaNex.VisualStudio.IDE.Package.Shell.Views.ObjectBrowser;
using QuavaNex.VisualStudio.Wlm.Application.Services;
using QuavaNex.VisualStudio.Wlm.Business.Services;
using QuavaNex.VisualStudio.Wlm.Infrastructure.Dto;
using QuavaNex.VisualStudio.Wlm.Infrastructure.Services;
using QuavaNex.VisualStudio.Wlm.Package.Services;
using QuavaNex.VisualStudio.WLMModel;
using QuavaNex.VisualStudio.WLMProvider;
using QuavaNex.VisualStudio.WLMProvider.Services;
using QuavaNex.VisualStudio.WLMProvider.Views;
using QuavaNex.VisualStudio.WLMView;
using Xunit;

namespace QuavaNex.VisualStudio.Tests
{
    /// <summary>
    /// The ALM helper pane (WLMProvider) and the workspace UI service that gives it, on the forge service
    /// over the stand-in of the WLM client (stubs/wlm) with a fresh state a test: jdoe works in DEV,
    /// whose parent is INT. Visual Studio is a fake that records the calls made to it.
    /// </summary>
    public class AlmPaneTests : IDisposable
    {
        /// <summary>
        /// Used by Member, Click and DoubleClick so that private handlers, fields and properties of
        /// the pane are found as well as public ones.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        /// <summary>
        /// An interface of Visual Studio: each call is recorded, and the interfaces it gives (as
        /// results or out arguments) are fakes too.
        /// </summary>
        internal sealed class Fake : RealProxy
        {
            /// <summary>
            /// Static and shared by every proxy and every test, so Dispose must clear it. Each
            /// entry is the method name followed by the in-arguments joined by spaces, e.g.
            /// "OpenFile &lt;path&gt; &lt;viewKind&gt;". Tests split an entry on spaces and take
            /// token 1 as the path.
            /// </summary>
            public static readonly List<string> Calls = new List<string>();

            /// <summary>
            /// The methods that answer true (others answer their type's default).
            /// </summary>
            public static readonly HashSet<string> True = new HashSet<string>();

            /// <summary>
            /// Private so that instances only come out of Of as transparent proxies.
            /// </summary>
            private Fake(Type type) : base(type)
            {
            }

            /// <summary>
            /// The returned object can be cast to the given interface type, and every call on it
            /// lands in Invoke.
            /// </summary>
            public static object Of(Type type)
            {
                return new Fake(type).GetTransparentProxy();
            }

            public override IMessage Invoke(IMessage message)
            {
                var call = (IMethodCallMessage)message;
                var method = (MethodInfo)call.MethodBase;
                // Recorded before the result is built, so calls whose result the caller ignores
                // still appear in the log.
                Calls.Add(method.Name + " " + string.Join(" ", call.InArgs));
                var args = call.Args;
                var parameters = method.GetParameters();
                // Out and ref parameters of interface type get fresh fakes. That is how a pane
                // obtained through an IVsOutputWindow out argument ends up logging its own
                // OutputString calls.
                for (var i = 0; i < args.Length; i++)
                    if (parameters[i].ParameterType.IsByRef && parameters[i].ParameterType.GetElementType().IsInterface)
                        args[i] = Of(parameters[i].ParameterType.GetElementType());
                var type = method.ReturnType;
                // The result is chosen in this order: an interface gets a new fake; a method named
                // in True gets true; any other value type except void gets its default (0, false);
                // everything else gets null, including strings.
                var result = type.IsInterface ? Of(type) : True.Contains(method.Name) ? true : type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
                // The args array, now holding any fakes placed in it, goes back as the out
                // arguments so the caller sees them.
                return new ReturnMessage(result, args, args.Length, call.LogicalCallContext, call);
            }
        }

        /// <summary>
        /// Answers DTE with a DTE2 fake, so casts to the newer interface succeed, and
        /// SVsOutputWindow with an IVsOutputWindow fake. Every other service gets null.
        /// </summary>
        private sealed class Host : IServiceProvider
        {
            public object GetService(Type serviceType)
            {
                if (serviceType == typeof(EnvDTE.DTE))
                    return Fake.Of(typeof(EnvDTE80.DTE2));
                return serviceType == typeof(SVsOutputWindow) ? Fake.Of(typeof(IVsOutputWindow)) : null;
            }
        }

        /// <summary>
        /// The same client object backs the forge service and the tests, which call it directly to
        /// set up server-side state before clicking in the pane.
        /// </summary>
        private readonly WlmClientLegacyService _data = new WlmClientLegacyService(new FileService());
        private readonly ForgeService _forge;
        private readonly WlmWorkspaceUIService _service;
        private readonly AlmInfoPaneControl _pane;
        /// <summary>
        /// Projection directories of DEV (the session's own) and of its parent INT.
        /// </summary>
        private readonly string _dev, _int;

        public AlmPaneTests()
        {
            // The new session's path is DEV's directory; INT's path is read from the client
            // afterwards.
            _dev = TestEnvironment.NewWlmSession();
            _int = WlmCommands.WlmDescribeWorkspace("INT").Workspace.path;
            // Must be set before the workspace is opened, because the IDE calls made during
            // opening go through this provider.
            CatToolServices.Instance.ServiceProvider = new Host();
            // Gives callbacks that the pane posts back a WinForms context on the test thread.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            // ChangeWorkspace returns 0 on success; any other value fails the constructor and so
            // the whole test.
            Assert.Equal(0, ALMEngineServices.Instance.ChangeWorkspace(new WlmWorkspace("DEV") { Id = "DEV", ProjectionDirectory = _dev }));
            // Every workspace name resolves to DEV's directory, with an empty third argument.
            WsIdManager.Instance.GetWsInfo = name => new WsInfo(name, _dev, "");
            _forge = new ForgeService(_data, new FileService());
            _service = new WlmWorkspaceUIService(new MessageService(), new WlmCredentialService(), _forge);
            // As the open-workspace wizard does: the user picks a workspace of the frame.
            _service.OpenWorkspace(((ALMOpenFrame)_service.OpenView).Workspaces.Single());
            // The pane is reached through the interface's View property, the same object the first
            // test compares with ScmView.
            _pane = (AlmInfoPaneControl)((ISourceCodeManagementUIService)_service).View;
        }

        public void Dispose()
        {
            // Leaves no provider behind for code run by later tests.
            CatToolServices.Instance.ServiceProvider = null;
            Fake.Calls.Clear();
        }

        private string Dev(string path)
        {
            return Path.Combine(_dev, path);
        }

        private string Int(string path)
        {
            return Path.Combine(_int, path);
        }

        private T Member<T>(string name)
        {
            // Tries a property first, then a field. If neither exists, GetField returns null and
            // the GetValue call throws.
            var property = typeof(AlmInfoPaneControl).GetProperty(name, Any);
            return (T)(property != null ? property.GetValue(_pane) : typeof(AlmInfoPaneControl).GetField(name, Any).GetValue(_pane));
        }

        private TreeNode Root(string name)
        {
            // For example, Root("Commit") reads CommitRootTreeNode.
            return Member<TreeNode>(name + "RootTreeNode");
        }

        /// <summary>
        /// Selects the nodes and runs the handler of the pane.
        /// </summary>
        private void Click(string handler, params TreeNode[] selection)
        {
            // With an empty selection the tree keeps whatever was selected before.
            if (selection.Length > 0)
                Member<CatTreeView>("MainTreeView").SelectedNodes = selection.ToList();
            // Called with a null sender and empty arguments, as a button click would. An exception
            // inside the handler reaches the test wrapped in TargetInvocationException.
            typeof(AlmInfoPaneControl).GetMethod(handler, Any).Invoke(_pane, new object[] { null, EventArgs.Empty });
        }

        private void DoubleClick(TreeNode node)
        {
            // Simulates a left-button double click (click count 2) at 0,0 on the given node.
            typeof(AlmInfoPaneControl).GetMethod("MainTreeView_NodeMouseDoubleClick", Any)
                .Invoke(_pane, new object[] { null, new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 2, 0, 0) });
        }

        private void Change(string file, string content)
        {
            // Checks the file out before writing, so the client records the edit as a pending
            // change.
            _data.Checkout(file, false);
            File.WriteAllText(file, content);
        }

        /// <summary>
        /// Binds T1 to DEV and makes the intent that DEV's next changes are made for.
        /// </summary>
        private void MakeIntent()
        {
            // The task is bound and the bound tasks are reloaded before the intent is made, so
            // wlm_mk_intent can find T1; it returns 0 on success.
            _data.AddBoundTask("DEV", "T1");
            WlmCommands.PopulateBoundTasks(null);
            var intent = new WlmIntent("Parser work");
            Assert.Equal(0, WlmCommands.wlm_mk_intent("T1", "DEV", "Parser work", ref intent));
        }

        private static void EndSessionOnTheServer()
        {
            // Disconnects through a DOS command, so later client calls fail with a not-connected
            // error.
            CatToolServices.Instance.ExecuteDosCommand(new CatDosCommand("ALM", "wlm_disconnect", ""));
        }

        [Fact]
        public void TheServiceGivesOnePaneThatAnOpenedWorkspaceResets()
        {
            Assert.Same(_pane, _service.ScmView);
            Assert.Equal(_dev, _forge.CurrentWorkspace.Path);
            // A stale node that the open event must remove.
            Root("Commit").Nodes.Add("stale");
            // Fires the after-event of opening DEV, which the pane answers by clearing the Commit
            // root.
            AlmEventManager.Instance().SendAfterEvent(new AlmActionEventArgs("", AlmCommands.ALMOPENWS, "DEV", 0));
            Assert.Empty(Root("Commit").Nodes);
        }

        [Fact]
        public void TheCheckListsWhatChangedOutsideAndEachListPutsItRight()
        {
            // Three outside edits: a new file unknown to ALM, a deleted tracked file, and a
            // tracked file changed without checkout.
            File.WriteAllText(Dev("Fw/src/Lexer.cs"), "class Lexer {}\n");
            File.Delete(Dev("Fw/readme.txt"));
            File.WriteAllText(Dev("Fw/src/Parser.cs"), "changed\n");
            Click("CheckBtn_Click");
            var check = Root("Check");
            // The check groups entries in this order: unknown files, then changed files, then
            // removed files. The changed entry carries its path in Tag rather than Text.
            Assert.Equal("Fw/src/Lexer.cs", check.Nodes[0].Nodes.Cast<TreeNode>().Single().Text);
            Assert.Equal("Fw/src/Parser.cs", check.Nodes[1].Nodes.Cast<TreeNode>().Single().Tag);
            Assert.Equal("Fw/readme.txt", check.Nodes[2].Nodes.Cast<TreeNode>().Single().Text);

            // Adding the unknown file creates exactly one pending change with a creation id.
            Click("AddToAlm_Click", check.Nodes[0].Nodes[0]);
            Assert.Single(WlmClientTests.Pending(_data), c => !string.IsNullOrEmpty(c.creationId));
            Click("UnRm_Click", check.Nodes[2].Nodes[0]);
            Assert.Equal("Parser framework\n", File.ReadAllText(Dev("Fw/readme.txt")));
            // The watcher answers the confirmation dialog that restoring raises.
            using (new ModalWatcher())
                Click("Restore_Click", check.Nodes[1].Nodes[0]);
            Assert.Equal("class Parser {}\n", File.ReadAllText(Dev("Fw/src/Parser.cs")));
            // A second check after all three repairs must leave every group empty.
            Click("CheckBtn_Click");
            Assert.All(check.Nodes.Cast<TreeNode>(), n => Assert.Empty(n.Nodes));
        }

        [Fact]
        public void PendingChangesShowEachObjectUnderItsIntentAndItsHistoryOpensTheChosenVersion()
        {
            MakeIntent();
            Change(Dev("Fw/src/Parser.cs"), "class Parser { int v2; }\n");
            // Checking in v2 leaves the file with two versions on the server, plus v3 pending.
            Assert.True(_data.Checkin("DEV").IsSuccess);
            Change(Dev("Fw/src/Parser.cs"), "class Parser { int v3; }\n");
            Click("SCommit_Click");
            // SCommit saves all open documents through the IDE before listing the pending changes.
            Assert.Contains("ExecuteCommand File.SaveAll ", Fake.Calls);
            var parser = Root("Commit").Nodes.Cast<TreeNode>().Single();
            var task = WlmObjectManager.Instance.GetObject("T1").Title;
            // The single child under the file reads intent name, task title in brackets, then the
            // change kind.
            Assert.Equal("Parser work [" + task + "] (Modified)", parser.Nodes.Cast<TreeNode>().Single().Text);

            Func<Form, DialogResult> pickFirst = form =>
            {
                // Picks the first version, so the opened file must hold the original content.
                form.Controls.OfType<ListBox>().Single().SelectedItem = "Parser_v1.cs";
                return DialogResult.OK;
            };
            using (var watcher = new ModalWatcher(pickFirst))
            {
                Click("History_Click", parser);
                Assert.IsType<SelectionDlg>(watcher.Forms.Single());
            }
            // Token 1 of the last OpenFile call is the path of the version file that was opened.
            var opened = Fake.Calls.Last(c => c.StartsWith("OpenFile ")).Split(' ')[1];
            Assert.Equal("class Parser {}\n", File.ReadAllText(opened));
        }

        [Fact]
        public void ThePendingListShowsAFileDeclaredSinceTheLastStatusUnderItsIntent()
        {
            // The model forgets the objects of earlier tests, whose ids the new element may take.
            WlmObjectManager.Instance.Clear();
            MakeIntent();
            File.WriteAllText(Dev("Fw/notes.txt"), "notes\n");
            _data.AddElement(Dev("Fw/notes.txt"));
            Change(Dev("Fw/readme.txt"), "v2\n");
            Click("SCommit_Click");
            var task = WlmObjectManager.Instance.GetObject("T1").Title;
            // Files appear with backslash paths, each with a single child that names the intent,
            // the task title and Created or Modified.
            Assert.Equal(new[] { @"Fw\notes.txt: Parser work [" + task + "] (Created)", @"Fw\readme.txt: Parser work [" + task + "] (Modified)" },
                Root("Commit").Nodes.Cast<TreeNode>().Select(n => n.Text + ": " + n.Nodes[0].Text));
        }

        [Fact]
        public void TheHistoryOfAFileWithThreeVersionsOffersThemAll()
        {
            // Two check-ins on top of the initial version give three versions.
            foreach (var version in new[] { "v2\n", "v3\n" })
            {
                Change(Dev("Fw/readme.txt"), version);
                Assert.True(_data.Checkin("DEV").IsSuccess);
            }
            var offered = new List<object>();
            Func<Form, DialogResult> pickSecond = form =>
            {
                var list = form.Controls.OfType<ListBox>().Single();
                offered.AddRange(list.Items.Cast<object>());
                list.SelectedItem = "readme_v2.txt";
                return DialogResult.OK;
            };
            using (new ModalWatcher(pickSecond))
                Click("History_Click", new TreeNode(@"Fw\readme.txt"));
            // Sorted here, so the order in the dialog does not matter.
            Assert.Equal(new[] { "readme_v1.txt", "readme_v2.txt", "readme_v3.txt" }, offered.OrderBy(o => o));
            var opened = Fake.Calls.Last(c => c.StartsWith("OpenFile ")).Split(' ')[1];
            Assert.Equal("v2\n", File.ReadAllText(opened));
        }

        [Fact]
        public void CommitChecksTheIntentsChangesInAndClearsThePendingList()
        {
            MakeIntent();
            Change(Dev("Fw/readme.txt"), "Parser framework, v2\n");
            Root("Commit").Nodes.Add("listed");
            // Answers Yes to the commit confirmation.
            using (new ModalWatcher(form => DialogResult.Yes))
                _service.Commit();
            Assert.Empty(WlmClientTests.Pending(_data));
            // Exactly one transaction, a check-in, results from the commit.
            Assert.Equal(new[] { "checkin" }, _data.ListTransactions("DEV").Transactions.Select(t => t.type));
            Assert.Empty(Root("Commit").Nodes);
        }

        [Fact]
        public void CommitStopsOnChangesOfNoIntentAndWhenTheServerRefusesTheCheckin()
        {
            Change(Dev("Fw/readme.txt"), "v2\n");
            using (var watcher = new ModalWatcher())
            {
                _service.Commit();
                // Changes under no intent are refused with this message only, and nothing is
                // checked in.
                Assert.Equal(new[] { "Nothing to commit" }, watcher.Messages);
            }

            MakeIntent();
            Change(Dev("Fw/src/Parser.cs"), "v2\n");
            Root("Commit").Nodes.Add("listed");
            // Ends the session just before the pane's command runs, so the check-in is refused.
            // The handler is removed in finally because the event manager is a shared instance.
            EventHandler<AlmEventArgs> endSession = (sender, e) => EndSessionOnTheServer();
            AlmEventManager.Instance().BeforeAlmCommand += endSession;
            try
            {
                _service.Commit();
            }
            finally
            {
                AlmEventManager.Instance().BeforeAlmCommand -= endSession;
            }
            // A refused commit leaves the pending list as it was.
            Assert.Single(Root("Commit").Nodes);
            // The client's refusal is told in the ALM output pane.
            Assert.Contains(Fake.Calls, c => c.StartsWith("OutputString ") && c.Contains("WLM - 0200 Not connected"));
            // Reconnects so the pending changes can be read again: both readme and Parser are
            // still pending.
            _data.Connect("jdoe", "jdoe-pwd", "http://127.0.0.1/wlm");
            Assert.Equal(2, WlmClientTests.Pending(_data).Count);
        }

        [Fact]
        public void SynchronizeBringsTheParentsChangesAndRefreshesTheReplication()
        {
            Change(Int("Fw/readme.txt"), "from INT\n");
            Assert.True(_data.Checkin("INT").IsSuccess);
            // A running replication lets the test see that Synchronize refreshes it in Syncs mode
            // and Refresh(Complete) in Complete mode.
            Assert.True(_data.StartReplication("DEV", "nightly", TestEnvironment.NewFolder("replica")).IsSuccess);
            _service.Synchronize();
            Assert.Equal("from INT\n", File.ReadAllText(Dev("Fw/readme.txt")));
            Assert.Equal("Refreshed Syncs", _data.GetReplicationStatus("DEV").Replication.status);
            _service.Refresh(RefreshMode.Complete);
            Assert.Equal("Refreshed Complete", _data.GetReplicationStatus("DEV").Replication.status);
        }

        /// <summary>
        /// Answers the conflict dialog: the merged content, the parent's path, or the removal.
        /// </summary>
        private DialogResult Solve(Form form)
        {
            // Searched recursively. A check box stands for removal and is cleared; any other
            // control takes the merged text for readme, or otherwise the path under the parent's
            // new folder.
            var solution = form.Controls.Find("Solution", true).FirstOrDefault();
            if (solution is CheckBox)
                ((CheckBox)solution).Checked = false;
            else if (solution != null)
                solution.Text = form.Text.Contains("readme") ? "merged\n" : Dev("Fw/doc/notes.txt");
            return DialogResult.OK;
        }

        [Fact]
        public void ConflictsOfEachKindAreListedAndSolved()
        {
            // Notes is created in DEV and promoted so INT has it. INT then edits readme, moves
            // notes and removes Parser while DEV edits all three, which gives one conflict of each
            // kind.
            File.WriteAllText(Dev("Fw/notes.txt"), "notes\n");
            _data.AddElement(Dev("Fw/notes.txt"));
            Assert.True(_data.Checkin("DEV").IsSuccess);
            Assert.True(_data.Promote("DEV").IsSuccess);
            Change(Int("Fw/readme.txt"), "from INT\n");
            _data.MoveElement(Int("Fw/notes.txt"), "Fw/doc/notes.txt", false);
            _data.RemoveElement(Int("Fw/src/Parser.cs"), false);
            Assert.True(_data.Checkin("INT").IsSuccess);
            Change(Dev("Fw/readme.txt"), "from DEV\n");
            Change(Dev("Fw/notes.txt"), "my notes\n");
            Change(Dev("Fw/src/Parser.cs"), "class Parser { int mine; }\n");
            _data.AddBoundTask("DEV", "T1");
            using (var watcher = new ModalWatcher())
            {
                _service.Synchronize();
                // Synchronize refuses while conflicts exist and does nothing else.
                Assert.Equal(new[] { "Can not synchronize. You need to solve your conflicts first." }, watcher.Messages);
            }

            Click("ListConflicts_Click");
            var merges = Root("Merge");
            // The conflict list fills asynchronously, so the test pumps until three nodes are
            // present.
            Assert.True(TestEnvironment.Pump(() => merges.Nodes.Count == 3));
            Assert.Equal(new[] { "Add/Remove Conflict detected on Parser.cs", "Content conflict detected on readme.txt", "Move conflict detected on notes.txt" },
                merges.Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(t => t));
            using (new ModalWatcher(Solve))
                foreach (var node in merges.Nodes.Cast<TreeNode>().ToList())
                {
                    // The first item of each conflict's context menu opens its solving dialog,
                    // which Solve answers.
                    node.ContextMenuStrip.Items[0].PerformClick();
                    Assert.True(TestEnvironment.Pump(() => !merges.Nodes.Contains(node)));
                }
            Assert.Empty(_data.ListMerges("DEV").Merges);
            Assert.Equal("merged\n", File.ReadAllText(Dev("Fw/readme.txt")));
            Assert.True(File.Exists(Dev("Fw/doc/notes.txt")));
            // Keeping the parent's removal of Parser leaves one pending deletion.
            Assert.Single(WlmClientTests.Pending(_data), c => c.Deleted);
        }

        [Fact]
        public void ASolutionTheServerRefusesLeavesTheConflictListed()
        {
            Change(Int("Fw/readme.txt"), "from INT\n");
            Assert.True(_data.Checkin("INT").IsSuccess);
            Change(Dev("Fw/readme.txt"), "from DEV\n");
            _data.Synchronize("DEV");
            _data.AddBoundTask("DEV", "T1");
            Click("ListConflicts_Click");
            var merges = Root("Merge");
            Assert.True(TestEnvironment.Pump(() => merges.Nodes.Count == 1));
            // While the user merges, the conflict is solved elsewhere: the server no longer has it.
            var elsewhere = Path.Combine(TestEnvironment.NewFolder("merge"), "readme.txt");
            File.WriteAllText(elsewhere, "solved elsewhere\n");
            Func<Form, DialogResult> solveElsewhere = form =>
            {
                // Solves the conflict on the server while the pane's dialog is open, so the pane's
                // own solution is then refused.
                Assert.True(_data.SolveContentMergeWithTask("DEV", _data.ListMerges("DEV").Merges.Single().soId, elsewhere, "T1").IsSuccess);
                return DialogResult.OK;
            };
            using (var watcher = new ModalWatcher(solveElsewhere))
            {
                merges.Nodes[0].ContextMenuStrip.Items[0].PerformClick();
                Assert.True(TestEnvironment.Pump(() => watcher.Forms.Count == 1));
                // Gives the node up to 3000 to disappear. The result is deliberately ignored,
                // because the node must stay.
                TestEnvironment.Pump(() => merges.Nodes.Count == 0, 3000);
            }
            Assert.Single(merges.Nodes);
            // The content comes from the solution made elsewhere, not from the pane's dialog.
            Assert.Equal("solved elsewhere\n", File.ReadAllText(Dev("Fw/readme.txt")));
        }

        [Fact]
        public void AValidationIsFollowedToItsEndOrItsAbort()
        {
            var validations = Root("Validate");
            Click("StartValidation_Click");
            // The validation runs in the background; the first node becomes "Validation ended …"
            // and ends with "[Success]".
            Assert.True(TestEnvironment.Pump(() => validations.Nodes[0].Text.StartsWith("Validation ended")));
            Assert.EndsWith("[Success]", validations.Nodes[0].Text);
            Assert.Equal(22, validations.Nodes[0].ImageIndex);

            // Without a session, the second validation is added as a second node and ends as
            // aborted.
            EndSessionOnTheServer();
            Click("StartValidation_Click");
            Assert.True(TestEnvironment.Pump(() => validations.Nodes[1].Text.StartsWith("Validation was aborted")));
            Assert.Equal(21, validations.Nodes[1].ImageIndex);
        }

        [Fact]
        public void ThePromotionListIsComputedThenPromotedAndCleared()
        {
            MakeIntent();
            Change(Dev("Fw/src/Parser.cs"), "class Parser { int line; }\n");
            Assert.True(_data.Checkin("DEV").IsSuccess);
            // The simulation lists task title, then intent, then each checked-in file with a
            // backslash path.
            Click("PromoteSimulBtn_Click");
            var task = Root("Promote").Nodes.Cast<TreeNode>().Single();
            Assert.Equal("Parse the new format", task.Text);
            Assert.Equal("Parser work", task.Nodes[0].Text);
            Assert.Equal(@"Fw\src\Parser.cs", task.Nodes[0].Nodes[0].Text);

            using (var watcher = new ModalWatcher())
            {
                // The default answer of the watcher accepts the promote dialog. The checked-in
                // content then reaches INT and the promotion list is cleared.
                _service.Promote();
                Assert.IsType<AlmPromoteDlg>(watcher.Forms.Single());
            }
            Assert.Equal("class Parser { int line; }\n", File.ReadAllText(Int("Fw/src/Parser.cs")));
            Assert.Empty(Root("Promote").Nodes);
        }

        [Fact]
        public void DoubleClickOpensTheFileOfANodeOrExploresItsFolder()
        {
            var explorer = TestEnvironment.NewFolder("explorer");
            // Writes a shell script named Explorer that writes its first argument into "explored"
            // next to itself. Putting its folder first in PATH makes the pane's folder launch run
            // this script.
            File.WriteAllText(Path.Combine(explorer, "Explorer"), "#!/bin/sh\necho \"$1\" > \"$(dirname \"$0\")/explored\"\n");
            System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(explorer, "Explorer")).WaitForExit();
            var path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", explorer + ":" + path);
            try
            {
                // A WlmTreeNode opens its file in DEV through the IDE with the primary view kind.
                DoubleClick(new WlmTreeNode(new WlmSoftwareObject(@"Fw\src\Parser.cs"), Member<CatTreeView>("MainTreeView")));
                Assert.Contains("OpenFile " + Dev(@"Fw\src\Parser.cs") + " " + EnvDTE.Constants.vsViewKindPrimary, Fake.Calls);
                // A plain node is treated as a folder of DEV and explored.
                DoubleClick(new TreeNode("Fw"));
                Assert.Equal(Dev("Fw"), File.ReadAllText(Path.Combine(explorer, "explored")).Trim());
            }
            finally
            {
                // Restores PATH even if an assertion fails.
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }

        [Fact]
        public void CheckoutFileChecksTheFileOutForTheEngine()
        {
            _service.CheckoutFile(Dev("Fw/readme.txt"));
            Assert.Single(WlmClientTests.Pending(_data));
            // The engine's dictionary, keyed by the forward-slash relative path, records the file
            // as checked out.
            Assert.Equal(ALMSourceControlStatus.scsCheckedOut, ALMEngineServices.Instance._ALMDico["Fw/readme.txt"]);
        }

        [Fact]
        public void TheObjectBrowserReadsTheDictionariesOfTheOpenWorkspace()
        {
            // One .dico and one .idico file, which the browser counts as two dictionaries.
            File.WriteAllText(Dev("Fw/fw.dico"), "FeatA IfaceA LibA FwA\n");
            File.WriteAllText(Dev("Fw/src/parser.idico"), "HidFeat IHid LibH FwA\n");
            _service.ShowObjectBrowser();
            // Disposing closes the browser form, so it does not stay among the open forms of later
            // tests.
            using (var browser = Application.OpenForms.OfType<ObjectBrowser>().Single())
            {
                var status = ((StatusStrip)browser.Controls.Find("uxStatusBar", true).Single()).Items;
                // Loading is asynchronous, so the test pumps until the progress text no longer
                // says Loading.
                Assert.True(TestEnvironment.Pump(() => status["uxProgressText"].Text != "Loading"));
                Assert.Equal("Dictionaries: 2", status["uxDictionaryCountLabel"].Text);
            }
        }
    }
}
