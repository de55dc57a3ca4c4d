namespace QuavaNex.VisualStudio.CATSCMBase
{
    /// <summary>
    /// A command of the session's history.
    /// </summary>
    public interface IDosCommand
    {
        string Summary { get; }
    }
}
