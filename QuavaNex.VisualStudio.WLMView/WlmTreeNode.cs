/*
 * Builds tree nodes for work objects and for plain labelled entries, each with an icon from the
 * tree's image list. The icon is looked up by name and, when the list lacks it, first added from
 * WlmTreeView.GetIcon, so each name is loaded once per list. An error while building a node is
 * logged and leaves the node with whatever was set before the failure.
 */
using System;
using System.Runtime.Serialization;
using System.Windows.Forms;

using QuavaNex.VisualStudio.WLMModel;

using ElveLia;

namespace QuavaNex.VisualStudio.WLMView
{
    [Serializable]
    public class WlmTreeNode : TreeNode
    {
        protected WlmTreeNode (SerializationInfo info, StreamingContext context)
        {
        }
        public WlmTreeNode (WlmObject obj, TreeView treeView, string iconName = "")
            : base (obj.Title)
        {
            try
            {
                // An explicit icon name overrides the object's own IconName.
                string iconKey = String.IsNullOrEmpty (iconName) ? obj.IconName : iconName;
                int imageIndex = GetIconIndexFromImageName (iconKey, treeView);
                ImageIndex = imageIndex;
                SelectedImageIndex = imageIndex;

                // The computed name replaces the Title given to the base constructor, and Tag
                // keeps the object for later lookups.
                Text = ComputeName (obj);
                Tag = obj;
            }
            catch (Exception ex)
            {
                Log.MessageNReportLog (ex);
            }
            
        }

        public static string ComputeName(WlmObject obj)
        {
            // Example: an empty Title with Name "A" and Description "" gives "A ", which is
            // trimmed to "A".
            string name = String.IsNullOrEmpty (obj.Title) ? obj.Name + " " + obj.Description : obj.Title;
            name = name.Trim ();
            return name;
        }

        public WlmTreeNode (string iconName,
                            string text, TreeView treeView)
            : base (text)
        {
            try
            {
                int imageIndex = GetIconIndexFromImageName (iconName, treeView);
                ImageIndex = imageIndex;
                SelectedImageIndex = imageIndex;
            }
            catch (Exception ex)
            {
                Log.MessageNReportLog (ex);
            }
        }

        private static int GetIconIndexFromImageName(String iconImageName, TreeView treeView)
        {

            // Without an image list, the node gets icon index 0.
            if (treeView.ImageList == null)
                return 0;
          
            if (!treeView.ImageList.Images.Keys.Contains (iconImageName))
            {
                treeView.ImageList.Images.Add (iconImageName, WlmTreeView.GetIcon (iconImageName));
            }
            return treeView.ImageList.Images.IndexOfKey (iconImageName);
        }
    }
}
