namespace QuavaNex.VisualStudio.CATWSInterop
{
    /// <summary>
    /// Commands of the source-code-management tools.
    /// </summary>
    public enum AdlCommands
    {
        open,
        ASSOCIATE,
        DISSOCIATE,
        PROMOTE,
    }
}
