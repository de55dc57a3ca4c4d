using System.Windows.Forms;

namespace QuavaNex.VisualStudio.CATWSViewBase
{
    /// <summary>
    /// A tool that can open a workspace through the open-workspace wizard: it gives the wizard its
    /// page, checks it, and opens the chosen workspace.
    /// </summary>
    public interface IOpenWorkspace
    {
        int OnActivateOpenTabs(string workspaceName);

        /// <summary>
        /// Opens the workspace named wsName (the page's choice when empty), and gives back its
        /// name; 0 on success.
        /// </summary>
        int OnFinishOpenTask(ref string wsName);

        int OnCancelOpenTask();

        string GetOpenName();

        Control GetWizardOpenCont();

        bool OpenValidation();
    }
}
