using System;
using System.Net;
using System.Security;
using System.Security.Authentication;
using System.Threading.Tasks;
using QuavaNex.VisualStudio.Rfl.Infrastructure.Services;

namespace QuavaNex.VisualStudio.Rfl.Application.Shell.Services
{
    /// <summary>
    /// Signs the user in and out through a data service. The work is done before the task is
    /// returned, so a caller that waits on the task cannot block it.
    /// </summary>
    public class AuthoringService : Business.Local.Services.IAuthoringService, Scm.Business.Services.IAuthoringService
    {
        private readonly IRflDataService _rflDataService;

        public AuthoringService(IRflDataService rflDataService)
        {
            if (rflDataService == null)
                throw new ArgumentNullException("rflDataService");

            _rflDataService = rflDataService;
        }

        public string CurrentUserName { get; private set; }

        /// <summary>
        /// A sign-in the server refuses fails the task and leaves the user signed out.
        /// </summary>
        public async Task ConnectAsync(string login, SecureString password, string serverName)
        {
            var result = _rflDataService.Login(login, new NetworkCredential(string.Empty, password).Password, serverName);
            if (!result.IsSuccess)
                throw new AuthenticationException(result.RequestResult == null ? login : result.RequestResult.Description);

            CurrentUserName = login;
        }

        public async Task DisconnectAsync()
        {
            if (_rflDataService.Logout().IsSuccess)
                CurrentUserName = null;
        }
    }
}
