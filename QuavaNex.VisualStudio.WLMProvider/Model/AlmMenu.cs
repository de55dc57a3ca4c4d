/*
 * Builds the ALM entries of the workspace tree's context menus and carries out the commands behind
 * them. One shared instance hands out fresh ToolStripMenuItems. Their click handlers act on the
 * tree held by the ALMEngineUI passed to Initialize, so Initialize must run before the declare,
 * remove and ALM-event handlers can reach that tree. Declare and remove work on the current
 * selection, report exceptions through CatLogManager.SendMail and then call
 * RefreshLsOutDictionary. AfterAlmEvent maps paths reported by the ALM engine back to tree nodes,
 * selects them and asks the engine UI to extract them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using QuavaNex.VisualStudio.CATWSViewBase.Model;
using QuavaNex.VisualStudio.CATWSInterop;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.Common.Package.Resources.Dictionaries;
using QuavaNex.VisualStudio.Wlm.Infrastructure.Services;
using QuavaNex.VisualStudio.Wlm.Application.Services;
using QuavaNex.VisualStudio.Wlm.Package;
using Microsoft.VisualStudio.Shell;
using QuavaNex.VisualStudio.WLMModel;
using QuavaNex.VisualStudio.WLMView;

namespace QuavaNex.VisualStudio.WLMProvider.Model
{   
    #region ALMMenu developper bench
    internal class AlmMenu
    {
        /// <summary>
        /// Created when the class is initialized. Instance always returns this same object, so the
        /// handlers wired into every menu item share one _almEngineUi.
        /// </summary>
        private static readonly AlmMenu MenusEngine = new AlmMenu();
        [DebuggerStepThrough]
        public static AlmMenu Instance() { return MenusEngine; }
        /// <summary>
        /// Null until Initialize is called.
        /// </summary>
        ALMEngineUI _almEngineUi;

        public void Initialize(ALMEngineUI almengineui)
        {
            _almEngineUi = almengineui;           
        }


        /// <summary>
        /// Each getter creates a new item on every call, so one item is never shared between two
        /// context menus. The label, the empty image and the click handler are all set in the
        /// constructor.
        /// </summary>
        public ToolStripMenuItem GetAlmRemoveItem()
        {
            ToolStripMenuItem almRemove = new ToolStripMenuItem(PresentationResources.RemoveFromSCM, PresentationResources.I_PLMEmpty, _OnRemove);
            return almRemove;
        }
        public ToolStripMenuItem GetAlmDeclareWE()
        {
            ToolStripMenuItem almDeclare = new ToolStripMenuItem(PresentationResources.DeclareInSCM, PresentationResources.I_PLMEmpty, _OndeclareWE);
            return almDeclare;
        }
        public ToolStripMenuItem GetWfManager()
        {
            ToolStripMenuItem wfManager = new ToolStripMenuItem("DEBUG: Espaces de travail", PresentationResources.I_PLMEmpty, _OnWFManagement);
            return wfManager;
        }
        public ToolStripMenuItem GetCacheManager()
        {
            ToolStripMenuItem cacheManager = new ToolStripMenuItem("DEBUG: cache", PresentationResources.I_PLMEmpty, _OnCacheManagement);
            return cacheManager;
        }
        public ToolStripMenuItem GetAlmController()
        {
            ToolStripMenuItem almController = new ToolStripMenuItem("ALM helper...", PresentationResources.I_PLMEmpty, _OnALMController);
            return almController;
        }

        public ToolStripMenuItem GetRefreshTools()
        {
            ToolStripMenuItem almRefreshTools = new ToolStripMenuItem("Refresh tools", PresentationResources.I_PLMEmpty, _OnALMRefreshTools);
            return almRefreshTools;
        }

        /// <summary>
        /// Resolves an LsFwId against the current workspace path. An existing file is declared on
        /// its own; otherwise the path is treated as a directory and walked recursively. If the
        /// path is neither, Directory.GetFiles throws and the caller's catch reports it.
        /// </summary>
        static void __DeclareInSCM(string localpath)
        {
            string localfilepath = Path.Combine(CatToolServices.Instance.CurrentWorkspacePath, localpath);
            if (File.Exists(localfilepath))
                ALMEngineUI.ALMmkelem_UI(localfilepath);
            else
            {
                // A framework or module is a directory: each of its files is declared.
                foreach (string file in Directory.GetFiles(localfilepath, "*", SearchOption.AllDirectories))
                    ALMEngineUI.ALMmkelem_UI(file);
            }
        }

        void _OnALMController(object sender, EventArgs e)
        {
            EnvDTE.Window window = ALMEngineServices.Instance.ALMWindow;
            if (window != null) //window was resquested at runtime by the ALM Engine
                window.Activate();
        }

        void _OndeclareWE(object sender, EventArgs e)
        {            
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                if (_almEngineUi != null &&
                    _almEngineUi.WorkspaceTree != null)
                {

                    // The selection is copied into an ArrayList, so the walk works on a snapshot
                    // taken before any declaration runs. Nodes that are not CatwsViewTreeNode are
                    // skipped.
                    var selected = new ArrayList(_almEngineUi.WorkspaceTree.SelectedNodes);
                    for (int i = selected.Count - 1; i >= 0; i--)                        
                    {
                        var item = selected[i] as CatwsViewTreeNode;
                        if (item == null)
                            continue;
                        var assocObject = item.AssocObject;
                        __DeclareInSCM(assocObject.LsFwId);
                    }

                }
                // Closes the progress display at 100 of 100 once every selected item has been
                // processed.
                if (CatInfoDlgManager.StatusBar != null)
                    CatInfoDlgManager.StatusBar.Progress(false, "", 100, 100);
            }
            catch (Exception ex)
            {
                CatLogManager.SendMail(ex);
            }            
            // The catch does not rethrow, so this refresh, the reopen request, the status-bar
            // clear and the cursor reset run whether or not a declaration failed.
            ALMEngineServices.Instance.RefreshLsOutDictionary();
            CatEventManager.Instance().SendRequestEvent(new CatEventArgs("", "", CATCommands.CATCommandReOpen, ""));
            CatInfoDlgManager.ClearStatusBar();
            Cursor.Current = Cursors.Default;
        }

        void _OnALMRefreshTools(object sender, EventArgs e)
        {
            // When disconnected, the user is warned and a connection is requested. The state is
            // then checked again, and the command stops only if the connection is still missing.
            if (!WlmCommands.IsConnected)
            {
                MessageBox.Show("You are not connected to the information system. Please connect.", "FENDELOR command", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                AlmProviderService.RequestConnection();
                if (!WlmCommands.IsConnected)
                    return;
            }
            // The workspace UI service comes from the global service provider; without it nothing
            // is refreshed. RefreshMode.Complete is used here, while the workspace's own refresh
            // item uses Simple.
            IWorkspaceUIService ws = Package.GetGlobalService(typeof(IWorkspaceUIService)) as IWorkspaceUIService;
            if (ws == null)
                return;
            ws.Refresh(RefreshMode.Complete);
        }

        void _OnWFManagement(object sender, EventArgs e)
        {
            // ShowDialog blocks until the window closes, and the form is disposed after that.
            WfManager wfManager = new WfManager();            
            wfManager.ShowDialog();           
            wfManager.Dispose();
        }

        void _OnCacheManagement(object sender, EventArgs e)
        {
            CacheManager cacheManager = new CacheManager();
            // Show is modeless, so it returns at once and the window stays open.
            cacheManager.Show();
        }
        
        void _OnRemove(object sender, EventArgs e)
        {                        
            try
            {
                // The selection is copied before the confirmation dialog. No is the default
                // button, and answering No returns without deleting anything or refreshing the
                // dictionary.
                var selected = new ArrayList(_almEngineUi.WorkspaceTree.SelectedNodes);            
                if (MessageBox.Show(PresentationResources.DoYouReallyWantToRemoveSource, PresentationResources.DeleteCode, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.No)
                    return;                                            
                foreach (TreeNode node in selected)
                {
                    var item = node as CatwsViewTreeNode;
                    if (item == null)
                        continue;
                    var assocObject = item.AssocObject;
                    // Delete is virtual, so each object applies its own rule. An AlmModule, for
                    // instance, runs Adl_Remove for a declared module after its own confirmation.
                    assocObject.Delete();                    
                }           
            }
            catch (Exception ex)
            {
                CatLogManager.SendMail(ex);
            }
            ALMEngineServices.Instance.RefreshLsOutDictionary();
        }

        #region Bootstrap detection of acquired resources that have been modified outside of the plugin
        /// <summary>
        /// Only AlmActionEventArgs carrying AlmAfterModified are handled; any other argument type
        /// or command id is ignored.
        /// </summary>
        public void AfterAlmEvent(object sender, AlmAfterEventArgs args)
        {
            AlmActionEventArgs evt = args as AlmActionEventArgs;
            if (evt == null)return;            
            string elementspath = evt.ElementPath;
            Debug.WriteLine("modified element : \t"+elementspath);
            switch (args.AlmCmdId)
            {
                case AlmCommands.AlmAfterModified:
                    {
                        // ElementPath may hold several paths separated by ';', and each is handled
                        // in turn.
                        string[] paths = elementspath.Split(';');
                        List<TreeNode> toBeSelected = new List<TreeNode>();                        
                        foreach (string path in paths)
                        {
                            string refDir = Path.GetDirectoryName(path);
                            bool isAModule = CatModule.IsAModule(refDir);
                            bool isAFramework = CatFramework.IsAFramework(refDir);
                            // Climbs from the element's directory until a module or framework
                            // directory is found. GetDirectoryName returns null above the root,
                            // which ends the loop with refDir null or empty.
                            while (!string.IsNullOrEmpty(refDir) 
                                && !isAModule
                                && !isAFramework)                            
                            {
                                refDir = Path.GetDirectoryName(refDir);
                                isAModule = CatModule.IsAModule(refDir);
                                isAFramework = CatFramework.IsAFramework(refDir);
                            }
                            string relDir = CatToolServices.FromFullPathToRelative(refDir);
                            // For example, a relative form of FwA\ModB splits into dirs {FwA,
                            // ModB}. FwA is looked up by node key among the workspace node's
                            // direct children, and for a module, ModB is looked up among that
                            // framework node's children.
                            string[] dirs = relDir.Split(Path.DirectorySeparatorChar);
                            //desc = 0 macro directory | ie. WorkSpace dirs
                            var wksDirNode = _almEngineUi.WorkspaceNode;
                            TreeNode[] nodes = wksDirNode.Nodes.Find(dirs[0], false);
                            if (nodes.Length > 0)
                            {
                                TreeNode curDir = nodes[0];//found
                                // Only a module adds nodes: its own node first, if found, then its
                                // framework node. A directory identified only as a framework adds
                                // nothing.
                                if (isAModule && dirs.Length > 1)
                                {
                                    //dir[1] = LsObjectId == modulename '...\framework directory\objectLsObjectId' //ie. the Module Directory
                                    nodes = curDir.Nodes.Find(dirs[1], false);
                                    if (nodes.Length > 0)
                                    {
                                        TreeNode curModuleNode = nodes[0];//module found
                                        toBeSelected.Add(curModuleNode);
                                    }
                                    toBeSelected.Add(curDir);
                                }
                                _almEngineUi.WorkspaceTree.SelectedNodes = toBeSelected;
                            }
                        }
                        // Extraction runs once for all the collected nodes, and only if at least
                        // one node was found.
                        if (toBeSelected.Count > 0)
                        {
                            _almEngineUi.WorkspaceTree.SelectedNodes = toBeSelected;
                            _almEngineUi.ExtractFw3();
                        }
                    }break;
                    
                default:
                    break;
            }
        }
        #endregion 
    }
    #endregion
}
