/*
 * Code-behind for a WPF user control; InitializeComponent builds the content declared in its XAML.
 */
using System.Windows.Controls;

namespace QuavaNex.VisualStudio.IDE.Package.Shell.Views.HelpViewer {
    public partial class HelpViewerOptionView : UserControl {
        public HelpViewerOptionView() {
            this.InitializeComponent();
        }
    }
}
