namespace QuavaNex.VisualStudio.IDE.Application.Shell.ViewModels
{
    /// <summary>
    /// A search of the dictionary entries: a text and the field it is looked for in. Two searches
    /// with the same text and mode are equal.
    /// </summary>
    public class SearchInfo
    {
        private static readonly SearchInfo _empty = new SearchInfo(null, SearchMode.Default);

        public SearchInfo(string text, SearchMode mode)
        {
            Text = text;
            Mode = mode;
        }

        /// <summary>
        /// No search: every entry is listed.
        /// </summary>
        public static SearchInfo Empty
        {
            get { return _empty; }
        }

        public string Text { get; private set; }

        public SearchMode Mode { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as SearchInfo;
            return other != null && Text == other.Text && Mode == other.Mode;
        }

        public override int GetHashCode()
        {
            return (Text ?? string.Empty).GetHashCode() ^ Mode.GetHashCode();
        }
    }
}
