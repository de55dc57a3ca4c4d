using QuavaNex.VisualStudio.IDE.Business.Shell.Documents;

namespace QuavaNex.VisualStudio.IDE.Application.Shell.ViewModels
{
    /// <summary>
    /// One dictionary entry as the object browser's views show it (bound by property name).
    /// </summary>
    public class EntryViewModel
    {
        public EntryViewModel(DictionaryDocumentEntry entry)
        {
            FeatureName = entry.FeatureName;
            InterfaceName = entry.InterfaceName;
            LibraryName = entry.LibraryName;
            FrameworkName = entry.FrameworkName;
        }

        public string FeatureName { get; private set; }

        public string InterfaceName { get; private set; }

        public string LibraryName { get; private set; }

        public string FrameworkName { get; private set; }
    }
}
