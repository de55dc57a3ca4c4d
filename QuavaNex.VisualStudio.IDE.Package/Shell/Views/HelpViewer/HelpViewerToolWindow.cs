using System.IO;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;
using QuavaNex.VisualStudio.IDE.Application.Shell.ViewModels;

namespace QuavaNex.VisualStudio.IDE.Package.Shell.Views.HelpViewer
{
    /// <summary>
    /// The tool window of the help viewer, on the documents of the "Help" folder beside the package.
    /// </summary>
    [Guid("5d0c4a5e-8f3b-4c61-9a57-2b1f0e6d7c43")]
    public class HelpViewerToolWindow : ToolWindowPane
    {
        public HelpViewerToolWindow()
            : base(null)
        {
            Caption = "Help Viewer";
            var helpFolder = Path.Combine(Path.GetDirectoryName(typeof(HelpViewerToolWindow).Assembly.Location), "Help");
            Content = new HelpViewerView { DataContext = new HelpViewerViewModel(helpFolder) };
        }
    }
}
