/*
 * Framework node of the workspace tree, backed by the shared ALM engine dictionary. Whether the
 * framework's trimmed LsFwId is a key there picks its tree icon, its context menu entry and how
 * Delete behaves. GetTreeNode also builds child nodes for modules and data. RefreshPropertyPane
 * parses the owner and associated tree out of the engine's workspace info for the Owner and
 * AssocTree properties. Declared frameworks are removed through an ALM command after confirmation,
 * and others go to the base implementation.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Resources;
using QuavaNex.VisualStudio.CATWSViewBase.Model;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.WLMProvider.Properties;

namespace QuavaNex.VisualStudio.WLMProvider.Model
{
	/// <summary>
	/// AlmFramework is the visual object associated to framework, 
	/// 
	/// They are some methods that the AlmFramework has more than the CatFramework because
	/// the framework is a particular Data Object. 
	/// </summary>
	internal class AlmFramework : CatFramework
	{
		#region Construction

		public AlmFramework(string path, string name, CatWsViewObject parent)
			: base(path, name, parent)
		{
		}		
		#endregion

		#region Override CatStorage Implementation
		// Request ALM informations to get owner and tree's name

		public override void RefreshPropertyPane()
		{
			Cursor.Current = Cursors.WaitCursor;
			var wsInfos = (string)ALMEngineServices.Instance.ALMWSInfo[Name];
			// A null or empty entry leaves the previous owner and tree values unchanged.
			if (!String.IsNullOrEmpty(wsInfos))
			{
				// Example: "ownerA; treeB" gives owner "ownerA" and, after TrimStart, tree
				// "treeB". Empty pieces are dropped, so ";treeB" yields only an owner of "treeB"
				// and leaves the tree untouched.
				var wsInfosSplit = wsInfos.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
				if (wsInfosSplit.Length > 0)
				{
					_owner = wsInfosSplit[0];
					if (_owner != null) _owner = _owner.TrimStart();
					if (wsInfosSplit.Length > 1)
					{
						_assocTree = wsInfosSplit[1];
						if (_assocTree != null) _assocTree = _assocTree.TrimStart();
					}
				}
			}
			Cursor.Current = Cursors.Default;
		}
		private string _assocTree = "";
		private string _owner = "";

		/// <summary>
		/// The owner and the associated tree that RefreshPropertyPane reads, shown with the
		/// framework's properties.
		/// </summary>
		public string Owner { get { return _owner; } }

		public string AssocTree { get { return _assocTree; } }
		#endregion

		#region Override Framework Implementation

		public override void FillContextualMenu(ref ContextMenuStrip ctxMenu)
		{
			if(ctxMenu == null)
				throw new ArgumentNullException("ctxMenu");
			base.FillContextualMenu(ref ctxMenu);
			ctxMenu.Items.Add(new ToolStripSeparator());

			if (!ALMEngineServices.Instance._ALMDico.ContainsKey(LsFwId.Trim()))
			{
				ctxMenu.Items.Add(AlmMenu.Instance().GetAlmDeclareWE());
			}
			else
				ctxMenu.Items.Add(AlmMenu.Instance().GetAlmRemoveItem());
		}

		public override bool GetTreeNode(int expandLevel, out CatwsViewTreeNode fwnode)
		{
			ALMEngineServices engineServices = ALMEngineServices.Instance;

			// Icon pair 5 is used for a framework found in the ALM dictionary and pair 1
			// otherwise.
			fwnode = engineServices._ALMDico.ContainsKey(LsFwId.Trim()) ? new CatwsViewTreeNode(this, 5, 5) : new CatwsViewTreeNode(this, 1, 1);

			// Children are built only when expandLevel is positive, and each child node is asked
			// for one level of its own.
			if (expandLevel > 0)
			{
				expandLevel--;

				string[] modulePaths;
				int moduleCount;
				GetListOfModules(out modulePaths, out moduleCount);
				for (int i = 0; i < moduleCount; i++)
				{
				    var aModule = new AlmModule(FullPath, modulePaths[i], this);
					CatwsViewTreeNode aNode;
					aModule.GetTreeNode(1, out aNode);
					// A child that produces no node is skipped.
					if (aNode != null) fwnode.Nodes.Add(aNode);
				}

				string[] dataPaths;
				int dataCount;
				GetListOfData(FullPath, out dataPaths, out dataCount);
				for (int i = 0; i < dataCount; i++)
				{
				    CatwsViewTreeNode dataNode;
				    CatData aData = new AlmData(FullPath, dataPaths[i], this);
				    aData.GetTreeNode(1, out dataNode);
				    if (dataNode != null) fwnode.Nodes.Add(dataNode);
				}
			}
			// The node is returned collapsed even when children were added.
			fwnode.Collapse();
			return true;
		}
		#endregion

		#region Override Data Implementation
		public override void Delete()
		{
			if (ALMEngineServices.Instance._ALMDico.ContainsKey(LsFwId.Trim()))
			{
				string warning = String.Format(WLMProvider_Resources.Are_You_Sure_You_Want_To_Delete_This);

				// Button2 makes No the default answer, so pressing Enter does not remove anything.
				DialogResult answer = MessageBox.Show(warning, Resources._Confirm_Deletion, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
				if (answer == DialogResult.Yes)
				{
					// Name is quoted so that a name with spaces stays one argument. The command
					// runs in the parent directory of FullPath.
					string strCommand = string.Format("wlm_rm \"{0}\"", Name);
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
