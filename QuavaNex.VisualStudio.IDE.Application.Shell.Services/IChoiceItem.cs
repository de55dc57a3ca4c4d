namespace QuavaNex.VisualStudio.IDE.Application.Shell.Services
{
    /// <summary>
    /// An entry the user can choose among the providers.
    /// </summary>
    public interface IChoiceItem
    {
        string Title { get; }

        string Description { get; }

        string ImageName { get; }
    }
}
