namespace QuavaNex.VisualStudio.Common.Foundation.Services
{
    /// <summary>
    /// File operations of the client commands.
    /// </summary>
    public interface IFileService
    {
    }
}
