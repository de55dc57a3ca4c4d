namespace QuavaNex.VisualStudio.IDE.Business.Shell.Documents
{
    /// <summary>
    /// One line of an index file: the name of a feature that external workspaces may see.
    /// </summary>
    public class IndexDocumentEntry
    {
        public IndexDocumentEntry(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
