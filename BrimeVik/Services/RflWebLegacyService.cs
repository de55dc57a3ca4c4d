using System;

using QuavaNex.VisualStudio.Rfl.Infrastructure;
using QuavaNex.VisualStudio.Rfl.Infrastructure.Services;
using QuavaNex.VisualStudio.Rfl.Infrastructure.Services.RflCommandResults;

using QuavaNex.VisualStudio.WLMModel;

namespace BrimeVik.Services
{
    /// <summary>
    /// Default RFL legacy Web Service, backup in case it is not provided by a specific mode.
    /// </summary>
    public class RflWebLegacyService : IRflDataService
    {
        /// <summary>
        /// Null until a successful Login, and reset to null by a successful Logout.
        /// </summary>
        private Uri _serverAddress;
        /// <summary>
        /// This method returns the url of the server in use.
        /// </summary>
        public Uri ServerAddress
        {
            get { return _serverAddress; }
            protected set { _serverAddress = value; }
        }


        /// <summary>
        /// Required by IRflService concrete class
        /// STANDALONE : constructor may require credential (specific scheme at Login step).
        /// </summary>
        public RflWebLegacyService()
        { }



        #region IRflService Members

        /// <remarks>
        /// The webService part of email is only valid for rfl package.
        /// Also it provides the correct workspace to be used by standalone rfl.
        /// The vcs part of email is always the same as provided.
        /// </remarks>
        public RflLoginResult Login(string userName, string password, string domain)
        {
            // All three arguments are required; an empty string passes these checks.
            if (userName == null)
                throw new ArgumentNullException("userName");
            if (password == null)
                throw new ArgumentNullException("password");
            if (domain == null)
                throw new ArgumentNullException("domain");

            // login
            RflLoginResult result = WlmConnection.Login2(userName, password, domain);
            // verify
            if (result.IsSuccess)
                ServerAddress = new Uri(domain, UriKind.Absolute);

            // continue
            return result;
        }


        public RflLogoutResult Logout()
        {
            // Legacy only !!!
            // RFL Package implements ICatiaLogout
            RflLogoutResult result = WlmConnection.Logout();
            // verify
            if (result.IsSuccess)
                ServerAddress = null;

            // continue
            return result;
        }

        public RflAboutResult About()
        {
            return WlmConnection.About();
        }

        #endregion
    }
}
