/*
 * Serializable tree node whose text, tag and stored relative path are all the string given to its
 * constructor. The context menu hooks return null or do nothing here, so derived nodes can
 * override them.
 */
using System;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace QuavaNex.VisualStudio.WLMProvider.Model
{
	[Serializable()]
	public class AlmInfoNode : TreeNode
	{
		protected AlmInfoNode(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

        private string _relativePath;
		
		public CoNodeCtxMenus MenuField;

		public AlmInfoNode(string path)
		{
			_relativePath = path;
			Text = path;
			Tag = path;
		}

	    public virtual ContextMenu GetContextMenu()
	    {
	        return null;
	    }

	    public virtual void FillContextualMenu(ref ContextMenuStrip ctxtMenu)
	    {
	    }

	    public static void _Copy(Object sender,EventArgs e)
	    {
	    }
	}
}
