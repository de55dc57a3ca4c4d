using System;

using System.ComponentModel.Design;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;

using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

using DTE = EnvDTE.DTE;

using Logging = ElveLia.Log;

using QuavaNex.VisualStudio.CATSCMBase;

using QuavaNex.VisualStudio.Common.Application.Services;
using QuavaNex.VisualStudio.Common.Package.Services;
using QuavaNex.VisualStudio.Common.Foundation.Services;

using QuavaNex.VisualStudio.IDE.Package;
using QuavaNex.VisualStudio.IDE.Application.Shell.Services;

using QuavaNex.VisualStudio.Scm.Package;
using QuavaNex.VisualStudio.Scm.Business.Services;
using QuavaNex.VisualStudio.Scm.Application.Services;

using QuavaNex.VisualStudio.Rfl.Business.Local.Services;
using QuavaNex.VisualStudio.Rfl.Business.Shell.Services;
using QuavaNex.VisualStudio.Rfl.Application.Local.Services;
using QuavaNex.VisualStudio.Rfl.Application.Shell.Services;
using QuavaNex.VisualStudio.Rfl.Infrastructure.Services;
using QuavaNex.VisualStudio.Rfl.Package;
using QuavaNex.VisualStudio.Rfl.Package.OptionPages;
using QuavaNex.VisualStudio.Rfl.Package.Services;

using Resources = QuavaNex.VisualStudio.Rfl.Infrastructure.Resources;


using BrimeVik.Services;


namespace BrimeVik
{
    /// <summary>
    /// This is the class that implements the package exposed by this assembly.
    ///
    /// The minimum requirement for a class to be considered a valid package for Visual Studio
    /// is to implement the IVsPackage interface and register itself with the shell.
    /// This package uses the helper classes defined inside the Managed Package Framework (MPF)
    /// to do it: it derives from the Package class that provides the implementation of the
    /// IVsPackage interface and uses the registration attributes defined in the framework to
    /// register itself and its components with the shell. These attributes tell the pkgdef creation
    /// utility what data to put into .pkgdef file.
    /// </summary>
    /// <remarks>
    /// To get loaded into VS, the package must be referred by &lt;Asset Type="Microsoft.VisualStudio.VsPackage" ...&gt; in .vsixmanifest file.
    /// </remarks>
    [PackageRegistration(UseManagedResourcesOnly = true)]
    [Guid("c980a723-c0ea-4afd-b866-64e00a92d586")]
    [ProvideService(typeof(IAuthoringShell))]
    [ProvideService(typeof(QuavaNex.VisualStudio.Rfl.Application.Local.Services.IAuthoringUIService))]
    [ProvideService(typeof(QuavaNex.VisualStudio.Scm.Application.Services.IAuthoringUIService))]
    [ProvideMenuResource("BrimeVik.ctmenu", 1)]
    [ProvideToolWindow(typeof(SolveTorDevExplorerToolWindow))]
    [ProvideOptionPage(typeof(SolveTorRnDViewOptions), "QuavaNex", "SolveTorRnD platform", 102, 105, true)]
    [DefaultRegistryRoot("Software\\Microsoft\\VisualStudio\\10.0")]
    public sealed class BrimeVik : Package
    {
        /// <summary>
        /// Default constructor of the package.
        /// Inside this method you can place any initialization code that does not require
        /// any Visual Studio service because at this point the package object is created but
        /// not sited yet inside Visual Studio environment. The place to do all the other
        /// initialization is the Initialize method.
        /// </summary>
        public BrimeVik()
        {
            // SessionInfo in ElveLia assembly
            ElveLia.SessionInfo.StandAlone = false;

            // Thread names can be set only once; assigning again when the name is already set
            // throws, so the check keeps a second construction on the same thread from failing.
            if (!"Main".Equals(Thread.CurrentThread.Name))
                Thread.CurrentThread.Name = "Main";
        }

        /// <summary>
        /// Returns the frame of the tool window with the given type and instance id, creating the
        /// pane if needed; when reallyShow is false the frame is only created, not displayed.
        /// </summary>
        private IVsWindowFrame ShowToolWindow(Type type, int id, bool reallyShow)
        {
            ToolWindowPane toolWindowPane = FindToolWindow(type, id, true);
            // FindToolWindow with create set to true can still yield no pane or a pane without a
            // frame; either case is reported as a COMException.
            if ((null == toolWindowPane) || (null == toolWindowPane.Frame))
                throw new COMException(Resources.CanNotCreateWindow);
            IVsWindowFrame windowFrame = (IVsWindowFrame)toolWindowPane.Frame;
            if (reallyShow)
                ErrorHandler.ThrowOnFailure(windowFrame.Show());
            return windowFrame;
        }


        /// <summary>
        /// Tri-state result: null when the shell service is missing or the query fails, otherwise
        /// whether the shell reports the package as installed (state 1).
        /// </summary>
        private bool? IsPackageInstalled(Guid guidPackage)
        {
            IVsShell vsShell = GetService(typeof(SVsShell)) as IVsShell;

            if (vsShell == null)
            {
                Trace.WriteLine(String.Format("Cannot get service: {0}.", typeof(IVsShell).ToString()));
                return null;
            }

            int installedState;

            int hr = vsShell.IsPackageInstalled(ref guidPackage, out installedState);

            // Only S_OK counts as an answer; any other code, success codes included, leaves
            // installedState untrusted and yields null.
            if (hr != VSConstants.S_OK)
                return null;

            return installedState == 1;
        }


        /// <summary>
        /// Menu handler; exceptions are logged rather than rethrown, because an exception escaping
        /// a command callback would reach the shell.
        /// </summary>
        private void MenuSolveTorDevExplorerCallback(object sender, EventArgs e)
        {
            try
            {
                this.ShowToolWindow(typeof(SolveTorDevExplorerToolWindow), 0, true);
            }
            catch (Exception ex)
            {
                Logging.MessageNReportLog(ex);
            }
        }


        /// <summary>
        /// Keeps the authoring shell's current provider in step with the workspace: the event's
        /// provider id is the same key used with AddServiceProvider in Initialize.
        /// </summary>
        private void workspaceShell_ServiceProviderChanged(object sender, ServiceProviderChangedEventArgs e)
        {
            IServiceContainer container = this;

            IWorkspaceShell workspaceShell = container.GetService(typeof(IWorkspaceShell)) as IWorkspaceShell;
            if (workspaceShell == null)
            {
                Trace.WriteLine(String.Format(CultureInfo.CurrentCulture, "Cannot get service: {0}.", typeof(IWorkspaceShell).ToString()));
                return;
            }

            IAuthoringShell authoringShell = container.GetService(typeof(IAuthoringShell)) as IAuthoringShell;
            if (authoringShell == null)
            {
                Trace.WriteLine(String.Format(CultureInfo.CurrentCulture, "Cannot get service: {0}.", typeof(IAuthoringShell).ToString()));
                return;
            }

            // The workspace shell also switches to providers that hold no authoring services
            // (WlmPackage's, when a WLM workspace opens): the authoring shell keeps its own then.
            try
            {
                authoringShell.CurrentServiceProvider = authoringShell.GetServiceProvider(e.ServiceProviderId);
            }
            catch (System.Collections.Generic.KeyNotFoundException)
            {
            }
        }


        /// <summary>
        /// Initialization of the package; this method is called right after the package is sited, so this is the place
        /// where you can put all the initialization code that rely on services provided by VisualStudio.
        /// </summary>
        protected override void Initialize()
        {
            Trace.WriteLine(String.Format(CultureInfo.CurrentUICulture, "Entering Initialize() of: {0}", this.ToString()));

            // base.Initialize must run first so the package is sited and GetService/AddService
            // work.
            base.Initialize();
            GarmeNo.SolveTorPackage.Package = this;

            IServiceContainer container = this;
            container.AddService(typeof(IAnalyticsService), new QuavaNex.VisualStudio.Stubs.AnalyticsService(), true);
            DTE dte = container.GetService(typeof(DTE)) as DTE;
            if (dte == null)
            {
                Trace.WriteLine(String.Format(CultureInfo.CurrentUICulture, "Cannot get service: {0}.", typeof(DTE).ToString()));
                return;
            }

            IVsShell vsShell = container.GetService(typeof(SVsShell)) as IVsShell;
            if (vsShell == null)
            {
                Trace.WriteLine(String.Format(CultureInfo.CurrentUICulture, "Cannot get service: {0}.", typeof(IVsShell).ToString()));
                return;
            }

            AuthoringShell authoringShell = new AuthoringShell(dte, vsShell);

            // Registered with promotion (true) so other packages can query IAuthoringShell through
            // the shell; this must precede LoadPackageExtensions, which may rely on it.
            container.AddService(typeof(IAuthoringShell), authoringShell, true);

            authoringShell.LoadPackageExtensions();

            // cleanup obsolete CAT environment variables
            CatToolServices.Instance.TckInit("", true);

            IWorkspaceShell workspaceShell = container.GetService(typeof(IWorkspaceShell)) as IWorkspaceShell;
            if (workspaceShell == null)
            {
                Trace.WriteLine(String.Format(CultureInfo.CurrentCulture, "Cannot get service: {0}.", typeof(IWorkspaceShell).ToString()));
                return;
            }

            // Null when the dialog page is not a SolveTorRnDViewOptions; the credential services
            // would then throw ArgumentNullException.
            IMainOptions options = base.GetDialogPage(typeof(SolveTorRnDViewOptions)) as SolveTorRnDViewOptions;

            IFileService fileService = new FileService();
            IMessageService messageService = new MessageService();


            // STANDALONE : Actually, there is no obvious way to identify whether the current IDE instance has been launched "standalone" or not.
            // Consequently, the current implementation relies on the GUID of the RFL Package.
            bool? IsStandaloneRflInstalled = IsPackageInstalled(typeof(RflPackage).GUID);

            // If installation cannot be determined, initialization stops here: no SCM services, no
            // event subscription and no menu command are set up.
            if (!IsStandaloneRflInstalled.HasValue)
            {
                Trace.WriteLine(String.Format(CultureInfo.CurrentUICulture, "Cannot check if following package is installed : {0}", typeof(RflPackage).ToString()));
                return;
            }
            else if (IsStandaloneRflInstalled == true)
            {
                // Created but not passed to anything in this method.
                ICredentialService credentialService = new LocalCredentialService(options);

                IRflDataService rflService = new RflWebLegacyService();

                QuavaNex.VisualStudio.Rfl.Application.Shell.Services.AuthoringService authoringService = new QuavaNex.VisualStudio.Rfl.Application.Shell.Services.AuthoringService(rflService);
                QuavaNex.VisualStudio.Rfl.Application.Local.Services.IAuthoringUIService uiService = new LocalRflUIService(messageService, authoringService);

                // Add standalone services (standalone = not PLM integrator)
                container.AddService(typeof(QuavaNex.VisualStudio.Rfl.Business.Local.Services.IAuthoringService), authoringService, true);
                container.AddService(typeof(QuavaNex.VisualStudio.Rfl.Application.Local.Services.IAuthoringUIService), uiService, true);

                // Provider registered under the IDE package GUID;
                // workspaceShell_ServiceProviderChanged selects it when the event carries that id.
                IServiceContainer localServiceContainer = new ServiceContainer();

                localServiceContainer.AddService(typeof(QuavaNex.VisualStudio.Rfl.Business.Shell.Services.IAuthoringService), authoringService);
                localServiceContainer.AddService(typeof(QuavaNex.VisualStudio.Rfl.Application.Shell.Services.IAuthoringUIService), uiService);

                authoringShell.AddServiceProvider(typeof(IDEPackage).GUID.ToString(), localServiceContainer);
            }

            // Both modes can be active at once; each registers its own provider under a different
            // key.
            bool? IsPLMIntegratorRflInstalled = IsPackageInstalled(typeof(ScmPackage).GUID);

            if (!IsPLMIntegratorRflInstalled.HasValue)
            {
                Trace.WriteLine(String.Format(CultureInfo.CurrentUICulture, "Cannot check if the following package is installed : {0}", typeof(ScmPackage).ToString()));
                return;
            }
            else if (IsPLMIntegratorRflInstalled == true)
            {
                ICredentialService credentialService = new ScmCredentialService(options);
                IRflDataService rflService = new RflWebLegacyService();

                // The same AuthoringService type as in standalone mode, but a separate instance
                // with its own RflWebLegacyService.
                QuavaNex.VisualStudio.Rfl.Business.Shell.Services.IAuthoringService authoringService = new QuavaNex.VisualStudio.Rfl.Application.Shell.Services.AuthoringService(rflService);
                QuavaNex.VisualStudio.Scm.Application.Services.IAuthoringUIService uiService = new ScmRflUIService(messageService, authoringService);

                // Add PLM integrator (or SCM : source control management) services
                container.AddService(typeof(QuavaNex.VisualStudio.Scm.Business.Services.IAuthoringService), authoringService, true);
                container.AddService(typeof(QuavaNex.VisualStudio.Scm.Application.Services.IAuthoringUIService), uiService, true);

                IServiceContainer localServiceContainer = new ServiceContainer();

                localServiceContainer.AddService(typeof(QuavaNex.VisualStudio.Rfl.Business.Shell.Services.IAuthoringService), authoringService);
                localServiceContainer.AddService(typeof(QuavaNex.VisualStudio.Rfl.Application.Shell.Services.IAuthoringUIService), uiService);

                authoringShell.AddServiceProvider(typeof(ScmPackage).GUID.ToString(), localServiceContainer);
            }

            // after Add/Remove services, subscribe to events.
            workspaceShell.ServiceProviderChanged += new EventHandler<ServiceProviderChangedEventArgs>(workspaceShell_ServiceProviderChanged);

            // The SCM provider is the default; if SCM is not installed the lookup is by an
            // unregistered key.
            if (authoringShell.CurrentServiceProvider == null)
            {
                // set to default PLM Integrator, if exists
                authoringShell.CurrentServiceProvider = authoringShell.GetServiceProvider(typeof(ScmPackage).GUID.ToString());
            }

            try
            {
                Guid toolWindowGUID = new Guid("493e3ba6-d851-46e6-90b9-b748f8674f8f");
                IVsUIShell shell = (IVsUIShell)this.GetService(typeof(SVsUIShell));
                IVsWindowFrame frame1;
                // FTW_fForceCreate creates these two tool windows now even though they are not
                // shown; the returned HRESULTs and frames are ignored.
                shell.FindToolWindow((uint)__VSFINDTOOLWIN.FTW_fForceCreate, ref toolWindowGUID, out frame1);

                Guid toolWindowGUID2 = new Guid("e219041a-042e-4ca8-b8bb-9dacc420d992");
                IVsUIShell shell2 = (IVsUIShell)this.GetService(typeof(SVsUIShell));
                IVsWindowFrame frame2;
                shell2.FindToolWindow((uint)__VSFINDTOOLWIN.FTW_fForceCreate, ref toolWindowGUID2, out frame2);

                // Set up the SolveTorDevExplorer menu command corresponding to the command placement defined in the .vsct file
                OleMenuCommandService mcs = GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
                // Without the menu command service the command is simply not added; any exception
                // in this block is logged and package load still completes.
                if (null != mcs)
                {
                    // Create the command for the menu item.
                    CommandID menuCommandID = new CommandID(GuidList.GuidIDECmdSet, (int)PkgCmdIdList.CmdidSolveTorDevExplorer);
                    MenuCommand menuItem = new MenuCommand(MenuSolveTorDevExplorerCallback, menuCommandID);
                    mcs.AddCommand(menuItem);
                }
            }
            catch (Exception ex)
            {
                Logging.SilentReport(ex);
            }
        }
    }
}
