using QuavaNex.VisualStudio.IDE.Business.Shell.Services;

namespace QuavaNex.VisualStudio.Wlm.Business.Model
{
    /// <summary>
    /// A WLM workspace: Path is its projection directory.
    /// </summary>
    public class Workspace : IWorkspace
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Path { get; set; }

        /// <summary>
        /// Whether merges wait in the workspace, to be solved before it synchronizes.
        /// </summary>
        public bool HasConflicts { get; set; }

        /// <summary>
        /// Whether the workspace sees the internal dictionaries whole.
        /// </summary>
        public bool IsInternal { get; set; }
    }
}
