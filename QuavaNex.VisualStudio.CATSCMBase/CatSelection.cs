using System.Collections.Generic;
using EnvDTE;

namespace QuavaNex.VisualStudio.CATSCMBase
{
    /// <summary>
    /// The logical selection of the host: what is selected in its active window.
    /// </summary>
    public static class CatSelection
    {
        /// <summary>
        /// The files of the selected items of the host's active window, or else the active
        /// document; empty without a host.
        /// </summary>
        public static IList<string> GetSelectionFiles()
        {
            var files = new List<string>();
            var dte = CatToolServices.Instance.GetService<DTE>(typeof(DTE));
            if (dte == null)
                return files;
            foreach (SelectedItem item in dte.SelectedItems)
                if (item.ProjectItem != null && item.ProjectItem.FileCount > 0)
                    files.Add(item.ProjectItem.FileNames[1]);
            if (files.Count == 0 && dte.ActiveDocument != null)
                files.Add(dte.ActiveDocument.FullName);
            return files;
        }
    }
}
