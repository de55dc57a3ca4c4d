using System;
using System.Collections.Generic;
using System.IO;

namespace QuavaNex.VisualStudio.IDE.Business.Shell.Documents
{
    /// <summary>
    /// A dictionary file: one entry a line, its feature, interface, library and framework names
    /// separated by white space; blank lines are skipped.
    /// </summary>
    public class DictionaryDocument
    {
        private readonly List<DictionaryDocumentEntry> _entries = new List<DictionaryDocumentEntry>();

        public IList<DictionaryDocumentEntry> Entries
        {
            get { return _entries; }
        }

        /// <summary>
        /// Throws FormatException for a line that does not hold four names.
        /// </summary>
        public static DictionaryDocument Load(string path)
        {
            var document = new DictionaryDocument();
            foreach (var line in File.ReadLines(path))
            {
                var names = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (names.Length == 0)
                    continue;
                if (names.Length != 4)
                    throw new FormatException(string.Format("Not a dictionary entry in {0}: {1}", path, line));
                document._entries.Add(new DictionaryDocumentEntry(names[0], names[1], names[2], names[3]));
            }
            return document;
        }
    }
}
