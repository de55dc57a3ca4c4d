namespace QuavaNex.VisualStudio.IDE.Application.Shell.Services
{
    /// <summary>
    /// The user-interface service of a workspace provider, as the IDE shell knows it; the
    /// workspace operations are those of the provider's own IWorkspaceUIService.
    /// </summary>
    public interface IWorkspaceUIService
    {
    }
}
