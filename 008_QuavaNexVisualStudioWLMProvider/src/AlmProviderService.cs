using EnvDTE;
using QuavaNex.VisualStudio.CATSCMBase;

namespace QuavaNex.VisualStudio.WLMProvider
{
    /// <summary>
    /// The source-control provider service of the ALM workspaces.
    /// </summary>
    public class AlmProviderService
    {
        /// <summary>
        /// Asks the user to connect: shows the explorer of the work items, where the user signs in.
        /// </summary>
        public static void RequestConnection()
        {
            var provider = CatToolServices.Instance.ServiceProvider;
            var dte = provider == null ? null : provider.GetService(typeof(DTE)) as DTE;
            if (dte != null)
                dte.ExecuteCommand("View.SolveTorRDExplorer", "");
        }
    }
}
