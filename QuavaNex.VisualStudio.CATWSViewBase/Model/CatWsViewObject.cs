using System.Windows.Forms;

namespace QuavaNex.VisualStudio.CATWSViewBase.Model
{
    /// <summary>
    /// An object of the workspace tree: a folder of the workspace on disk.
    /// </summary>
    public class CatWsViewObject
    {
        public string FullPath { get; protected set; }

        /// <summary>
        /// Adds the object's own commands to its context menu; the base object has none.
        /// </summary>
        public virtual void FillContextualMenu(ref ContextMenuStrip contextMenu)
        {
        }
    }
}
