namespace QuavaNex.VisualStudio.Scm.Business.Services
{
    /// <summary>
    /// The authoring service of the source-code-management (PLM integrator) mode, as a service of
    /// the shell.
    /// </summary>
    public interface IAuthoringService : Rfl.Business.Shell.Services.IAuthoringService
    {
    }
}
