using System.Windows.Forms;

namespace QuavaNex.VisualStudio.CATWSViewBase.Model
{
    /// <summary>
    /// A node of the workspace tree, tied to the object it shows.
    /// </summary>
    public class CatwsViewTreeNode : TreeNode
    {
        public CatwsViewTreeNode(CatWsViewObject assocObject, int imageIndex, int selectedImageIndex)
            : base(null, imageIndex, selectedImageIndex)
        {
            AssocObject = assocObject;
            Name = Text = assocObject.Name;
        }

        public CatWsViewObject AssocObject { get; private set; }
    }
}
