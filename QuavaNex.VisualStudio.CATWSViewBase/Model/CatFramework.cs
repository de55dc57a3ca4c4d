using System.IO;
using System.Linq;
using QuavaNex.VisualStudio.CATSCMBase;

namespace QuavaNex.VisualStudio.CATWSViewBase.Model
{
    /// <summary>
    /// A framework: a folder of the workspace; its folders are its modules and its files its data.
    /// </summary>
    public class CatFramework : CatWsViewObject
    {
        public CatFramework(string path, string name, CatWsViewObject parent) : base(path, name, parent)
        {
        }

        /// <summary>
        /// Whether the folder is a framework: a folder of the current workspace's root.
        /// </summary>
        public static bool IsAFramework(string directory)
        {
            var root = CatToolServices.Instance.CurrentWorkspacePath;
            return !string.IsNullOrEmpty(directory) && !string.IsNullOrEmpty(root)
                && string.Equals(Path.GetDirectoryName(directory.TrimEnd('\\', '/')), root.TrimEnd('\\', '/'), System.StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The names of the modules, sorted.
        /// </summary>
        public void GetListOfModules(out string[] modules, out int count)
        {
            modules = Directory.GetDirectories(FullPath).Select(Path.GetFileName).OrderBy(name => name).ToArray();
            count = modules.Length;
        }

        /// <summary>
        /// The names of the data files of the folder, sorted.
        /// </summary>
        public void GetListOfData(string path, out string[] data, out int count)
        {
            data = Directory.GetFiles(path).Select(Path.GetFileName).OrderBy(name => name).ToArray();
            count = data.Length;
        }
    }
}
