namespace QuavaNex.VisualStudio.IDE.Application.Shell.ViewModels
{
    /// <summary>
    /// The field of the dictionary entries that a search looks in; Default and All look in every
    /// field.
    /// </summary>
    public enum SearchMode
    {
        Default,
        All,
        Feature,
        Interface,
        Library,
        Framework
    }
}
