using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using QuavaNex.VisualStudio.CATWSViewBase;
using QuavaNex.VisualStudio.IDE.Application.Shell.Services;
using IWorkspaceUIService = QuavaNex.VisualStudio.Wlm.Application.Services.IWorkspaceUIService;

namespace QuavaNex.VisualStudio.WLMProvider
{
    /// <summary>
    /// The tool window of the workspace explorer (View.WorkspaceExplorer3DS): it shows the explorer
    /// panel of the workspace UI service, and its selection in the Properties window.
    /// </summary>
    [Guid("8456c353-65f8-464c-b918-cb0d4645e4ca")]
    public class WorkspaceExplorerToolWindow : ToolWindowPane
    {
        private WSExplorerPane _explorer;

        public WorkspaceExplorerToolWindow() : base(null)
        {
            Caption = "Workspace Explorer";
        }

        protected override void Initialize()
        {
            base.Initialize();
            var explorerUIService = (IExplorerUIService)GetService(typeof(IWorkspaceUIService));
            _explorer = (WSExplorerPane)explorerUIService.ExplorerView;
            _explorer.TrackSelection = GetService(typeof(STrackSelection)) as ITrackSelection;
        }

        public override IWin32Window Window
        {
            get { return _explorer; }
        }
    }
}
