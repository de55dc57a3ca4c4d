using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell;

namespace QuavaNex.VisualStudio.Scm.Package
{
    /// <summary>
    /// The package of the source-code-management (PLM integrator) mode; its being installed turns
    /// that mode on.
    /// </summary>
    [PackageRegistration(UseManagedResourcesOnly = true)]
    [Guid("2b6f9a44-8e57-4c2d-a0f3-94d1e6b7c215")]
    public sealed class ScmPackage : Microsoft.VisualStudio.Shell.Package
    {
    }
}
