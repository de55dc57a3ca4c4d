using System.Collections.Generic;
using System.IO;

namespace QuavaNex.VisualStudio.IDE.Package.Shell.Views.ObjectBrowser
{
    /// <summary>
    /// What the object browser loads: the workspace's dictionary files and the index file.
    /// </summary>
    public class ObjectBrowserConfig
    {
        public IEnumerable<FileInfo> DictionaryFiles { get; set; }

        public FileInfo IndexFile { get; set; }
    }
}
