namespace QuavaNex.VisualStudio.Common.Application.Services
{
    /// <summary>
    /// Shows messages to the user; the authoring UI services keep it for their dialogs.
    /// </summary>
    public interface IMessageService
    {
    }
}
