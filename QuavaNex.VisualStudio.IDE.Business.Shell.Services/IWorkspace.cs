namespace QuavaNex.VisualStudio.IDE.Business.Shell.Services
{
    /// <summary>
    /// A workspace: its folder, and whether it is internal (sees the internal dictionaries whole)
    /// or external (sees of them only the features that its index lists).
    /// </summary>
    public interface IWorkspace
    {
        string Path { get; }

        bool IsInternal { get; }
    }
}
