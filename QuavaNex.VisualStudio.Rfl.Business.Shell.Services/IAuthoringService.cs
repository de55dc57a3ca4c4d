using System.Security;
using System.Threading.Tasks;

namespace QuavaNex.VisualStudio.Rfl.Business.Shell.Services
{
    /// <summary>
    /// Signs the user in to and out of the server.
    /// </summary>
    public interface IAuthoringService
    {
        /// <summary>
        /// Null while no user is signed in.
        /// </summary>
        string CurrentUserName { get; }

        Task ConnectAsync(string login, SecureString password, string serverName);

        Task DisconnectAsync();
    }
}
