namespace QuavaNex.VisualStudio.Rfl.Application.Local.Services
{
    /// <summary>
    /// The user interface of the standalone authoring service, as a service of the shell.
    /// </summary>
    public interface IAuthoringUIService
    {
    }
}
