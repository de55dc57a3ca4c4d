namespace QuavaNex.VisualStudio.Rfl.Business.Local.Services
{
    /// <summary>
    /// The authoring service of the standalone mode, as a service of the shell.
    /// </summary>
    public interface IAuthoringService : Shell.Services.IAuthoringService
    {
    }
}
