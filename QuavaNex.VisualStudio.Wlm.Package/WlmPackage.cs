using System.Runtime.InteropServices;

namespace QuavaNex.VisualStudio.Wlm.Package
{
    /// <summary>
    /// The package of the WLM workspaces: its GUID names the provider of their services in the
    /// workspace shell.
    /// </summary>
    [Guid(GuidString)]
    public sealed class WlmPackage : Microsoft.VisualStudio.Shell.Package
    {
        public const string GuidString = "6c1f2a4e-3b8d-4f0e-9a57-2d3c8b1e7f40";
    }
}
