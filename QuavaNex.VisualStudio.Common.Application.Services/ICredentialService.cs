using System.Net;

namespace QuavaNex.VisualStudio.Common.Application.Services
{
    /// <summary>
    /// Gives the credential to reach the server with.
    /// </summary>
    public interface ICredentialService
    {
        NetworkCredential GetCredential();
    }
}
