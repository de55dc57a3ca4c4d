using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace QuavaNex.VisualStudio.IDE.Business.Shell.Documents
{
    /// <summary>
    /// An index file: one feature name a line; blank lines are skipped.
    /// </summary>
    public class IndexDocument
    {
        private IndexDocument(IEnumerable<IndexDocumentEntry> entries)
        {
            Entries = entries.ToList();
        }

        public IList<IndexDocumentEntry> Entries { get; private set; }

        public static IndexDocument Load(string path)
        {
            return new IndexDocument(File.ReadLines(path)
                .Where(x => !string.IsNullOrWhiteSpace(x))
                .Select(x => new IndexDocumentEntry(x.Trim())));
        }
    }
}
