using System.IO;
using System.IO.Compression;

namespace QuavaNex.VisualStudio.Common.Foundation.Services
{
    public class FileService : IFileService
    {
        public string GetRandomFileName(string extension)
        {
            return Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(Path.GetRandomFileName()) + "." + extension);
        }

        public void ExtractToDirectory(string archivePath, string directory)
        {
            ZipFile.ExtractToDirectory(archivePath, directory);
        }
    }
}
