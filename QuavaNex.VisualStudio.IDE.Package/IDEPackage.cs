using System;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using QuavaNex.VisualStudio.IDE.Application.Shell.Services;
using QuavaNex.VisualStudio.IDE.Business.Shell.Services;
using QuavaNex.VisualStudio.IDE.Package.Shell.Services;
using QuavaNex.VisualStudio.IDE.Package.Shell.Views.HelpViewer;

namespace QuavaNex.VisualStudio.IDE.Package {
    /// <summary>
    /// This is the class that implements the package exposed by this assembly.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The minimum requirement for a class to be considered a valid package for Visual Studio
    /// is to implement the IVsPackage interface and register itself with the shell.
    /// This package uses the helper classes defined inside the Managed Package Framework (MPF)
    /// to do it: it derives from the Microsoft.VisualStudio.Shell.Package class
    /// that provides the implementation of the IVsPackage interface and uses the
    /// registration attributes defined in the framework to register itself and its
    /// component with the shell.
    /// </para>
    /// </remarks>

    // This attribute tells the PkgDef creation utility (CreatePkgDef.exe) that this class is
    // a package.
    [PackageRegistration(UseManagedResourcesOnly = true)]
    [Guid(GuidList.GuidIDEPkgString)]
    [ProvideMenuResource("IDEPackage.ctmenu", 1)]
    [ProvideService(typeof(IWorkspaceShell))]
    [ProvideToolWindow(typeof(HelpViewerToolWindow))]
    public sealed class IDEPackage : Microsoft.VisualStudio.Shell.Package {

        #region StringProperties

        private readonly string _registryKeyText = @"\QuavaNex\PackageExtensions\Workspace";

        public string RegistryKeyText {
            get {
                return _registryKeyText;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor of the package.
        /// Inside this method you can place any initialization code that does not require
        /// any Visual Studio service because at this point the package object is created but
        /// not sited yet inside Visual Studio environment. The place to do all the other
        /// initialization is the Initialize method.
        /// </summary>
        public IDEPackage() {
            // Runs before the package is sited, so no Visual Studio service may be used here.
            Trace.WriteLine(
                String.Format(CultureInfo.CurrentCulture
                , "Entering constructor for: {0}"
                , ToString()));
        }

        #endregion

        #region CommandHandler

        public void ShowHelpViewer() {
            var window = FindToolWindow(typeof(HelpViewerToolWindow), 0, true);
            ErrorHandler.ThrowOnFailure(((IVsWindowFrame)window.Frame).Show());
        }

        private void OnShowHelpViewer(object sender, EventArgs e) {
            ShowHelpViewer();
        }

        private void AddShowHelpViewerCommand(IMenuCommandService menuCmdService) {
            // ID 513 with the command-set GUID must match the menu resource entry, or the menu
            // item never reaches this handler.
            CommandID HelpViewerCmdID = new CommandID(GuidList.GuidIDECmdSet, 513);
            MenuCommand HelpViewerMenuItem = new MenuCommand(
                new EventHandler(OnShowHelpViewer),
                HelpViewerCmdID);
            // MenuCommandService rejects a second command with the same CommandID, so each Add
            // method must run only once per package.
            menuCmdService.AddCommand(HelpViewerMenuItem);
        }

        /// <summary>
        /// Opens the object browser on the workspace service of the workspace shell's current
        /// provider (the package of the open workspace).
        /// </summary>
        public void ShowObjectBrowser() {
            var workspaceShell = (IWorkspaceShell)GetService(typeof(IWorkspaceShell));
            var workspaceService = workspaceShell.CurrentServiceProvider?.GetService(typeof(IWorkspaceService)) as IWorkspaceService;
            new Shell.Views.ObjectBrowser.ObjectBrowser(workspaceService).Show();
        }

        private void OnShowObjectBrowser(object sender, EventArgs e) {
            ShowObjectBrowser();
        }

        private void AddShowObjectBrowserCommand(IMenuCommandService menuCmdService) {
            // ID 514 shares the command set with 513; the pair must stay distinct and match the
            // menu resource.
            CommandID ObjectBrowserCmdID = new CommandID(GuidList.GuidIDECmdSet, 514);
            MenuCommand ObjectBrowserMenuItem = new MenuCommand(
                new EventHandler(OnShowObjectBrowser),
                ObjectBrowserCmdID);
            menuCmdService.AddCommand(ObjectBrowserMenuItem);
        }

        #endregion

        #region OverridedMethods

        /////////////////////////////////////////////////////////////////////////////
        // Overriden Package Implementation
        #region Package Members

        /// <summary>
        /// Initialization of the package; this method is called right after the package is sited, so this is the place
        /// where you can put all the initialization code that rely on services provided by Visual Studio.
        /// </summary>
        protected override void Initialize() {
            Trace.WriteLine(string.Format(CultureInfo.CurrentCulture, "Entering Initialize() of: {0}", ToString()));
            // base.Initialize() must come first so the framework has set up the package's services
            // before GetService asks for the menu command service.
            base.Initialize();

            // Add help viewer command  
            var serviceContainer = this as IServiceContainer;
            // The workspace shell is offered to the other packages, which load the extensions.
            var workspaceShell = new WorkspaceShell(GetService(typeof(EnvDTE.DTE)) as EnvDTE.DTE, GetService(typeof(SVsShell)) as IVsShell);
            serviceContainer.AddService(typeof(IWorkspaceShell), workspaceShell, true);
            workspaceShell.LoadPackageExtensions();
            // The as-cast yields null if the service is unavailable, and both Add calls below
            // would then throw.
            var menuCmdService = GetService(typeof(IMenuCommandService)) as IMenuCommandService;
            AddShowHelpViewerCommand(menuCmdService);
            AddShowObjectBrowserCommand(menuCmdService);
        }
        #endregion

        #endregion

    }
}
