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

        void CheckoutFile(string fileName);

        void Synchronize();

        void Promote();
    }
}
