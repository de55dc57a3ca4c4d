using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSDialog;
using QuavaNex.VisualStudio.CATWSInterop;
using QuavaNex.VisualStudio.CATWSViewBase;
using QuavaNex.VisualStudio.CATWSViewBase.Model;
using QuavaNex.VisualStudio.Common.Package.Resources.Dictionaries;
using QuavaNex.VisualStudio.Common.Foundation.Services;
using QuavaNex.VisualStudio.Common.Package.Services;
using QuavaNex.VisualStudio.IDE.Application.Shell.Services;
using QuavaNex.VisualStudio.IDE.Package;
using QuavaNex.VisualStudio.IDE.Package.Shell.Services;
using QuavaNex.VisualStudio.Rfl.Application.Shell.Services;
using QuavaNex.VisualStudio.Rfl.Package.Services;
using QuavaNex.VisualStudio.Scm.Package;
using QuavaNex.VisualStudio.Wlm.Package;
using QuavaNex.VisualStudio.Wlm.Business.Services;
using QuavaNex.VisualStudio.Wlm.Package.Services;
using QuavaNex.VisualStudio.WLMModel;
using QuavaNex.VisualStudio.WLMProvider;
using QuavaNex.VisualStudio.WLMProvider.Model;
using QuavaNex.VisualStudio.WLMProvider.Services;
using QuavaNex.VisualStudio.WLMProvider.Views;
using Xunit;

namespace QuavaNex.VisualStudio.Tests
{
    /// <summary>
    /// The ALM tool of the workspace explorer (WLMProvider) on the explorer's tree, in the DEV workspace of a
    /// fresh state of the WLM client's stand-in: DEV holds the framework Fw, with the module src
    /// (Parser.cs) and the data readme.txt.
    /// </summary>
    public class AlmWorkspaceToolTests : IDisposable
    {
        private readonly WSExplorerPane _explorer = new WSExplorerPane();
        // The tool as WlmPackage puts it on the explorer; its constructor only takes the
        // workspace shell of Visual Studio, which does not run here.
        private readonly ALMEngineUI _tool = (ALMEngineUI)FormatterServices.GetUninitializedObject(typeof(ALMEngineUI));
        private readonly WlmWorkspaceUIService _service;
        private readonly string _dev;

        public AlmWorkspaceToolTests()
        {
            _dev = TestEnvironment.NewWlmSession();
            var files = new FileService();
            _service = new WlmWorkspaceUIService(new MessageService(), new WlmCredentialService(), new ForgeService(new WlmClientLegacyService(files), files));
            // As the open-workspace wizard page does: DEV, picked on the page, is opened in the
            // service, then the client switches to it.
            _service.OpenWorkspace(((ALMOpenFrame)_service.OpenView).Workspaces.Single());
            Assert.Equal(0, ALMEngineServices.Instance.ChangeWorkspace(new WlmWorkspace("DEV") { Id = "DEV", ProjectionDirectory = _dev }));
            _explorer.AddTool(_tool);
            _explorer.CreateControl();
        }

        public void Dispose()
        {
            _explorer.Dispose();
        }

        private string Dev(string path)
        {
            return Path.Combine(_dev, path);
        }

        private static void Write(string file)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "new\n");
        }

        /// <summary>
        /// Fills the explorer's tree with the current workspace, as ALMEngineUI.FillTree does with
        /// the workspace UI service that Visual Studio gives.
        /// </summary>
        private TreeNode Fill()
        {
            CatwsViewTreeNode root;
            new AlmWorkspace(_service, WsManager.Instance.CurrentWorkspace).GetTreeNode(2, out root);
            _explorer.WorkspaceTree.Nodes.Clear();
            _explorer.WorkspaceTree.Nodes.Add(root);
            return root;
        }

        private TreeNode Node(string path)
        {
            return path.Split('/').Aggregate(_explorer.WorkspaceTree.Nodes[0], (node, name) => node.Nodes[name]);
        }

        /// <summary>
        /// Selects the nodes and clicks the item of the first one's context menu.
        /// </summary>
        private void Click(string item, params string[] nodes)
        {
            _explorer.WorkspaceTree.SelectedNodes = nodes.Select(Node).ToList();
            var menu = _explorer.GetContextMenu((CatwsViewTreeNode)Node(nodes[0]));
            menu.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == item).PerformClick();
        }

        [Fact]
        public void TheTreeShowsTheProjectionWithTheIconsOfTheElementStatusAndTheFrameworkProperties()
        {
            Write(Dev("Fw/gui/View.cs"));
            Write(Dev("Fw/notes.txt"));
            Write(Dev("Tools/make.txt"));
            var root = Fill();
            Assert.Equal(_dev, WsManager.Instance.CurrentWorkspace.ProjectionDirectory);
            Assert.Equal(new[] { "Fw 5", "Tools 1" }, root.Nodes.Cast<TreeNode>().Select(n => n.Text + " " + n.ImageIndex));
            Assert.Equal(new[] { "gui 2", "src 6", "notes.txt 3", "readme.txt 7" },
                Node("Fw").Nodes.Cast<TreeNode>().Select(n => n.Text + " " + n.ImageIndex));

            ALMEngineServices.Instance.ALMWSInfo["Fw"] = "jdoe; DEV tree";
            _explorer.WorkspaceTree.SelectedNode = Node("Fw");
            // What the Properties window shows of the object selected.
            var framework = _explorer.SelectionContainer.SelectedObjects.Cast<object>().Single();
            var properties = TypeDescriptor.GetProperties(framework);
            Assert.Equal("jdoe DEV tree", properties["Owner"].GetValue(framework) + " " + properties["AssocTree"].GetValue(framework));
            ALMEngineServices.Instance.ALMWSInfo.Clear();
        }

        [Fact]
        public void DeclareMakesElementsOfAFileAModuleAndAFrameworkAndTheTreeShowsThem()
        {
            Write(Dev("Fw/notes.txt"));
            Write(Dev("Fw/gui/View.cs"));
            Write(Dev("Tools/grammar.ebnf"));
            Fill();
            using (var watcher = new ModalWatcher())
            {
                Click(PresentationResources.DeclareInSCM, "Fw/notes.txt", "Fw/gui", "Tools");
                Assert.IsType<AdlMkElemDlg>(watcher.Forms.Single());
            }
            var cache = ALMEngineServices.Instance._ALMDico;
            Assert.True(new[] { @"Fw\notes.txt", @"Fw\gui\View.cs", @"Tools\grammar.ebnf" }.All(cache.ContainsKey));
            // The declaration asks the explorer to reopen the workspace: the tree shows the new icons.
            Assert.Equal(new[] { 7, 6, 5 }, new[] { "Fw/notes.txt", "Fw/gui", "Tools" }.Select(n => Node(n).ImageIndex));
            Assert.DoesNotContain(_explorer.GetContextMenu((CatwsViewTreeNode)Node("Tools")).Items.Cast<ToolStripItem>(),
                i => i.Text == PresentationResources.DeclareInSCM);
        }

        [Fact]
        public void RemoveTakesADeclaredModuleDataOrFrameworkOutOfTheWorkspace()
        {
            Write(Dev("Fw/notes.txt"));
            Assert.True(ALMEngineUI.ALMmkelem_UI(Dev("Fw/notes.txt")));
            ALMEngineServices.Instance.RefreshLsOutDictionary();
            Fill();
            var cache = ALMEngineServices.Instance._ALMDico;
            using (new ModalWatcher(form => DialogResult.Yes))
            {
                Click(PresentationResources.RemoveFromSCM, "Fw/src", "Fw/readme.txt");
                Assert.Equal(new[] { "Fw", @"Fw\notes.txt" }, cache.Keys.OrderBy(k => k));
                Click(PresentationResources.RemoveFromSCM, "Fw");
            }
            Assert.Empty(cache);
        }

        [Fact]
        public void AResourceModifiedOutsideSelectsItsFrameworkAndReadsItAgain()
        {
            Fill();
            Write(Dev("Fw/gui/View.cs"));
            AlmEventManager.Instance().SendAfterEvent(new AlmActionEventArgs("", AlmCommands.AlmAfterModified, Dev("Fw/gui/View.cs"), 0));
            Assert.Equal(new[] { Node("Fw") }, _explorer.WorkspaceTree.SelectedNodes);
            Assert.Equal(new[] { "gui", "src", "readme.txt" }, Node("Fw").Nodes.Cast<TreeNode>().Select(n => n.Text));
        }

        [Fact]
        public void RefreshingTheLocalProjectionTellsWhenTheClientRefuses()
        {
            var menu = _explorer.GetContextMenu((CatwsViewTreeNode)Fill());
            var alm = menu.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "ALM Source Control");
            using (var watcher = new ModalWatcher())
            {
                alm.DropDownItems.OfType<ToolStripMenuItem>().First(i => i.Text == "Refresh local projection").PerformClick();
                Assert.Equal(new[] { "DEV is not replicated" }, watcher.Messages);
            }
        }

        [Fact]
        public void AnOpenRequestOfTheWorkItemExplorerOpensTheNamedWorkspaceWithTheAlmTool()
        {
            var opening = new List<string>();
            EventHandler<AlmEventArgs> record = (sender, e) => opening.Add(e.AlmCmdId + " " + e.WorkspaceName);
            AlmEventManager.Instance().BeforeAlmCommand += record;
            var host = new ServiceContainer();
            host.AddService(typeof(EnvDTE.DTE), AlmPaneTests.Fake.Of(typeof(EnvDTE80.DTE2)));
            CatToolServices.Instance.ServiceProvider = host;
            try
            {
                // As the work-item explorer's "open related workspace" sends it (WLMView
                // WlmObjectController). The open goes on to take its page from the global services
                // of Visual Studio, which do not run here.
                Assert.Throws<FileNotFoundException>(() => ScmEventManager.Instance().SendRequestEvent(new ScmEventArgs("DEV", null, AdlCommands.open)));
            }
            finally
            {
                AlmEventManager.Instance().BeforeAlmCommand -= record;
                CatToolServices.Instance.ServiceProvider = null;
            }
            Assert.Equal(new[] { "ALMOPENWS DEV" }, opening);
        }

        [Fact]
        public void AnOpenWhosePreviousSolutionStaysOpenLeavesTheTreeAndItsPageForAnotherTry()
        {
            Fill();
            var host = new ServiceContainer();
            host.AddService(typeof(EnvDTE.DTE), AlmPaneTests.Fake.Of(typeof(EnvDTE80.DTE2)));
            CatToolServices.Instance.ServiceProvider = host;
            // The user cancels the close of the open solution: it stays open.
            AlmPaneTests.Fake.True.Add("get_IsOpen");
            // The page of the open-workspace wizard, as GetWizardOpenCont takes it from the
            // workspace UI service that Visual Studio gives.
            var page = (ALMOpenFrame)_service.OpenView;
            typeof(ALMEngineUI).GetField("_myPane", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(_tool, page);
            try
            {
                // The open is refused, and so is the user's next try.
                for (var i = 0; i < 2; i++)
                {
                    var name = "DEV";
                    Assert.Equal(-1, _tool.OnFinishOpenTask(ref name));
                }
            }
            finally
            {
                AlmPaneTests.Fake.True.Clear();
                CatToolServices.Instance.ServiceProvider = null;
            }
            Assert.False(page.IsDisposed);
            Assert.Equal("DEV", _explorer.WorkspaceTree.Nodes.Cast<TreeNode>().Single().Text);
        }

        [Fact]
        public void OpeningAWlmWorkspaceSwitchesTheWorkspaceShellAndBrimeVikKeepsItsAuthoringServices()
        {
            var dte = (EnvDTE.DTE)AlmPaneTests.Fake.Of(typeof(EnvDTE.DTE));
            var vsShell = (IVsShell)AlmPaneTests.Fake.Of(typeof(IVsShell));
            var workspaceShell = new WorkspaceShell(dte, vsShell);
            var authoringShell = new AuthoringShell(dte, vsShell);
            // As BrimeVik's Initialize joins them: its two authoring providers, the PLM
            // integrator's as the current one, and its handler on the workspace shell.
            var scm = new ServiceContainer();
            authoringShell.AddServiceProvider(typeof(IDEPackage).GUID.ToString(), new ServiceContainer());
            authoringShell.AddServiceProvider(typeof(ScmPackage).GUID.ToString(), scm);
            authoringShell.CurrentServiceProvider = scm;
            var brimeVik = new global::BrimeVik.BrimeVik();
            // Its services as its Initialize adds them. Under Mono every interface without a Guid
            // attribute has the empty GUID, by which a package keys its services, so AddService
            // finds them taken (by the menu command service) and the package holds one of them:
            // the authoring shell, also a workspace shell.
            var services = (Dictionary<Type, object>)typeof(Package).GetField("_services", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(brimeVik);
            services[typeof(IWorkspaceShell)] = workspaceShell;
            services[typeof(IAuthoringShell)] = authoringShell;
            workspaceShell.ServiceProviderChanged += (EventHandler<ServiceProviderChangedEventArgs>)Delegate.CreateDelegate(
                typeof(EventHandler<ServiceProviderChangedEventArgs>), brimeVik, "workspaceShell_ServiceProviderChanged");
            // WlmPackage's provider, which ALMEngineUI.OnFinishOpenTask makes current.
            var wlm = new ServiceContainer();
            workspaceShell.AddServiceProvider(typeof(WlmPackage).GUID.ToString(), wlm);
            workspaceShell.CurrentServiceProvider = workspaceShell.GetServiceProvider(typeof(WlmPackage).GUID.ToString());
            Assert.Same(wlm, workspaceShell.CurrentServiceProvider);
            Assert.Same(scm, authoringShell.CurrentServiceProvider);
        }

        [Fact]
        public void ClearingTheWorkspaceShellsProviderAnnouncesItWithNoId()
        {
            var shell = new WorkspaceShell((EnvDTE.DTE)AlmPaneTests.Fake.Of(typeof(EnvDTE.DTE)), (IVsShell)AlmPaneTests.Fake.Of(typeof(IVsShell)));
            shell.AddServiceProvider("wlm", new ServiceContainer());
            var ids = new List<string>();
            shell.ServiceProviderChanged += (sender, e) => ids.Add(e.ServiceProviderId);
            shell.CurrentServiceProvider = shell.GetServiceProvider("wlm");
            shell.CurrentServiceProvider = null;
            Assert.Equal(new[] { "wlm", null }, ids);
        }
    }
}
