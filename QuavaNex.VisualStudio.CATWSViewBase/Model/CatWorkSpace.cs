using System.IO;
using System.Linq;

namespace QuavaNex.VisualStudio.CATWSViewBase.Model
{
    /// <summary>
    /// The workspace: its folder holds its frameworks, one folder each.
    /// </summary>
    public class CatWorkSpace : CatWsViewObject
    {
        public CatWorkSpace(string path, string name)
        {
            FullPath = path;
            Name = name;
        }

        /// <summary>
        /// The folders of the frameworks, sorted.
        /// </summary>
        public void GetListOfFrameworks(out string[] frameworkDirectories, out int count)
        {
            frameworkDirectories = Directory.GetDirectories(FullPath).OrderBy(dir => dir).ToArray();
            count = frameworkDirectories.Length;
        }
    }
}
