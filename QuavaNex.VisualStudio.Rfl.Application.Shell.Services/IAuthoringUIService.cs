namespace QuavaNex.VisualStudio.Rfl.Application.Shell.Services
{
    /// <summary>
    /// The user interface of an authoring service, as the tool window asks for it.
    /// </summary>
    public interface IAuthoringUIService
    {
    }
}
