namespace QuavaNex.VisualStudio.IDE.Business.Shell.Documents
{
    /// <summary>
    /// One line of a dictionary file: a feature, the interface it implements, and the library
    /// and framework that hold the implementation.
    /// </summary>
    public class DictionaryDocumentEntry
    {
        public DictionaryDocumentEntry(string featureName, string interfaceName, string libraryName, string frameworkName)
        {
            FeatureName = featureName;
            InterfaceName = interfaceName;
            LibraryName = libraryName;
            FrameworkName = frameworkName;
        }

        public string FeatureName { get; private set; }

        public string InterfaceName { get; private set; }

        public string LibraryName { get; private set; }

        public string FrameworkName { get; private set; }
    }
}
