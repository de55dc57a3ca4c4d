using System;
using System.Windows.Forms;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSViewBase.Model;
using QuavaNex.VisualStudio.WLMProvider.Properties;

namespace QuavaNex.VisualStudio.WLMProvider.Model
{
	/// <summary>
	/// AlmData is the visual object associated to data, 
	/// 
	/// It extends CatData
	/// </summary>
	internal class AlmData : CatData
	{
		#region Construction

		public AlmData(string path, string name, CatWsViewObject parent)
			: base(path, name, parent)
		{
		}
		#endregion

		#region Override Framework Implementation

		//
		// Returns a CatTreeNode with the picture corresponding
		// to the resource ID wished
		// expandLevel   : the number of level to expand (zero meaning no child)
		// wsNode   : the TreeNode we want picture
		//
		public override bool GetTreeNode(int expandLevel, out CatwsViewTreeNode wsNode)
		{

			// Controlled items get icon 7 and uncontrolled ones icon 3; the lookup key is the
			// trimmed identifier, matching how the storage class keys entries.
			bool isDeclared = ALMEngineServices.Instance._ALMDico.ContainsKey(LsFwId.Trim());
			wsNode = isDeclared ? new CatwsViewTreeNode(this, 7, 7) : new CatwsViewTreeNode(this, 3, 3);
			
			return true;
		}

		public override void FillContextualMenu(ref ContextMenuStrip ctxMenu)
		{
			if(ctxMenu == null)
				throw new ArgumentNullException("ctxMenu");
			base.FillContextualMenu(ref ctxMenu);
			ctxMenu.Items.Add(new ToolStripSeparator());

			// The declare entry is offered for items not yet in the dictionary, the remove entry
			// for the others, after the separator and the base items.
			if (!ALMEngineServices.Instance._ALMDico.ContainsKey(LsFwId.Trim()))
			{
				ctxMenu.Items.Add(AlmMenu.Instance().GetAlmDeclareWE());
			}
			else
				ctxMenu.Items.Add(AlmMenu.Instance().GetAlmRemoveItem());
		}
		#endregion

		#region Override Data Implementation

		public override void Delete()
		{
		    // Controlled items are removed through the ALM command after confirmation;
		    // uncontrolled ones use the base deletion.
		    if (ALMEngineServices.Instance._ALMDico.ContainsKey(LsFwId.Trim()))
		    {
		        string warning = String.Format(WLMProvider_Resources.Are_You_Sure_You_Want_To_Delete_This);

		        // The default button is No, so pressing Enter does not delete.
		        var answer = MessageBox.Show(warning, Resources._Confirm_Deletion, MessageBoxButtons.YesNo,
		            MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
		        if (answer == DialogResult.Yes)
		        {
		            string strCommand = "Adl_Remove \"" + Name + "\"";
		            // The command runs in the item's own folder because only the bare name is
		            // passed.
		            CatDosCommand reqCommand = new CatDosCommand("ALM", strCommand, WLMProvider_Resources.Remove_Element)
		            {
		                WorkingPath = System.IO.Path.GetDirectoryName(FullPath)
		            };
		            CatToolServices.Instance.ExecuteDosCommand(reqCommand);
		        }
		    }
		    else
		        base.Delete();
		}
		#endregion

	}
}
