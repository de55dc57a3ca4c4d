using System.Collections.Generic;
using System.IO;

namespace QuavaNex.VisualStudio.IDE.Business.Shell.Services
{
    /// <summary>
    /// The current workspace and its dictionary files, as the object browser reads them.
    /// </summary>
    public interface IWorkspaceService
    {
        IWorkspace CurrentWorkspace { get; }

        /// <summary>
        /// The dictionary files of the current workspace, internal and external.
        /// </summary>
        IEnumerable<FileInfo> EnumerateDictionaries();

        /// <summary>
        /// The index file listing the features of the internal dictionaries that an external
        /// workspace may see, or null when the workspace has none.
        /// </summary>
        FileInfo GetIndex();
    }
}
