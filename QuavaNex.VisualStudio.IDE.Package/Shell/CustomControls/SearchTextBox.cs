using System.Windows.Controls;

namespace QuavaNex.VisualStudio.IDE.Package.Shell.CustomControls
{
    /// <summary>
    /// The text box of the help viewer's search area.
    /// </summary>
    public class SearchTextBox : TextBox
    {
    }
}
