using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;

namespace QuavaNex.VisualStudio.Rfl.Package
{
    /// <summary>
    /// The package of the standalone authoring mode; its being installed turns that mode on.
    /// </summary>
    [PackageRegistration(UseManagedResourcesOnly = true)]
    [Guid("7d0e3e59-1c3a-4f61-9b0c-52b1f3c8a6e1")]
    public sealed class RflPackage : Microsoft.VisualStudio.Shell.Package
    {
    }
}
