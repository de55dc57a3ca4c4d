using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace QuavaNex.VisualStudio.IDE.Application.Shell.ViewModels
{
    /// <summary>
    /// The help viewer's documents: the files of a help folder, the one selected opening in the
    /// browser.
    /// </summary>
    public class HelpViewerViewModel
    {
        public HelpViewerViewModel(string helpFolder)
        {
            Entries = Directory.Exists(helpFolder) ? new DirectoryInfo(helpFolder).GetFiles() : new FileInfo[0];
        }

        public IList<FileInfo> Entries { get; private set; }

        public FileInfo SelectedEntry { get; set; }

        public void DisplayInBrowser()
        {
            if (SelectedEntry != null)
                Process.Start(SelectedEntry.FullName);
        }
    }
}
