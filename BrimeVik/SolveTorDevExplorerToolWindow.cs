/*
 * Hosts the explorer view of the current authoring service provider in a Visual Studio tool window
 * and feeds the Properties window. Initialize takes the view from the explorer UI service and
 * hands UpdateProperties to the WLM properties window as its update delegate. Window then returns
 * the view stored there. UpdateProperties puts the given property set, or nothing, into the shared
 * selection container and pushes it through the shell's selection tracking.
 */
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using QuavaNex.VisualStudio.IDE.Application.Shell.Services;
using QuavaNex.VisualStudio.Rfl.Application.Shell.Services;
using QuavaNex.VisualStudio.WLMView;

namespace BrimeVik
{
    /// <summary>
    /// The tool window of the explorer of work items: it shows the explorer panel of the authoring
    /// services in use, and sends the properties of the selected object to the Properties window.
    /// </summary>
    [Guid("493e3ba6-d851-46e6-90b9-b748f8674f8f")]
    public class SolveTorDevExplorerToolWindow : ToolWindowPane
    {
        /// <summary>
        /// Reused for every update; its selectable and selected objects are always set to the same
        /// list.
        /// </summary>
        private readonly SelectionContainer _selectionContainer = new SelectionContainer();
        private object _explorerView;

        public SolveTorDevExplorerToolWindow() : base(null)
        {
            Caption = "SolveTorDevExplorer";
        }

        protected override void Initialize()
        {
            base.Initialize();

            var authoringShell = (IAuthoringShell)GetService(typeof(IAuthoringShell));
            var uiService = (IExplorerUIService)authoringShell.CurrentServiceProvider.GetService(typeof(IAuthoringUIService));
            _explorerView = uiService.ExplorerView;
            // Assignment replaces any earlier delegate, so updates reach the pane that initialized
            // last.
            WlmPropertiesWindow.UpdateDelegate = UpdateProperties;
        }

        public override IWin32Window Window
        {
            get { return (IWin32Window)_explorerView; }
        }

        private void UpdateProperties(PropertySet propertySet)
        {
            // Without the selection tracking service the update is dropped.
            var trackSelection = GetService(typeof(STrackSelection)) as ITrackSelection;
            if (trackSelection == null)
                return;

            // A null set gives an empty selection rather than a list holding null.
            var selection = propertySet == null ? new ArrayList() : new ArrayList { propertySet };
            _selectionContainer.SelectableObjects = selection;
            _selectionContainer.SelectedObjects = selection;
            trackSelection.OnSelectChange(_selectionContainer);
        }
    }
}
