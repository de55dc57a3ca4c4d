using System.Windows.Forms;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace QuavaNex.VisualStudio.CATWSViewBase
{
    /// <summary>
    /// The panel of the workspace explorer that hosts the workspace tree; what is selected in it
    /// reaches the Properties window through its selection service.
    /// </summary>
    public class WSExplorerPane : UserControl
    {
        private readonly SelectionContainer _selectionContainer = new SelectionContainer();

        public ITrackSelection TrackSelection { get; set; }

        public SelectionContainer SelectionContainer
        {
            get { return _selectionContainer; }
        }
    }
}
