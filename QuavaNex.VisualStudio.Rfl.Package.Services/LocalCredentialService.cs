using System;
using System.Net;
using QuavaNex.VisualStudio.Common.Application.Services;
using QuavaNex.VisualStudio.Rfl.Package.OptionPages;

namespace QuavaNex.VisualStudio.Rfl.Package.Services
{
    /// <summary>
    /// Credential of the standalone mode: the configured server address, with no user name or
    /// password.
    /// </summary>
    public class LocalCredentialService : ICredentialService
    {
        private readonly IMainOptions _options;

        public LocalCredentialService(IMainOptions options)
        {
            if (options == null)
                throw new ArgumentNullException("options");

            _options = options;
        }

        public NetworkCredential GetCredential()
        {
            return new NetworkCredential(null, (string)null, _options.ServerAddress);
        }
    }
}
