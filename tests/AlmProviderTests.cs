/*
 * Tests the source-control provider service against a workspace projected into a fresh client
 * session for each test. The constructor opens the session, makes DEV the current workspace and
 * attaches a new provider service to the package's private field. Each test then drives the
 * service or the package and checks file statuses, glyphs, command states or solution properties.
 * Dispose releases the service. The tests expect the session to already hold Fw\readme.txt and
 * Fw\src\Parser.cs as checked-in elements. Paths come from Dev, and Checkout refreshes the
 * checked-out listing so that later status reads see the change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSDialog;
using QuavaNex.VisualStudio.WLMModel;
using QuavaNex.VisualStudio.WLMProvider;
using Xunit;

namespace QuavaNex.VisualStudio.Tests
{
    /// <summary>
    /// The source-control provider of the ALM workspaces (WLMProvider) on the stand-in of the WLM client,
    /// in the DEV workspace of a fresh client state; files are named the Windows way, as Visual
    /// Studio names them.
    /// </summary>
    public class AlmProviderTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own package, and the constructor attaches a service to it.
        /// </summary>
        private readonly WLMProviderPackage _package = new WLMProviderPackage();
        private readonly AlmProviderService _service;
        private readonly string _dev;

        public AlmProviderTests()
        {
            _dev = TestEnvironment.NewWlmSession();
            // ChangeWorkspace must return 0, and the workspace's ProjectionDirectory is the
            // session folder, so every path built by Dev lies inside DEV.
            Assert.Equal(0, ALMEngineServices.Instance.ChangeWorkspace(new WlmWorkspace("DEV") { Id = "DEV", ProjectionDirectory = _dev }));
            // The service is created only after DEV is the current workspace.
            _service = Join(_package);
        }

        /// <summary>
        /// Gives the package its provider service, as its Initialize does inside Visual Studio.
        /// </summary>
        private static AlmProviderService Join(WLMProviderPackage package)
        {
            var service = new AlmProviderService(package);
            // If the private field _almServiceProvider is ever renamed, GetField returns null and
            // SetValue throws a NullReferenceException.
            typeof(WLMProviderPackage).GetField("_almServiceProvider", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(package, service);
            return service;
        }

        public void Dispose()
        {
            _service.Dispose();
        }

        private string Dev(string path)
        {
            // Joins with a backslash instead of Path.Combine, so names keep the Windows separator
            // on every platform.
            return _dev + "\\" + path;
        }

        private void Checkout(string path)
        {
            Assert.True(WlmCommands.WlmCheckout(Dev(path), false).IsSuccess);
            // Refreshes the cached listing of checked-out elements so that glyphs and statuses
            // read afterwards reflect this checkout.
            ALMEngineServices.Instance.RefreshLsOutDictionary();
        }

        [Fact]
        public void StatusGlyphsAndActiveStateComeFromTheElementStatusCache()
        {
            Checkout(@"Fw\src\Parser.cs");
            File.WriteAllText(Dev(@"Fw\new.txt"), "");
            var files = new[] { Dev(@"Fw\readme.txt"), Dev(@"Fw\src\Parser.cs"), Dev(@"Fw\new.txt") };
            var glyphs = new VsStateIcon[3];
            var statuses = new uint[3];
            // The three files are a checked-in element, a checked-out element and a private file
            // that was never made an element, in that order; 0 is the success code.
            Assert.Equal(0, _service.GetSccGlyph(3, files, glyphs, statuses));
            Assert.Equal(new[] { VsStateIcon.STATEICON_CHECKEDIN, VsStateIcon.STATEICON_CHECKEDOUT, VsStateIcon.STATEICON_BLANK }, glyphs);
            // Read as __SccStatus bits: 1 is controlled, 3 is controlled plus checked out, and 0
            // is not controlled.
            Assert.Equal(new uint[] { 1, 3, 0 }, statuses);
            // The status left in glyphs[0] is mapped back to a glyph, and a status of 3 must give
            // the checked-out icon.
            _service.GetSccGlyphFromStatus(3, glyphs);
            Assert.Equal(VsStateIcon.STATEICON_CHECKEDOUT, glyphs[0]);

            // Active is false until SetActive is called. Clearing CurrentWorkspacePath afterwards
            // makes it false again, so it also depends on there being a current workspace.
            Assert.False(_service.Active);
            _service.SetActive();
            Assert.True(_service.Active);
            CatToolServices.Instance.CurrentWorkspacePath = null;
            Assert.False(_service.Active);
            // With no current workspace, even a checked-in element reports as uncontrolled.
            Assert.Equal(ALMSourceControlStatus.scsUncontrolled, _service.GetFileStatus(files[0]));
            // The first open runs the tool window, workspace explorer and refresh views out of a
            // workspace: they are available; a command on files (check-out) is not.
            var cmdSet = GuidList.GuidWlmProviderCmdSet;
            // Each id is queried alone through a one-element OLECMD array. Every id except 257
            // must come back enabled.
            foreach (var id in new uint[] { 259, 281, 282, 257 })
            {
                var cmds = new[] { new OLECMD { cmdID = id } };
                Assert.Equal(0, _package.QueryStatus(ref cmdSet, 1, cmds, IntPtr.Zero));
                Assert.Equal(id != 257, (cmds[0].cmdf & (uint)OLECMDF.OLECMDF_ENABLED) != 0);
            }
            // CatToolServices.Instance is shared by all tests, so the workspace path is put back
            // here for the tests that run later.
            CatToolServices.Instance.CurrentWorkspacePath = _dev;
        }

        [Fact]
        public void UndoCheckoutRestoresTheFileAndRemovePrivateDeletesIt()
        {
            Checkout(@"Fw\readme.txt");
            File.WriteAllText(Dev(@"Fw\readme.txt"), "lost\n");
            // Undoing the checkout discards the local edit: the status goes back to checked in and
            // the content goes back to the element's version.
            _service.UnCheckoutFile(Dev(@"Fw\readme.txt"));
            Assert.Equal(ALMSourceControlStatus.scsCheckedIn, _service.GetFileStatus(Dev(@"Fw\readme.txt")));
            Assert.Equal("Parser framework\n", File.ReadAllText(Dev(@"Fw\readme.txt")));

            File.WriteAllText(Dev(@"Fw\local.txt"), "mine\n");
            // The file must first pass through ALMmkpriv_UI, with an empty second argument. Only
            // then does RmPrivFile delete it from disk.
            Assert.True(ALMEngineUI.ALMmkpriv_UI(Dev(@"Fw\local.txt"), ""));
            _service.RmPrivFile(Dev(@"Fw\local.txt"));
            Assert.False(File.Exists(Dev(@"Fw\local.txt")));
        }

        [Fact]
        public void RemoveAndMoveChangeTheElementsAndTheirStatus()
        {
            // After removal the element is no longer controlled.
            _service.RemoveFile(Dev(@"Fw\readme.txt"));
            Assert.Equal(ALMSourceControlStatus.scsUncontrolled, _service.GetFileStatus(Dev(@"Fw\readme.txt")));
            // Restore file, as the pane asks it: with a name relative to the workspace.
            Assert.True(ALMEngineUI.ALMrm_UI(@"Fw\readme.txt", true));
            // The restore goes through the UI layer and not through the service, so the cached
            // listing is refreshed by hand before the status is read.
            ALMEngineServices.Instance.RefreshLsOutDictionary();
            Assert.Equal(ALMSourceControlStatus.scsCheckedIn, _service.GetFileStatus(Dev(@"Fw\readme.txt")));

            // The move opens a modal dialog. The watcher checks that it is a MoveDlg, types the
            // target into its only text box as a path relative to the workspace, and answers OK.
            using (new ModalWatcher(form =>
            {
                Assert.IsType<MoveDlg>(form);
                form.Controls.OfType<TextBox>().Single().Text = @"Fw\doc\Parser.cs";
                return DialogResult.OK;
            }))
                _service.MoveFile(Dev(@"Fw\src\Parser.cs"));
            // After the move the new path is a checked-in element and the old path is
            // uncontrolled.
            Assert.True(File.Exists(Dev(@"Fw\doc\Parser.cs")));
            Assert.Equal(ALMSourceControlStatus.scsCheckedIn, _service.GetFileStatus(Dev(@"Fw\doc\Parser.cs")));
            Assert.Equal(ALMSourceControlStatus.scsUncontrolled, _service.GetFileStatus(Dev(@"Fw\src\Parser.cs")));
        }

        /// <summary>
        /// IPropertyBag kept in a dictionary. Read gives null for an unknown name because
        /// TryGetValue sets its out value to the default. Write overwrites any earlier value.
        /// </summary>
        private sealed class PropertyBag : IPropertyBag
        {
            public readonly Dictionary<string, object> Values = new Dictionary<string, object>();

            public void Read(string pszPropName, out object pVar, IErrorLog pErrorLog, uint VARTYPE, object pUnkObj)
            {
                Values.TryGetValue(pszPropName, out pVar);
            }

            public void Write(string pszPropName, ref object pVar)
            {
                Values[pszPropName] = pVar;
            }
        }

        /// <summary>
        /// Records every provider Guid it receives, in order, and always returns 0.
        /// </summary>
        private sealed class Registrar : IVsRegisterScciProvider
        {
            public readonly List<Guid> Providers = new List<Guid>();

            public int RegisterSourceControlProvider(Guid guidProviderService)
            {
                Providers.Add(guidProviderService);
                return 0;
            }
        }

        [Fact]
        public void TheSolutionBindingIsWrittenAndReadBack()
        {
            var bag = new PropertyBag();
            // Writing the section stores the controlled flag as the string "True" and the binding
            // as the current workspace's id.
            _package.WriteSolutionProps(null, "3DSALMSolutionProperties", bag);
            Assert.Equal("True", bag.Values["3DSALMSolIsControlled"]);
            Assert.Equal("DEV", bag.Values["SolutionBindings"]);

            // A second package with its own service reads the bag back, the way an opening
            // solution would.
            var loading = new WLMProviderPackage();
            var service = Join(loading);
            var registrar = new Registrar();
            ((IServiceContainer)loading).AddService(typeof(IVsRegisterScciProvider), registrar);
            loading.ReadSolutionProps(null, null, null, "3DSALMSolutionProperties", 1, bag);
            Assert.Equal(new[] { GuidList.GuidAlmProvider }, registrar.Providers);
            // A null hierarchy here stands for the solution itself.
            Assert.True(service.IsProjectControlled(null));
            var save = new VSQUERYSAVESLNPROPS[1];
            // The binding just read matches the current workspace, so there is nothing to save.
            loading.QuerySaveSolutionProps(null, save);
            Assert.Equal(VSQUERYSAVESLNPROPS.QSP_HasNoDirtyProps, save[0]);

            // Bound to another workspace: the next save writes the binding of this one.
            bag.Values["SolutionBindings"] = "INT";
            // A binding to INT differs from the current DEV workspace, so the properties become
            // dirty.
            loading.ReadSolutionProps(null, null, null, "3DSALMSolutionProperties", 1, bag);
            loading.QuerySaveSolutionProps(null, save);
            Assert.Equal(VSQUERYSAVESLNPROPS.QSP_HasDirtyProps, save[0]);

            // Closed: the solution opened next, without a binding nor an element as its file, has
            // no properties.
            service.OnAfterCloseSolution(null);
            ((IServiceContainer)loading).AddService(typeof(SVsSolution), AlmPaneTests.Fake.Of(typeof(IVsSolution)));
            loading.QuerySaveSolutionProps(null, save);
            Assert.Equal(VSQUERYSAVESLNPROPS.QSP_HasNoProps, save[0]);
        }
    }
}
