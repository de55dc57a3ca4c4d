namespace QuavaNex.VisualStudio.Rfl.Package.OptionPages
{
    /// <summary>
    /// The options of the platform that the services read.
    /// </summary>
    public interface IMainOptions
    {
        string ServerAddress { get; }
    }
}
