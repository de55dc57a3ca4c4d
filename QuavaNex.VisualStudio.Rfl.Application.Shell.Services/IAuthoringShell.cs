using System;

namespace QuavaNex.VisualStudio.Rfl.Application.Shell.Services
{
    /// <summary>
    /// Holds the providers of the authoring services by id, and the one in use.
    /// </summary>
    public interface IAuthoringShell
    {
        IServiceProvider CurrentServiceProvider { get; set; }

        IServiceProvider GetServiceProvider(string providerId);
    }
}
