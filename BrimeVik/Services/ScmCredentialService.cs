using System;
using System.Security;
using System.Net;

using QuavaNex.VisualStudio.Common.Application.Services;

using QuavaNex.VisualStudio.Rfl.Package.OptionPages;

namespace BrimeVik.Services
{
    /// <summary>
    /// SCM / PLM Integrator Credential Service.
    /// </summary>
    public class ScmCredentialService : ICredentialService
    {
        /// <summary>
        /// Required at construction; GetCredential reads the server address from it on every call.
        /// </summary>
        private readonly IMainOptions _options;


        public IMainOptions Options { get { return _options; } }

        // Required by IRflDataService and IRflUIService concrete class

        public ScmCredentialService(IMainOptions options)
        {
            if (options == null)
                throw new ArgumentNullException("options");

            _options = options;
        }


        #region ICredentialService Members

        // Actually, Standalone RFL only ask for an ApiKey
        public NetworkCredential GetCredential()
        {
            string username = null;         //String;
            SecureString password = null;   //SecureString;
            // Only the domain carries data: it is the configured server address; user name and
            // password are always null.
            string domain = Options.ServerAddress;      //String;
            NetworkCredential credential = new NetworkCredential(username, password, domain);
            return credential;
        }

        #endregion ICredentialService Members
    }
}
