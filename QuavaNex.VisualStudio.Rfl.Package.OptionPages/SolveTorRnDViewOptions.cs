using System.ComponentModel;
using ElveLia;
using Microsoft.VisualStudio.Shell;

namespace QuavaNex.VisualStudio.Rfl.Package.OptionPages
{
    /// <summary>
    /// The options page "QuavaNex > SolveTorRnD platform". Its values are the extension's settings
    /// (ApplicationSettings), which the explorer and the commands read; Visual Studio keeps no copy
    /// of them (hidden from its settings storage).
    /// </summary>
    public class SolveTorRnDViewOptions : DialogPage, IMainOptions
    {
        [Category("Server")]
        [DisplayName("Server address")]
        [Description("Address of the server the services connect to.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ServerAddress
        {
            get { return ApplicationSettings.ServerName; }
            set { ApplicationSettings.ServerName = value; }
        }

        [Category("Compare")]
        [DisplayName("Compare tool")]
        [Description("Program that compares a file with another version of it.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string CompareTool
        {
            get { return ApplicationSettings.StoredDiffTool; }
            set { ApplicationSettings.DiffTool = value; }
        }
    }
}
