using System;

namespace QuavaNex.VisualStudio.IDE.Application.Shell.Services
{
    /// <summary>
    /// The shell of the workspaces: tells when the provider of the active services changes.
    /// </summary>
    public interface IWorkspaceShell
    {
        event EventHandler<ServiceProviderChangedEventArgs> ServiceProviderChanged;

        /// <summary>
        /// The provider of the active services.
        /// </summary>
        IServiceProvider CurrentServiceProvider { get; set; }

        /// <summary>
        /// The provider added under the id.
        /// </summary>
        IServiceProvider GetServiceProvider(string providerId);
    }
}
