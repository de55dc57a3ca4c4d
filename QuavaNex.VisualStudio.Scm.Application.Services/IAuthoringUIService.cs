namespace QuavaNex.VisualStudio.Scm.Application.Services
{
    /// <summary>
    /// The user interface of the source-code-management authoring service, as a service of the
    /// shell.
    /// </summary>
    public interface IAuthoringUIService
    {
    }
}
