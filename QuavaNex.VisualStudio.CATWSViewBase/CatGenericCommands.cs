using System.Collections.Generic;
using System.Linq;

namespace QuavaNex.VisualStudio.CATWSViewBase
{
    /// <summary>
    /// Commands that the workspace view runs through all of its tools.
    /// </summary>
    public static class CatGenericCommands
    {
        /// <summary>
        /// Opens the named workspace with each tool that can open one, as the open-workspace
        /// wizard does: its page is made, then the open is finished with the name.
        /// </summary>
        public static void OpenWorkspace(List<CATWSViewToolBarAdaptor> tools, string workspaceName)
        {
            foreach (var opener in tools.OfType<IOpenWorkspace>())
            {
                var name = workspaceName;
                opener.OnActivateOpenTabs(name);
                opener.GetWizardOpenCont();
                opener.OnFinishOpenTask(ref name);
            }
        }
    }
}
