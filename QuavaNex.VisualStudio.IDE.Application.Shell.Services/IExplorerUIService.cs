namespace QuavaNex.VisualStudio.IDE.Application.Shell.Services
{
    /// <summary>
    /// Gives the explorer panel that a tool window shows.
    /// </summary>
    public interface IExplorerUIService
    {
        object ExplorerView { get; }
    }
}
