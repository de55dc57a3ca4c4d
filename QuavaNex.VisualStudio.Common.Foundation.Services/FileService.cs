namespace QuavaNex.VisualStudio.Common.Foundation.Services
{
    public class FileService : IFileService
    {
    }
}
