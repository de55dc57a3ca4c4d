using System.ComponentModel;
using Microsoft.VisualStudio.Shell;

namespace QuavaNex.VisualStudio.Rfl.Package.OptionPages
{
    /// <summary>
    /// The options page "QuavaNex > SolveTorRnD platform"; Visual Studio keeps its values.
    /// </summary>
    public class SolveTorRnDViewOptions : DialogPage, IMainOptions
    {
        [Category("Server")]
        [DisplayName("Server address")]
        [Description("Address of the server the services connect to.")]
        public string ServerAddress { get; set; }
    }
}
