using QuavaNex.VisualStudio.Wlm.Business.Model;
using QuavaNex.VisualStudio.Wlm.Infrastructure.Services;

namespace QuavaNex.VisualStudio.Wlm.Application.Services
{
    /// <summary>
    /// The user-interface service of the WLM workspaces.
    /// </summary>
    public interface IWorkspaceUIService
    {
        /// <summary>
        /// The page of the open-workspace wizard.
        /// </summary>
        object OpenView { get; }

        void OpenWorkspace(Workspace workspace);

        void Refresh(RefreshMode mode);

        /// <summary>
        /// Checks the file out for editing.
        /// </summary>
        void CheckoutFile(string fileName);

        /// <summary>
        /// Checks the workspace's changes in.
        /// </summary>
        void Commit();

        /// <summary>
        /// Brings the changes of the parent workspace.
        /// </summary>
        void Synchronize();

        /// <summary>
        /// Delivers the workspace's changes to its parent.
        /// </summary>
        void Promote();
    }
}
