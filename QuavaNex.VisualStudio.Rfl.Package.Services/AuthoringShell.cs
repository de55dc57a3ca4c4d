using EnvDTE;
using Microsoft.VisualStudio.Shell.Interop;
using QuavaNex.VisualStudio.IDE.Package.Shell.Services;
using QuavaNex.VisualStudio.Rfl.Application.Shell.Services;

namespace QuavaNex.VisualStudio.Rfl.Package.Services
{
    /// <summary>
    /// The shell of the authoring services: a workspace shell whose providers are those of the
    /// authoring modes.
    /// </summary>
    public class AuthoringShell : WorkspaceShell, IAuthoringShell
    {
        public AuthoringShell(DTE dte, IVsShell vsShell) : base(dte, vsShell)
        {
        }
    }
}
