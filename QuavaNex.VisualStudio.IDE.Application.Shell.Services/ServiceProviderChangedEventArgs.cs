using System;

namespace QuavaNex.VisualStudio.IDE.Application.Shell.Services
{
    /// <summary>
    /// The new provider of the active services, with the id it was added under.
    /// </summary>
    public class ServiceProviderChangedEventArgs : EventArgs
    {
        public ServiceProviderChangedEventArgs(IServiceProvider serviceProviderInstance, string serviceProviderId)
        {
            ServiceProviderId = serviceProviderId;
        }

        public string ServiceProviderId { get; private set; }
    }
}
