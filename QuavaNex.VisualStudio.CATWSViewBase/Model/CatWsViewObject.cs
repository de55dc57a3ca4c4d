using System.IO;
using System.Windows.Forms;

namespace QuavaNex.VisualStudio.CATWSViewBase.Model
{
    /// <summary>
    /// An object of the workspace tree: a folder of the workspace on disk.
    /// </summary>
    public class CatWsViewObject
    {
        public CatWsViewObject()
        {
        }

        /// <summary>
        /// The object named name in the folder path, under parent in the tree.
        /// </summary>
        protected CatWsViewObject(string path, string name, CatWsViewObject parent)
        {
            FullPath = Path.Combine(path, name);
            Name = name;
            LsFwId = string.IsNullOrEmpty(parent.LsFwId) ? name : parent.LsFwId + "\\" + name;
        }

        public string FullPath { get; protected set; }

        public string Name { get; protected set; }

        /// <summary>
        /// The object's path relative to the workspace, as the source control names its elements
        /// ("Fw\Module"); empty for the workspace itself.
        /// </summary>
        public string LsFwId { get; protected set; } = "";

        /// <summary>
        /// Adds the object's own commands to its context menu; the base object has none.
        /// </summary>
        public virtual void FillContextualMenu(ref ContextMenuStrip contextMenu)
        {
        }

        /// <summary>
        /// Shows the object's properties; the base object has none.
        /// </summary>
        public virtual void RefreshPropertyPane()
        {
        }

        /// <summary>
        /// The object's node, with expandLevel levels of children under it.
        /// </summary>
        public virtual bool GetTreeNode(int expandLevel, out CatwsViewTreeNode node)
        {
            node = new CatwsViewTreeNode(this, 0, 0);
            return true;
        }

        /// <summary>
        /// Deletes the object's folder or file from the disk.
        /// </summary>
        public virtual void Delete()
        {
            if (Directory.Exists(FullPath))
                Directory.Delete(FullPath, true);
            else
                File.Delete(FullPath);
        }
    }
}
