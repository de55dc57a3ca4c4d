using System.Net;
using QuavaNex.VisualStudio.Common.Application.Services;
using QuavaNex.VisualStudio.WLMModel;

namespace QuavaNex.VisualStudio.Wlm.Package.Services
{
    /// <summary>
    /// The credential of the WLM client's session; null when not connected.
    /// </summary>
    public class WlmCredentialService : ICredentialService
    {
        public NetworkCredential GetCredential()
        {
            return WlmCommands.CurrentCredential;
        }
    }
}
