/*
 * Tests the parts of the work-item explorer that run without WPF: the property set built for the
 * Properties window, the redraw on tree selection, the native command dialog, the command menu,
 * tree node text and icons, credentials taken from the options, and sign-in. The second class runs
 * sign-in, the options address and the dialog's OK against a PlmServer, with the WLM client
 * stubbed and its state in a fresh folder; its Dispose signs out and stops the server. Static
 * state such as WlmObjectManager.Instance and WlmPropertiesWindow.UpdateDelegate is shared across
 * tests, so the delegate is always cleared in finally.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security;
using System.Windows.Forms;
using BrimeVik.Services;
using QuavaNex.VisualStudio.Rfl.Application.Shell.Services;
using QuavaNex.VisualStudio.Rfl.Package.OptionPages;
using QuavaNex.VisualStudio.WLMModel;
using QuavaNex.VisualStudio.WLMView;
using Xunit;

namespace QuavaNex.VisualStudio.Tests
{
    /// <summary>
    /// The explorer of work items (WLMView) and its package (BrimeVik), on objects held in memory. What
    /// reaches WlmExplorerContentControl (tree drawing, menu commands, drops, attribute edits)
    /// cannot load under Mono, which lacks the WPF and WindowsFormsIntegration assemblies.
    /// </summary>
    public class ExplorerTests
    {
        public ExplorerTests()
        {
            // The run's settings and temp folder are in place before a failed fill writes the log.
            Assert.NotNull(TestEnvironment.TempFolder);
        }

        /// <summary>
        /// The object's name is "T" plus the id and its title is "Task " plus the id; a tree node
        /// shows the two joined by a space.
        /// </summary>
        private static WlmTask NewTask(string id, string state)
        {
            var task = new WlmTask("T" + id) { Id = id, Title = "Task " + id };
            task.SetAttribute("state", state);
            return task;
        }

        [Fact]
        public void TheSelectedObjectsAttributesReachThePropertiesWindow()
        {
            var task = NewTask("1.2.3.4", "Assigned");
            // The five-argument form gives the attribute the display name Status, which the grid
            // lists under General.
            task.SetAttribute("current", "Status", "Assigned", "Assigned", null);
            task.SetAttribute("due", "2015-03-14T10:00:00");
            task.GetAttribute("due").Category = "Planning";
            task.SetAttribute("secret", "x");
            task.GetAttribute("secret").Hidden = true;

            PropertySet shown = null;
            // Fill hands the set it builds to UpdateDelegate, and Fill(null) hands over null.
            WlmPropertiesWindow.UpdateDelegate = set => shown = set;
            // Message boxes raised during Fill are collected instead of blocking the test.
            using (new ModalWatcher())
            try
            {
                WlmPropertiesWindow.Fill(task);
                var properties = TypeDescriptor.GetProperties(shown);
                // The class name shown is the object's type. A hidden attribute gets no property
                // at all.
                Assert.Equal("SOLVETORPrg_Task", TypeDescriptor.GetClassName(shown));
                Assert.Null(properties.Find("secret", false));

                var due = properties["Due"];
                Assert.Equal("Planning", due.Category);
                // Property names are capitalised, and a date string becomes a DateTime holding
                // only the date.
                Assert.Equal(new DateTime(2015, 3, 14), due.GetValue(shown));
                Assert.Equal("Assigned", properties["Status"].GetValue(shown));
                Assert.Equal("General", properties["Status"].Category);

                WlmPropertiesWindow.Fill(null);
                Assert.Null(shown);
            }
            finally
            {
                WlmPropertiesWindow.UpdateDelegate = null;
            }
        }

        [Fact]
        public void ThePropertiesWindowShowsADateWithNoValueAndNoStaleGridAfterAFailedFill()
        {
            var task = NewTask("2.2.2.2", "Assigned");
            // An empty value still gives a DateTime property, while "not a date" makes building
            // the set fail.
            task.SetAttribute("originated", "");
            var other = NewTask("3.3.3.3", "Assigned");
            other.SetAttribute("originated", "not a date");

            PropertySet shown = null;
            WlmPropertiesWindow.UpdateDelegate = set => shown = set;
            using (new ModalWatcher())
            try
            {
                WlmPropertiesWindow.Fill(task);
                Assert.NotNull(shown);
                Assert.Equal(typeof(DateTime), TypeDescriptor.GetProperties(shown)["Originated"].PropertyType);

                // The task's grid does not stay shown for an object whose set could not be built.
                WlmPropertiesWindow.Fill(other);
                Assert.Null(shown);
            }
            finally
            {
                WlmPropertiesWindow.UpdateDelegate = null;
            }
        }

        [Fact]
        public void SelectingANodeUnderAGroupingRootRedrawsItsChildren()
        {
            var first = NewTask("4.4.4.1", "Assigned");
            var second = NewTask("4.4.4.2", "Assigned");
            // Drawing a node asks the explorer's content control, which needs WPF: the failure is taken
            // here, where Mono would end the message loop and close the forms of the other tests.
            System.Threading.ThreadExceptionEventHandler drawNeedsWpf = (sender, e) => Assert.IsType<TypeLoadException>(e.Exception);
            // The handler is removed in finally so that it cannot catch exceptions raised in other
            // tests.
            Application.ThreadException += drawNeedsWpf;
            using (new ModalWatcher())
            using (var form = new Form())
            try
            {
                var view = new WlmTreeView { Dock = DockStyle.Fill };
                form.Controls.Add(view);
                form.Show();
                // The structured view's shape: objects under a grouping root with no Tag.
                var tree = (TreeView)typeof(WlmTreeView).GetField("_treeView", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view);
                var root = tree.Nodes.Add("Tasks");
                root.Nodes.Add(new TreeNode(first.Title) { Tag = first });
                var node = new TreeNode(second.Title) { Tag = second };
                root.Nodes.Add(node);
                // This child is stale: the model will return no children for the second task.
                node.Nodes.Add("child no longer on the server");
                root.ExpandAll();
                // Selecting the first task makes the Down key move the selection to the second.
                view.SelectedObject = first;

                // Down selects the second task, whose children are redrawn from the model: none now.
                typeof(TreeView).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tree, new object[] { new KeyEventArgs(Keys.Down) });
                // The redraw runs through the message loop, so messages are pumped for up to 2000
                // ms until the stale child is gone.
                Assert.True(TestEnvironment.Pump(() => node.Nodes.Count == 0, 2000));
            }
            finally
            {
                Application.ThreadException -= drawNeedsWpf;
            }
        }

        [Fact]
        public void TheNativeCommandDialogAsksEachParameterWithTheControlOfItsType()
        {
            // The object is registered so that the dialog can find it by the id inside the
            // action's URL and show its name and title as a label.
            WlmObjectManager.Instance.AddOrUpdateObject(NewTask("7.7.7.7", "Assigned"));
            var action = new WlmAction { Name = "Reassign", Url = "/enovia/rest/tasks/7.7.7.7/reassign" };
            // A date parameter gets a DateTimePicker and a string with choices gets a ComboBox.
            // The plain string and the xs:int parameter account for the two multiline text boxes,
            // and the xs:int one also triggers the "unknown type" message.
            action.ParamList.Add(new ActionParam("from_date", "xs:dateTime", "Start. Local time", null));
            action.ParamList.Add(new ActionParam("owner", "xs:string", null, new List<string> { "ann", "bob" }));
            action.ParamList.Add(new ActionParam("comment", "xs:string", null, null));
            action.ParamList.Add(new ActionParam("count", "xs:int", null, null));

            using (var watcher = new ModalWatcher())
            using (var dialog = new NativeCommandDialog(action))
            {
                Assert.Contains("unknown type : xs:int", watcher.Messages);
                Assert.Equal("Reassign", dialog.Text);
                Assert.Contains(dialog.Controls.OfType<Label>(), l => l.Text == "T7.7.7.7 Task 7.7.7.7");
                Assert.Single(dialog.Controls.OfType<DateTimePicker>());
                Assert.Equal(new object[] { "ann", "bob" }, dialog.Controls.OfType<ComboBox>().Single().Items.Cast<object>());
                Assert.Equal(2, dialog.Controls.OfType<TextBox>().Count(t => t.Multiline));
            }
            // An action whose URL names no loaded object is asked all the same, with no title.
            using (new ModalWatcher())
            using (var dialog = new NativeCommandDialog(new WlmAction { Name = "Create", Url = "/enovia/rest/tasks/9.9.9.9/create" }))
            {
                Assert.Equal("Create", dialog.Text);
                Assert.Empty(dialog.Controls.OfType<Label>());
            }
        }

        [Fact]
        public void TheCommandMenuOpensWithTheBrowserEntryAndGroupsSubcommands()
        {
            var menu = new ContextMenuStrip();
            // The browser entry, whose Command id is ##OPENINWB, is always placed first, followed
            // by the commands in their given order. Subcommands become drop-down items; of
            // Promote's two, only the first must be enabled.
            WlmViewManager.AddObjectsCommandToMenu(new[]
            {
                new Command("##DOCLOCK", "Lock"),
                new Command("Promote", new List<Command> { new Command("##P1", "To Done"), new Command("##P2", "To DUP") })
            }, menu);

            var items = menu.Items.Cast<ToolStripMenuItem>().ToList();
            Assert.Equal(new[] { "Open in external web browser", "Lock", "Promote" }, items.Select(i => i.Text));
            Assert.Equal("##OPENINWB", ((Command)items[0].Tag).Id);
            var sub = items[2].DropDownItems.Cast<ToolStripItem>().ToList();
            Assert.Equal(new[] { true, false }, sub.Select(i => i.Enabled));
        }

        [Fact]
        public void ATreeNodeShowsTheObjectWithTheIconOfItsState()
        {
            using (new ModalWatcher())
            {
            // The tree's ImageList lets the node look up its icon. A task in the Done state uses
            // the icon keyed by the type plus "_green".
            var tree = new TreeView { ImageList = new ImageList() };
            var done = NewTask("1.1.1.1", "Done");
            var node = new WlmTreeNode(done, tree);
            Assert.Equal("T1.1.1.1 Task 1.1.1.1", node.Text);
            Assert.Same(done, node.Tag);
            Assert.Equal(tree.ImageList.Images.IndexOfKey("SOLVETORPrg_Task_green"), node.ImageIndex);
            // ComputeName joins the name and the description with a space.
            Assert.Equal("TWS A", WlmTreeNode.ComputeName(new WlmWorkspace(new WlmTask("TWS")) { Description = "A" }));
            }
        }

        [Fact]
        public void TheOptionsServerAddressIsTheScmCredentialsDomain()
        {
            // The service puts the options' ServerAddress into Domain and leaves UserName empty
            // before anyone signs in.
            NetworkCredential credential = new ScmCredentialService(new Options()).GetCredential();
            Assert.Equal("http://127.0.0.1:8123", credential.Domain);
            Assert.Equal("", credential.UserName);
        }

        [Fact]
        public void ASignInTheServerDoesNotAnswerLeavesTheUserSignedOut()
        {
            var data = new RflWebLegacyService();
            var authoring = new AuthoringService(data);
            var password = new SecureString();
            password.AppendChar('p');
            // Nothing answers on port 1, so the connection throws a WebException and both the
            // current user and the server address stay null.
            Assert.Throws<WebException>(() => authoring.ConnectAsync("ann", password, "http://127.0.0.1:1").GetAwaiter().GetResult());
            Assert.Null(authoring.CurrentUserName);
            Assert.Null(data.ServerAddress);
        }

        /// <summary>
        /// Supplies only the server address that the credential service reads.
        /// </summary>
        private sealed class Options : IMainOptions
        {
            public string ServerAddress => "http://127.0.0.1:8123";
        }
    }
}

namespace QuavaNex.VisualStudio.Tests
{
    /// <summary>
    /// The explorer's jobs that reach the PLM server, against its replacement.
    /// </summary>
    public sealed class ExplorerServerTests : IDisposable
    {
        private readonly PlmServer.PlmServer _server = new PlmServer.PlmServer(0);

        public ExplorerServerTests()
        {
            Assert.NotNull(TestEnvironment.TempFolder);
            // The sign-in opens the WLM client's session too.
            TestEnvironment.Stub("wlm");
            // The stubbed WLM client keeps its state in a fresh folder for each test.
            Environment.SetEnvironmentVariable("WLM_STATE", TestEnvironment.NewFolder("wlm"));
            _server.Start();
            // ApplicationSettings.ServerName points at the server so that code reading the
            // settings reaches it.
            ElveLia.ApplicationSettings.ServerName = _server.Address;
        }

        public void Dispose()
        {
            // Sign out before the server stops, so the logout can still reach it.
            WlmConnection.Logout();
            _server.Dispose();
        }

        private static SecureString Password(string text)
        {
            var password = new SecureString();
            foreach (var c in text)
                password.AppendChar(c);
            return password;
        }

        [Fact]
        public void TheUserSignsInAndOutThroughTheAuthoringService()
        {
            var data = new RflWebLegacyService();
            var authoring = new AuthoringService(data);
            // A wrong password throws an AuthenticationException and leaves the WLM client
            // disconnected, so listing workspaces fails.
            Assert.Throws<System.Security.Authentication.AuthenticationException>(
                () => authoring.ConnectAsync("jdoe", Password("wrong"), _server.Address).GetAwaiter().GetResult());
            Assert.False(WlmCommands.IsConnected);
            Assert.False(WlmCommands.WlmListWorkspace("jdoe").IsSuccess);

            // The right password signs in both the authoring service and the WLM client, and sets
            // the data service's ServerAddress.
            authoring.ConnectAsync("jdoe", Password("jdoe-pwd"), _server.Address).GetAwaiter().GetResult();
            Assert.Equal("jdoe", authoring.CurrentUserName);
            Assert.Equal(new Uri(_server.Address), data.ServerAddress);
            Assert.True(WlmCommands.IsConnected);
            // The WLM client answers for the user signed in.
            Assert.Equal("DEV", WlmCommands.WlmListWorkspace("jdoe").Workspaces.Single().name);
            // About succeeds only once the data service holds the server address.
            Assert.True(data.About().IsSuccess);

            authoring.DisconnectAsync().GetAwaiter().GetResult();
            Assert.Null(authoring.CurrentUserName);
            Assert.False(WlmCommands.IsConnected);
        }

        [Fact]
        public void TheOptionsPagesServerAddressIsTheOneTheSignInUses()
        {
            // ServerName starts at an address where nothing answers. The sign-in below can only
            // reach the server if setting options.ServerAddress also rewrote ServerName.
            ElveLia.ApplicationSettings.ServerName = "http://127.0.0.1:1";
            // DialogPage's constructor asks Visual Studio's thread helper, which needs WPF: the page is made without it.
            var options = (SolveTorRnDViewOptions)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(SolveTorRnDViewOptions));
            GC.SuppressFinalize(options);
            options.ServerAddress = _server.Address;
            var data = new RflWebLegacyService();
            // The explorer's LoginAsync (WPF) signs in to ApplicationSettings.ServerName.
            new AuthoringService(data).ConnectAsync("jdoe", Password("jdoe-pwd"), ElveLia.ApplicationSettings.ServerName).GetAwaiter().GetResult();
            Assert.Equal(new Uri(_server.Address), data.ServerAddress);
            Assert.Equal(_server.Address, new ScmCredentialService(options).GetCredential().Domain);
        }

        [Fact]
        public void TheNativeCommandDialogsOkRunsTheActionWithItsParameters()
        {
            // Signs in through WlmConnection directly, without the authoring service.
            Assert.True(WlmConnection.Login2("jdoe", "jdoe-pwd", _server.Address).IsSuccess);
            var task = new WlmObject { Type = "SOLVETORPrg_Task", Id = "21504.40330.1.101" };
            task.SetAttribute("uri", "/enovia/rest/tasks/21504.40330.1.101");
            // AddOrUpdateObject returns the managed instance, and the test uses that from here on.
            // GetDetails(true) then fetches the object's details from the server, including its
            // single action URL.
            task = WlmObjectManager.Instance.AddOrUpdateObject(task);
            task.GetDetails(true);

            using (new ModalWatcher())
            using (var dialog = new NativeCommandDialog(WlmObjectActions.GetAction(task.UrlList.Single().Url)))
            {
                dialog.Show();
                // The only multiline text box takes the parameter value, and clicking OK runs the
                // action on the server.
                dialog.Controls.OfType<TextBox>().Single(t => t.Multiline).Text = "80";
                dialog.Controls.OfType<Button>().Single(b => b.DialogResult == DialogResult.OK).PerformClick();
            }
            // The value sent by the action must now be visible on the managed object.
            Assert.Equal("80", WlmObjectManager.Instance.GetObject("21504.40330.1.101").GetAttributeValue("percentComplete"));
        }
    }
}
