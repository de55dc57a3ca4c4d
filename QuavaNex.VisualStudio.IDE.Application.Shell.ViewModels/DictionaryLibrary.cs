using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QuavaNex.VisualStudio.IDE.Business.Shell.Documents;

namespace QuavaNex.VisualStudio.IDE.Application.Shell.ViewModels
{
    /// <summary>
    /// The loaded dictionaries by file path, listed and searched as entries. A dictionary file
    /// with the extension ".idico" is internal, any other is external.
    /// </summary>
    public class DictionaryLibrary
    {
        private const string InternalExtension = ".idico";

        private readonly Dictionary<string, DictionaryDocument> _documents = new Dictionary<string, DictionaryDocument>();

        public IReadOnlyDictionary<string, DictionaryDocument> Documents
        {
            get { return _documents; }
        }

        public static bool IsInternal(string path)
        {
            return string.Equals(Path.GetExtension(path), InternalExtension, StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsExternal(string path)
        {
            return !IsInternal(path);
        }

        public void AddDocument(string path, DictionaryDocument document)
        {
            _documents[path] = document;
        }

        public void ClearDocuments()
        {
            _documents.Clear();
        }

        public IEnumerable<EntryViewModel> ListEntries()
        {
            return _documents.Values.SelectMany(x => x.Entries).Select(x => new EntryViewModel(x));
        }

        /// <summary>
        /// The entries whose field of the search's mode (any field for Default and All) holds its
        /// text, ignoring case; a search without text keeps every entry.
        /// </summary>
        public IEnumerable<EntryViewModel> FilterEntries(SearchInfo searchInfo)
        {
            return ListEntries().Where(x => Fields(x, searchInfo.Mode).Any(field => Holds(field, searchInfo.Text)));
        }

        private static IEnumerable<string> Fields(EntryViewModel entry, SearchMode mode)
        {
            switch (mode)
            {
                case SearchMode.Feature: return new[] { entry.FeatureName };
                case SearchMode.Interface: return new[] { entry.InterfaceName };
                case SearchMode.Library: return new[] { entry.LibraryName };
                case SearchMode.Framework: return new[] { entry.FrameworkName };
                default: return new[] { entry.FeatureName, entry.InterfaceName, entry.LibraryName, entry.FrameworkName };
            }
        }

        private static bool Holds(string field, string text)
        {
            return string.IsNullOrEmpty(text) || (field != null && field.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);
        }
    }
}
