using QuavaNex.VisualStudio.Rfl.Infrastructure.Services.RflCommandResults;

namespace QuavaNex.VisualStudio.Rfl.Infrastructure.Services
{
    /// <summary>
    /// The server commands of the authoring services.
    /// </summary>
    public interface IRflDataService
    {
        RflLoginResult Login(string userName, string password, string domain);

        RflLogoutResult Logout();

        RflAboutResult About();
    }
}
