/*
 * Represents a WLM workspace as the root of the workspace tree, rooted at the workspace's
 * projection directory and named after the workspace. It keeps the IWorkspaceUIService used for
 * refreshes and builds one child node per framework directory. It also adds an ALM Source Control
 * submenu to the context menu and refuses deletion.
 */
using System;
using System.Windows.Forms;
using System.IO;
using QuavaNex.VisualStudio.CATWSViewBase.Model;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.Common.Package.Resources.Dictionaries;
using QuavaNex.VisualStudio.Wlm.Infrastructure.Services;
using QuavaNex.VisualStudio.WLMModel;
using QuavaNex.VisualStudio.Wlm.Application.Services;

namespace QuavaNex.VisualStudio.WLMProvider.Model
{
    public class AlmWorkspace : CatWorkSpace
    {
        #region Fields
        private readonly IWorkspaceUIService _workspaceService;
        private readonly WlmWorkspace _workspace;
        #endregion

        #region Properties

        public IWorkspaceUIService WorkspaceService
        {
            get { return _workspaceService; }
        }

        public WlmWorkspace Workspace
        {
            get { return _workspace; }
        }

        #endregion

        #region  CTor
        /// <summary>
        /// Both arguments must be non-null. They are kept as read-only fields for the object's
        /// lifetime.
        /// </summary>
        public AlmWorkspace(IWorkspaceUIService workspaceService,  WlmWorkspace workspace                                              
                                                )
            : 
            base(
                    workspace.ProjectionDirectory, //local path for frameworks and local resources ie. projection directory for WLM
                    workspace.Name
                )
        {
            if (workspaceService == null)
                throw new ArgumentNullException("workspaceService");
            if (workspace == null)
                throw new ArgumentNullException("workspace");

            _workspaceService = workspaceService;
            _workspace = workspace;
        }
        #endregion        

        #region  Events
        /// <summary>
        /// Handles the refresh menu drop down item clicked event.
        /// </summary>
        /// <param name="sender">The reference to the dropdown.</param>
        /// <param name="e">The event argument.</param>
        void refreshMenu_DropDownItemClicked(object sender, EventArgs e)
        {
            // Uses a Simple refresh, and unlike the Refresh tools item, it makes no connection
            // check first.
            WorkspaceService.Refresh(RefreshMode.Simple);
        }

        #endregion        
       
        public override void RefreshPropertyPane()
        {                        
        
        }

        public override bool GetTreeNode(int expandLevel, out CatwsViewTreeNode wsNode)
        {
            wsNode = new CatwsViewTreeNode(this, 4, 4);//Properties base img
            // With expandLevel 0, only the root node is returned. Otherwise each framework becomes
            // a child node expanded one level, whatever depth was requested.
            if (expandLevel > 0)
            {
                expandLevel--;                            
                int nbFw;
                string[] fwDirs;
                
                // Only the first nbFw entries of fwDirs are read. Each full path is reduced to its
                // last segment, which names the AlmFramework built under this workspace's
                // FullPath.
                GetListOfFrameworks(out fwDirs, out nbFw);
                for (int i = 0; i < nbFw; i++)
                {
                    string fwDirPath = fwDirs[i];
                    string fwDir = Path.GetFileName(fwDirPath);
                    CatwsViewTreeNode subFwNode;
                    CatFramework cf = new AlmFramework(FullPath, fwDir, this);
                    
                    cf.GetTreeNode(1, out subFwNode);
                    // A framework that yields no node is left out rather than added as null.
                    if (subFwNode != null)
                        wsNode.Nodes.Add(subFwNode);
                }                
            }
            return true;
        }

        public override void FillContextualMenu(ref ContextMenuStrip ctxMenu)
        {
            if (ctxMenu == null)
                throw new ArgumentNullException("ctxMenu");
            base.FillContextualMenu(ref ctxMenu);            

            // The resulting menu is ALM Source Control, containing Refresh local projection,
            // Refresh tools, ALM helper..., a separator and Debug. Debug opens the workspace and
            // cache windows.
            var debugSubMenu = new ToolStripDropDownMenu();
            debugSubMenu.Items.Add(AlmMenu.Instance().GetWfManager());
            debugSubMenu.Items.Add(AlmMenu.Instance().GetCacheManager());       

            var subMenu = new ToolStripDropDownMenu();            
            ToolStripMenuItem refreshMenu = new ToolStripMenuItem("Refresh local projection");
            refreshMenu.Image = PresentationResources.I_PLMEmpty;
            refreshMenu.Click+=new EventHandler(refreshMenu_DropDownItemClicked);
            subMenu.Items.Add(refreshMenu);
            subMenu.Items.Add(AlmMenu.Instance().GetRefreshTools());            
            ToolStripMenuItem debugMenu = new ToolStripMenuItem("Debug");
            debugMenu.DropDown = debugSubMenu;
            subMenu.Items.Add(AlmMenu.Instance().GetAlmController());
            subMenu.Items.Add(new ToolStripSeparator());
            subMenu.Items.Add(debugMenu);

            var almMenu = new ToolStripMenuItem("ALM Source Control");
            almMenu.DropDown = subMenu;

            ctxMenu.Items.Add(new ToolStripSeparator());
            ctxMenu.Items.Add(almMenu);            
        }

        public override void Delete()
        {
            // Deletion is refused with a warning, and this override does nothing else.
            MessageBox.Show("A workspace cannot be deleted.", Resources._Deletion, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }
    }
}
