using System.ComponentModel.Design;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;
using QuavaNex.VisualStudio.CATWSViewBase;
using QuavaNex.VisualStudio.Common.Foundation.Services;
using QuavaNex.VisualStudio.Common.Package.Services;
using QuavaNex.VisualStudio.IDE.Application.Shell.Services;
using QuavaNex.VisualStudio.IDE.Business.Shell.Services;
using QuavaNex.VisualStudio.IDE.Package.Shell.Services;
using QuavaNex.VisualStudio.Wlm.Application.Services;
using QuavaNex.VisualStudio.Wlm.Business.Services;
using QuavaNex.VisualStudio.Wlm.Package.Services;
using QuavaNex.VisualStudio.WLMProvider;
using QuavaNex.VisualStudio.WLMProvider.Services;

namespace QuavaNex.VisualStudio.Wlm.Package
{
    /// <summary>
    /// The package of the WLM workspaces: its GUID names the provider of their services in the
    /// workspace shell. It offers the workspace UI service to the whole IDE (the ALM helper pane,
    /// the source-control provider's commands) and, to the workspace shell, the workspace service
    /// that the object browser reads. Its explorer view is the workspace explorer's panel.
    /// </summary>
    [PackageRegistration(UseManagedResourcesOnly = true)]
    [ProvideService(typeof(Wlm.Application.Services.IWorkspaceUIService))]
    [Guid(GuidString)]
    public sealed class WlmPackage : Microsoft.VisualStudio.Shell.Package
    {
        public const string GuidString = "6c1f2a4e-3b8d-4f0e-9a57-2d3c8b1e7f40";

        protected override void Initialize()
        {
            base.Initialize();
            IServiceContainer container = this;
            var fileService = new FileService();
            IForgeService forgeService = new ForgeService(new WlmClientLegacyService(fileService), fileService);
            var uiService = new WlmWorkspaceUIService(new MessageService(), new WlmCredentialService(), forgeService);

            // Promoted, so that Package.GetGlobalService finds it.
            container.AddService(typeof(Wlm.Application.Services.IWorkspaceUIService), uiService, true);

            var workspaceShell = GetService(typeof(IWorkspaceShell)) as WorkspaceShell;
            if (workspaceShell == null)
            {
                Trace.WriteLine(string.Format("Cannot get service: {0}.", typeof(IWorkspaceShell)));
                return;
            }
            // The workspace explorer's panel, with the ALM tool on its tree.
            var explorer = new WSExplorerPane();
            explorer.AddTool(new ALMEngineUI());
            uiService.ExplorerView = explorer;

            IServiceContainer workspaceServices = new ServiceContainer();
            workspaceServices.AddService(typeof(IWorkspaceService), forgeService);
            workspaceShell.AddServiceProvider(typeof(WlmPackage).GUID.ToString(), workspaceServices);
        }
    }
}
