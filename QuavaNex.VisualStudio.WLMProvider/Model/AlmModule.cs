/*
 * Adapts a module of the workspace tree to ALM declarations. Whether its trimmed LsFwId is a key
 * of ALMEngineServices' _ALMDico decides its icon, its context-menu entry and how it is deleted.
 */
using System;
using System.Windows.Forms;
using System.IO;
using QuavaNex.VisualStudio.CATWSViewBase.Model;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.Wlm.Infrastructure.Services;

namespace QuavaNex.VisualStudio.WLMProvider.Model
{
    internal class AlmModule : CatModule
    {
        public AlmModule(string path, string name, CatWsViewObject parent)
            : base(path, name, parent)
        {
        }

        /// <summary>
        /// Picks image index 6 for a declared module and 2 otherwise. expandLevel is not used, no
        /// child nodes are created, and the result is always true.
        /// </summary>
        public override bool GetTreeNode(int expandLevel, out CatwsViewTreeNode wsNode)
        {
            bool isDeclared = ALMEngineServices.Instance._ALMDico.ContainsKey(LsFwId.Trim());
            wsNode = isDeclared ? 
                new CatwsViewTreeNode(this, 6, 6) :
                new CatwsViewTreeNode(this, 2, 2);
            return true;
        }

        public override void FillContextualMenu(ref ContextMenuStrip ctxMenu)
        {
            if (ctxMenu == null)
                throw new ArgumentNullException("ctxtMenu");
            base.FillContextualMenu(ref ctxMenu);
            ctxMenu.Items.Add(new ToolStripSeparator());
            // "Declare" is offered for modules not yet in the dictionary, "Remove" for the others.
            if (!ALMEngineServices.Instance._ALMDico.ContainsKey(LsFwId.Trim()))
                ctxMenu.Items.Add(AlmMenu.Instance().GetAlmDeclareWE());
            else
                ctxMenu.Items.Add(AlmMenu.Instance().GetAlmRemoveItem());
        }

        public override void Delete()
        {            
            // A declared module is removed through the ALM command after a confirmation whose
            // default is No; an undeclared one falls back to the base deletion.
            if (ALMEngineServices.Instance._ALMDico.ContainsKey(LsFwId.Trim()))
            {
                string msg = string.Format("Are You Sure You Want To Delete This?");
                if (MessageBox.Show(msg,Resources._Confirm_Deletion, MessageBoxButtons.YesNo,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button2)==DialogResult.Yes)
                {
                    // Double quotes are stripped from Name so that it stays one quoted argument: a
                    // name a"b gives Adl_Remove "ab". The command runs in the module's parent
                    // directory.
                    string cmd = "Adl_Remove \"" + Name.Replace("\"", string.Empty) + "\"";
                    CatDosCommand dosCmd = new CatDosCommand("ALM", cmd, "Remove Element");
                    dosCmd.WorkingPath = Path.GetDirectoryName(FullPath);                    
                    CatToolServices.Instance.ExecuteDosCommand(dosCmd);
                }
            }
            else
                base.Delete();
            
        }
    }
}
