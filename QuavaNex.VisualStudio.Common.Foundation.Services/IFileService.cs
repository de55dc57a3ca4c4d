namespace QuavaNex.VisualStudio.Common.Foundation.Services
{
    /// <summary>
    /// File operations of the client commands.
    /// </summary>
    public interface IFileService
    {
        /// <summary>
        /// A new file name with the extension in the temp folder; the file is not created.
        /// </summary>
        string GetRandomFileName(string extension);

        /// <summary>
        /// Extracts the zip archive into the folder, which must not hold its files yet.
        /// </summary>
        void ExtractToDirectory(string archivePath, string directory);
    }
}
