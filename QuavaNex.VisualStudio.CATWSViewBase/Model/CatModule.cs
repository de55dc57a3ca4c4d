using System.IO;

namespace QuavaNex.VisualStudio.CATWSViewBase.Model
{
    /// <summary>
    /// A module: a folder of a framework.
    /// </summary>
    public class CatModule : CatWsViewObject
    {
        public CatModule(string path, string name, CatWsViewObject parent) : base(path, name, parent)
        {
        }

        /// <summary>
        /// Whether the folder is a module: a folder of a framework.
        /// </summary>
        public static bool IsAModule(string directory)
        {
            return !string.IsNullOrEmpty(directory) && CatFramework.IsAFramework(Path.GetDirectoryName(directory.TrimEnd('\\', '/')));
        }
    }
}
