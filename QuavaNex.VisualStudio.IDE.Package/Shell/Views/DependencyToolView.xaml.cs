/*
 * Code-behind for a WPF user control whose constructor loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace QuavaNex.VisualStudio.IDE.Package.Shell.Views {
    public partial class DependencyToolView : UserControl {
        public DependencyToolView() {
            this.InitializeComponent();
        }
    }
}
