namespace QuavaNex.VisualStudio.WLMProvider
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Design;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Runtime.InteropServices;
    using QuavaNex.VisualStudio.CATSCMBase;
    using QuavaNex.VisualStudio.CATWSInterop;
    using QuavaNex.VisualStudio.CATWSViewBase;
    using QuavaNex.VisualStudio.IDE.Application.Shell.Services;
    using QuavaNex.VisualStudio.Wlm.Application.Services;
    using QuavaNex.VisualStudio.WLMProvider.Properties;
    using IWorkspaceUIService = QuavaNex.VisualStudio.Wlm.Application.Services.IWorkspaceUIService;
    using Microsoft.VisualStudio;
    using Microsoft.VisualStudio.OLE.Interop;
    using OLECMDERR = Microsoft.VisualStudio.OLE.Interop.Constants;
    using Microsoft.VisualStudio.Shell;
    using Microsoft.VisualStudio.Shell.Interop;

    /// <summary>
    /// This is the class that implements the package exposed by this assembly.
    /// </summary>
    [ProvideSolutionProps(_strSolutionPersistanceKey)]

    [PackageRegistration(UseManagedResourcesOnly=true)]

    // Declare our InfoPane as a ToolWindow.
    [ProvideToolWindow(typeof(ALMInfoPane))]
    [ProvideToolWindow(typeof(WorkspaceExplorerToolWindow))]

    // The service that provides source control services.
    [ProvideService(typeof(AlmProviderService), ServiceName = "FENDELOR ALM Provider Service")]

    // Register the source control provider, whose service is the AlmProviderService.
    [ProvideSourceControlProvider("FENDELOR ALM Provider", "FENDELOR ALM Provider", "{" + GuidList.GuidAlmProviderString + "}",
        "{" + GuidList.GuidWlmProviderPkgString + "}", "{" + GuidList.GuidAlmProviderServiceString + "}")]

    // Register the GUID of our package.
    [Guid("4ee92b23-975d-4711-9528-054ce8711384")]

    [ProvideMenuResource("Menus.ctmenu", 1)]
    public sealed partial class WLMProviderPackage : Package, IVsPersistSolutionProps, IVsPersistSolutionOpts, IOleCommandTarget
    {
        private const string _strSolutionBindingsProperty = "SolutionBindings";
        /// <summary>
        /// Property names written to the solution file; renaming them stops solutions that were
        /// already saved from being recognised as bound.
        /// </summary>
        private const string _strSolutionControlledProperty = "3DSALMSolIsControlled";
        /// <summary>
        /// Must match the key in the ProvideSolutionProps attribute, because SaveSolutionProps
        /// writes under it and ReadSolutionProps only reacts to it.
        /// </summary>
        private const string _strSolutionPersistanceKey = "3DSALMSolutionProperties";
        private const string _strProviderName = "FENDELOR ALM Provider:{2c6a51bc-1a43-4512-9588-33720d2232c2}";

        // _almServiceProvider contains an open ALM archive, provides a service that makes this
        // ALM archive available to Visual Studio.
        private AlmProviderService _almServiceProvider;
        private bool _solutionHasDirtyProps;

        public static string ProviderName
        {
            get { return _strProviderName; }
        }

        /// <summary>
        /// Class ID compared in IsSolutionFolderProject and passed to GetProjectEnum in
        /// GetSolutionFoldersEnum.
        /// </summary>
        private readonly Guid guidSolutionFolderProject = new Guid(0x21E38A4D, 0x53F5, 0x452A, 0x88, 0xF6, 0x76, 0x31, 0xCC, 0x8F, 0x80, 0x64);

        /// <summary>
        /// Default constructor of the package.
        /// Inside this method you can place any initialization code that does not require
        /// any Visual Studio service because at this point the package object is created but
        /// not sited yet inside Visual Studio environment. The place to do all the other
        /// initialization is the Initialize method.
        /// </summary>
        public WLMProviderPackage()
        {
            Trace.WriteLine(String.Format(CultureInfo.CurrentCulture, "Entering constructor for: {0}", this.ToString()));
        }

        private IVsPackage LoadPackage(IVsShell vsShell, Guid packageGuid)
        {
            if (vsShell == null) throw new ArgumentNullException("vsShell");
            IVsPackage ret = null;

            // The return code is not checked; the package is loaded only when the shell reports it
            // is not loaded yet, and the result is null if loading fails.
            vsShell.IsPackageLoaded(ref packageGuid, out ret);
            
            if (ret == null)
                vsShell.LoadPackage(ref packageGuid, out ret);

            return ret;
        }

        /// <summary> Whether or not we might have dirty properties in our solution.
        ///           We keep track of this, so that a save will trigger a call
        ///           to SaveSolutionProps, which will decide whether we need to
        ///           really write stuff into our solution file or not -- based
        ///           on whether we've written it before.
        /// </summary>
        public bool SolutionHasDirtyProps
        {
            get { return this._solutionHasDirtyProps; }
            set { this._solutionHasDirtyProps = value; }
        }

        private System.Collections.Hashtable GetLoadedControllableProjectsEnum()
        {
            // Used as a set: keys are loaded hierarchies that implement IVsSccProject2, and values
            // are always true.
            System.Collections.Hashtable ht = new System.Collections.Hashtable();

            var pService = (IVsSolution)GetService(typeof(SVsSolution));
            // An empty type GUID together with EPF_LOADEDINSOLUTION enumerates loaded projects of
            // every type.
            Guid g = Guid.Empty;

            IEnumHierarchies pEnum;
            ErrorHandler.ThrowOnFailure(pService.GetProjectEnum(
                /* [in]  */(uint)__VSENUMPROJFLAGS.EPF_LOADEDINSOLUTION,
                /* [ref] */ref g,
                /* [out] */out pEnum));

            var hiers = new IVsHierarchy[1];
            uint actual;

            // Stops at the first failed or short Next, which is how the enumerator signals its
            // end.
            while (
                pEnum.Next(1, hiers, out actual) == 0 &&
                actual == 1)
            {
                IVsSccProject2 pscp2Project = hiers[0] as IVsSccProject2;

                if (pscp2Project != null)
                {
                    ht[hiers[0]] = true;
                }
            }
            
            return ht;
        }
        
        /// <summary>
        /// Returns whether a solution is opened.
        /// </summary>
        /// <returns></returns>
        private bool IsThereASolution()
        {
            string solutionFileName = this.GetSolutionFileName();
            return !(solutionFileName==null);
        }

        /// <summary> Returns selected IVsHierarchy objects as hash of hiers.
        /// 
        /// solutionSelected is set when the solution itself is part of the selection.
        /// </summary>
        /// <returns></returns>
        private static System.Collections.Hashtable GetSelectedHierarchies(ref IList<VSITEMSELECTION> sel, out bool solutionSelected)
        {
            solutionSelected = false;

            System.Collections.Hashtable ht = new System.Collections.Hashtable();

            foreach (VSITEMSELECTION vsItemSel in sel)
            {
                //A null hierarchy (or the solution hierarchy itself)
                //means that the solution is selected.
                if (vsItemSel.pHier == null || vsItemSel.pHier as IVsSolution != null)
                    solutionSelected = true;

                IVsSccProject2 pscp2Project = vsItemSel.pHier as IVsSccProject2;
                if (pscp2Project != null)
                {
                    // The hashtable is used as a set of hierarchies; a duplicate key just
                    // overwrites the same true value.
                    if (vsItemSel.pHier != null)
                        ht[vsItemSel.pHier] = true;
                }
            }

            return ht;
        }

        private System.Collections.Generic.IList<VSITEMSELECTION> GetSelectedNodes()
        {
            System.Collections.Generic.List<VSITEMSELECTION>
                selectedNodes = new System.Collections.Generic.List<VSITEMSELECTION>();

            //Runtime checking for null object reference.
            IVsMonitorSelection pMonitorSelection = GetService(typeof(IVsMonitorSelection)) as IVsMonitorSelection;
            Debug.Assert(pMonitorSelection != null, "Could not get the IVsMonitorSelection object from the services exposed by this project");
            if (pMonitorSelection == null)
            {
                throw new System.InvalidOperationException();
            }
            
            //~Handle for a hold on an (unmanaged) IVsHierarchy object.
            IntPtr ppHier=IntPtr.Zero;
            //~Handle for a hold on an (unmanaged) ISelectionContainer object.
            IntPtr ppSC = IntPtr.Zero;
            try
            {
                uint pitemid;
                IVsMultiItemSelect ppMIS;
                ErrorHandler.ThrowOnFailure(pMonitorSelection.GetCurrentSelection(out ppHier,
                                                        out pitemid,
                                                        out ppMIS,
                                                        out ppSC));

                VSITEMSELECTION vsItemSel;
                // Three shapes of selection: a multi-selection read through ppMIS, nothing
                // selected (Nil, giving an empty list), or a single item whose hierarchy may be
                // null for the solution.
                switch (pitemid)
                {
                    case (uint)VSConstants.VSITEMID.Selection:
                        //Multi-selection
                        if (ppMIS != null)
                        {
                            uint itemsSelected;
                            int singleHierarchy;
                            ErrorHandler.ThrowOnFailure(ppMIS.GetSelectionInfo(out itemsSelected, out singleHierarchy));
                            Debug.Assert(itemsSelected != 0, "Bad number of selected itemd");

                            // The assert only fires in debug builds; this check is what prevents a
                            // zero-length GetSelectedItems call in release.
                            if (itemsSelected > 0)
                            {
                                var vsItemSelections = new VSITEMSELECTION[itemsSelected];
                                ErrorHandler.ThrowOnFailure(ppMIS.GetSelectedItems(0, itemsSelected, vsItemSelections));

                                foreach (var vsItemSelection in vsItemSelections)
                                {
                                    selectedNodes.Add(vsItemSelection);
                                }
                            }
                        }
                        break;
                    case (uint)VSConstants.VSITEMID.Nil:
                        //Nothing selected
                        break;
                    default:

                        if (ppHier == IntPtr.Zero)
                        {
                            vsItemSel.pHier = null;
                            vsItemSel.itemid = pitemid;
                            selectedNodes.Add(vsItemSel);
                        }
                        else
                        {
                            // GetObjectForIUnknown takes its own reference on the object, so the
                            // raw pointer can still be released in the finally block.
                            IVsHierarchy pHier = (IVsHierarchy)Marshal.GetObjectForIUnknown(ppHier);
                            vsItemSel.pHier = pHier;
                            vsItemSel.itemid = pitemid;
                            selectedNodes.Add(vsItemSel);
                        }
                        break;
                }
            }
            finally
            {
                // GetCurrentSelection hands back AddRef'ed pointers, so both are released here,
                // even when a failed HRESULT threw above.
                if (ppHier != IntPtr.Zero) Marshal.Release(ppHier);
                if (ppSC != IntPtr.Zero) Marshal.Release(ppSC);
            }

            return selectedNodes;
        }
    
        private System.Collections.Generic.IList<string> GetSelectedFilesInControlledProjects()
        {
            System.Collections.Generic.IList<VSITEMSELECTION> ignore;
            return GetSelectedFilesInControlledProjects(out ignore);
        }

        private IList<string> GetSelectedFilesInControlledProjects(out System.Collections.Generic.IList<VSITEMSELECTION> selectedNodes)
        {
            IList<string> paths = new System.Collections.Generic.List<string>();

            selectedNodes = GetSelectedNodes();
            
            bool solutionSelected;
            // Only solutionSelected is used; the returned table of hierarchies is discarded.
            GetSelectedHierarchies(ref selectedNodes, out solutionSelected);

            // Selecting the solution replaces the whole selection with the root of every loaded,
            // controlled project, plus the solution itself when it is controlled.
            if (solutionSelected)
            {
                selectedNodes.Clear();
                foreach (IVsHierarchy pHier in GetLoadedControllableProjectsEnum().Keys)
                {
                    // we try to add the files from all controllable projects...
                    if (!this._almServiceProvider.IsProjectControlled(pHier))
                    {
                        continue;
                    }
                    VSITEMSELECTION vsSelItem;
                    vsSelItem.pHier = pHier;
                    vsSelItem.itemid = (uint)VSConstants.VSITEMID.Root;
                    selectedNodes.Add(vsSelItem);
                }

                // A null hierarchy passed to IsProjectControlled stands for the solution itself.
                if (this._almServiceProvider.IsProjectControlled(null))
                {
                    IVsHierarchy solHierarchy = (IVsHierarchy)GetService(typeof(SVsSolution));
                    VSITEMSELECTION vsSelItem;
                    vsSelItem.pHier = solHierarchy;
                    vsSelItem.itemid = (uint)VSConstants.VSITEMID.Root;
                    selectedNodes.Add(vsSelItem);
                }
            }

            foreach (VSITEMSELECTION vsItemSel in selectedNodes)
            {
                IVsSccProject2 pscp2Project = vsItemSel.pHier as IVsSccProject2;
                // A node without IVsSccProject2, such as the solution hierarchy, contributes the
                // solution file path, which is null when GetSolutionInfo fails.
                if (pscp2Project == null)
                {
                    paths.Add(GetSolutionFileName());
                }
                else
                {
                    //Snippet to get the qualified name of a project from a solution folder item:
                    //the automation object of this node.
                    object selectedItem;
                    vsItemSel.pHier.GetProperty(vsItemSel.itemid, (int)__VSHPROPID.VSHPROPID_ExtObject, out selectedItem);
                    var projectItem = selectedItem as EnvDTE.ProjectItem;

                    if (projectItem != null && projectItem.Kind == "{6BB5F8F0-4483-11D3-8BCF-00C04F8EC28C}")
                        //Solution folder item
                    {
                        string path = "";
                        // For a solution folder, the directory of its first existing file is used;
                        // if none of its files exist, the path of the last file examined is used,
                        // and a folder without files gives none.
                        if (projectItem.FileCount > 0)
                        {
                            foreach (EnvDTE.ProjectItem item in projectItem.ProjectItems)
                            {
                                path = item.FileNames[0];
                                if (System.IO.File.Exists(path))
                                {
                                    break;
                                }
                            }
                        }

                        if (path.Length > 0)
                            paths.Add(System.IO.Path.GetDirectoryName(path));
                    }
                    else
                    {
                        foreach (string ppPath in
                            GetProjectFiles(pscp2Project, vsItemSel.itemid))
                        {
                            paths.Add(ppPath);
                        }
                    }
                }
            }

            return paths;
        }

        /// <summary>
        /// Returns the source controlled files of the given node.
        /// </summary>
        /// <param name="hier"></param>
        /// <param name="itemid"></param>
        /// <returns></returns>
        public static IList<string> GetNodeFiles(IVsHierarchy hier, uint itemid)
        {
            IVsSccProject2 pscp2Project = hier as IVsSccProject2;
            return GetNodeFiles(pscp2Project, itemid);
        }

        private static System.Collections.Generic.IList<string> GetNodeFiles(IVsSccProject2 pscp2Project, uint itemid)
        {
            System.Collections.Generic.IList<string> rgpszFullPaths = new System.Collections.Generic.List<string>();
            if (pscp2Project!=null)
            {
                var sccFiles = new CALPOLESTR[1];
                var sccFileFlags = new CADWORD[1];

                if (pscp2Project.GetSccFiles(itemid, sccFiles, sccFileFlags) == VSConstants.S_OK)
                {
                    for (int iStr = 0; iStr < sccFiles[0].cElems; iStr++)
                    {
                        try
                        {
                            // Each entry of the CALPOLESTR block is a pointer-sized slot, so
                            // string iStr is read at offset iStr * IntPtr.Size; on a 64-bit
                            // process the third path pointer sits at byte 16.
                            IntPtr unmanagedStringPtr = Marshal.ReadIntPtr(sccFiles[0].pElems, iStr * IntPtr.Size);
                            string pszName = Marshal.PtrToStringAuto(unmanagedStringPtr);
                            rgpszFullPaths.Add(pszName);

                            // Should we query for the special files corresponding to this one?
                            if (sccFileFlags.Length > 0 && sccFileFlags[0].cElems != 0U)
                            {
                                // The flags DWORD array runs parallel to the path array, so the
                                // flags for path iStr are read at offset iStr * 4; a non-zero
                                // value means the project has special files tied to that path.
                                int flags = Marshal.ReadInt32(sccFileFlags[0].pElems, iStr * Marshal.SizeOf(typeof(int)));

                                if (flags != 0)
                                {
                                    var specialFiles = new CALPOLESTR[1];
                                    var specialFileFlags = new CADWORD[1];

                                    // Special files are queried by the parent path just read, so
                                    // this must run before that path's memory is freed below.
                                    if (pscp2Project.GetSccSpecialFiles(itemid, pszName, specialFiles, specialFileFlags) == VSConstants.S_OK)
                                    {
                                        // Add each of them to our list
                                        for (int i = 0; i < specialFiles[0].cElems; i++)
                                        {
                                            IntPtr specialFilePtr = Marshal.ReadIntPtr(specialFiles[0].pElems, i * IntPtr.Size);
                                            string specialFile = Marshal.PtrToStringAuto(specialFilePtr);
                                            rgpszFullPaths.Add(specialFile);

                                            // Free if not null pointer
                                            Marshal.FreeCoTaskMem(specialFilePtr);
                                        }
                                    }

                                    // Free the special file paths (2D of strings), the int returned is to indicate the number of
                                    // elements in the list and not in bytes
                                    if (specialFiles[0].cElems != 0)
                                        Marshal.FreeCoTaskMem(specialFiles[0].pElems);
                                }
                            }

                            // Free if not null pointer
                            Marshal.FreeCoTaskMem(unmanagedStringPtr);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    //Free the array of strings
                    if (sccFiles[0].cElems != 0)
                        Marshal.FreeCoTaskMem(sccFiles[0].pElems);
                }
            }

            return rgpszFullPaths;
        }

        public void RefreshNodesGlyphs(IList<VSITEMSELECTION> selectedNodes)
        {
            foreach (VSITEMSELECTION vsItemSel in selectedNodes)
            {
                IVsSccProject2 pscp2Project = vsItemSel.pHier as IVsSccProject2;

                if (vsItemSel.itemid == (uint)VSConstants.VSITEMID.Root)
                {
                    if (pscp2Project == null)
                    {
                        // note: even though "paths" is a single element array, it must not be null 
                        string[] paths = new string[1];
                        paths[0] = GetSolutionFileName();
                        // Without a solution path the method returns, so the remaining nodes are
                        // not refreshed.
                        if (paths[0] == null)
                            return;

                        var newGlyphs = new VsStateIcon[1];
                        var dwSccStatus = new uint[1];

                        _almServiceProvider.GetSccGlyph(1, paths, newGlyphs, dwSccStatus);
                        IVsHierarchy solHierarchy = (IVsHierarchy)GetService(typeof(SVsSolution));
                        // The solution node has no IVsSccProject2, so its glyph is computed here
                        // and set directly through the StateIconIndex property.
                        solHierarchy.SetProperty((uint)VSConstants.VSITEMID.Root, (int)__VSHPROPID.VSHPROPID_StateIconIndex, newGlyphs[0]);
                    }
                    else
                    {
                        // Passing zero affected nodes asks the project to refresh the glyphs of
                        // all its nodes.
                        pscp2Project.SccGlyphChanged(0, null, null, null);
                    }
                }
                else
                {
                    if (pscp2Project != null)
                    {
                        pscp2Project.SccGlyphChanged(0, null, null, null);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the path of the currently opened solution.
        /// </summary>
        /// <returns>The solution path, or <c>null</c> if no solution is opened.</returns>
        public string GetSolutionFileName()
        {
            string solutionFile, solutionFullPath, overallPath;

            //We cannot check in the solution file if the solution is not correctly saved
            var pService = (IVsSolution)GetService(typeof(SVsSolution));
            bool tryGetSln = pService.GetSolutionInfo(out solutionFile, out solutionFullPath, out overallPath) == VSConstants.S_OK;

            if (tryGetSln)
                return solutionFullPath;
            else
                return null;
        }

        public string GetProjectFileName(IVsSccProject2 pscp2Project)
        {
            var pHier = (IVsHierarchy)pscp2Project;
            var pProject = (IVsProject)pscp2Project;
            string projFileName = null;

            IList<string> projFileNames = GetNodeFiles(pscp2Project, (uint)VSConstants.VSITEMID.Root);

            //Some (supposedly) valid implementations of IVsSccProject2 return null or empty file names to get the project file.
            //Handle this case by retrieving the file using IVsProject::GetMkDocument
            if ((projFileNames.Count > 0) && (!string.IsNullOrEmpty(projFileNames[0])))
            {
                return projFileNames[0];
            }
            else
            {
                if (pProject.GetMkDocument((uint)VSConstants.VSITEMID.Root, out projFileName) == VSConstants.S_OK
                    && !string.IsNullOrEmpty(projFileName))
                {
                    return projFileName;
                }
                else
                {
                    //Some other potentially valid IVsSccProject2 implementations return nonexisting files from GetSccFiles
                    //for unloaded projects. Handle this by requesting the unique name (which should be the file) from the
                    //solution using IVsSolution::GetUniqueNameOfProject

                    var pService = (IVsSolution)GetService(typeof(SVsSolution));

                    string uniqueName;
                    if (pService.GetUniqueNameOfProject(pHier, out uniqueName) == VSConstants.S_OK && !string.IsNullOrEmpty(uniqueName))
                    {
                        //The value returned by IVsSolution::GetUniqueNameOfProject does not neccessarily
                        //contain a fully qualified path, so test if it looks like an absolute path (C:\...),
                        //and otherwise return it as a relative path name.
                        if (uniqueName.Length > 2 && uniqueName[1] == ':')
                        {
                            return uniqueName;
                        }
                        else
                        {
                            string solutionDirectory;
                            string solutionPath;
                            string solutionOverallPath;
                            // If the solution info cannot be read, the unique name is dropped and
                            // the canonical name is tried instead.
                            if (pService.GetSolutionInfo(out solutionDirectory, out solutionPath, out solutionOverallPath) == VSConstants.S_OK)
                            {
                                uniqueName = solutionDirectory + "\\" + uniqueName;
                                return uniqueName;
                            }
                        }
                    }

                    string canonicalName;
                    return pHier.GetCanonicalName((uint)VSConstants.VSITEMID.Root, out canonicalName) == VSConstants.S_OK ? canonicalName : null;

                }
            }
        }

        private static void DebugWalkingNode(IVsHierarchy pHier, uint itemid)
        {
        }

        /// <summary> Returns a complete list of elements (ids) that make up the node.</summary>
        /// <returns></returns>
        private static IList<uint> GetProjectItems(IVsHierarchy pHier, uint startItemid)
        {
            List<uint> results = new List<uint>();

            // Use a queue to get all subsequent children
            Queue<uint> nodesToProcess = new Queue<uint>();
            nodesToProcess.Enqueue(startItemid);

            while (nodesToProcess.Count > 0)
            {
                // Process the first node in the queue by adding it to the end of the list
                uint itemidSibling = nodesToProcess.Dequeue();
                results.Add(itemidSibling);
                DebugWalkingNode(pHier, itemidSibling);

                // Get the first child
                object pVar;
                if (pHier.GetProperty(itemidSibling, (int)__VSHPROPID.VSHPROPID_FirstChild, out pVar) != VSConstants.S_OK)
                    continue;

                // The property comes back as a boxed int, so it is unboxed as int and then
                // reinterpreted as an item id; VSITEMID_NIL (-1) becomes uint.MaxValue.
                uint itemidChild = (uint)(int)pVar;

                //For VSConstants.VSITEMID_NIL
                if (itemidChild == uint.MaxValue)
                    continue;

                DebugWalkingNode(pHier, itemidChild);

                // If has a child store it in the Queue so it can be processed later, otherwise get the due to add it right away.
                if ((pHier.GetProperty(itemidChild, (int)__VSHPROPID.VSHPROPID_Expandable, out pVar) == VSConstants.S_OK && (int)pVar != 0) ||
                    (pHier.GetProperty(itemidChild, (int)__VSHPROPID2.VSHPROPID_Container, out pVar) == VSConstants.S_OK && (bool)pVar))
                    nodesToProcess.Enqueue(itemidChild);
                else
                    results.Add(itemidChild);

                // Process all children on the same level
                while (pHier.GetProperty(itemidChild, (int)__VSHPROPID.VSHPROPID_NextSibling, out pVar) == VSConstants.S_OK)
                {
                    itemidChild = (uint)(int)pVar;

                    //For VSConstants.VSITEMID_NIL
                    if (itemidChild == uint.MaxValue)
                        break;

                    DebugWalkingNode(pHier, itemidChild);

                    // If has a child store it in the Queue so it can be processed later, otherwise get the due to add it right away.
                    if ((pHier.GetProperty(itemidChild, (int)__VSHPROPID.VSHPROPID_Expandable, out pVar) == VSConstants.S_OK && (int)pVar != 0) ||
                        (pHier.GetProperty(itemidChild, (int)__VSHPROPID2.VSHPROPID_Container, out pVar) == VSConstants.S_OK && (bool)pVar))
                        nodesToProcess.Enqueue(itemidChild);
                    else
                        results.Add(itemidChild);
                }
            }

            return results;
        }

        /// <summary> Returns the files of all nodes of the project, starting at the root.
        /// </summary>
        /// <returns></returns>
        public static IList<string> GetProjectFiles(IVsSccProject2 pscp2Project)
        {
            return GetProjectFiles(pscp2Project, (uint)VSConstants.VSITEMID.Root);
        }

        public static IList<string> GetProjectFiles(IVsSccProject2 pscp2Project, uint startItemId)
        {
            IList<string> results = new List<string>();

            var pHier = (IVsHierarchy)pscp2Project;

            IList<uint> nodeIds = GetProjectItems(pHier, startItemId);

            foreach (uint itemid in nodeIds)
            {
                IList<string> filesInNode = GetNodeFiles(pscp2Project, itemid);
                foreach (string file in filesInNode)
                {
                    results.Add(file);
                }
            }

            return results;
        }

        public static bool InCommandLineMode()
        {
            return false;
        }

        public bool IsSolutionFolderProject(IVsHierarchy pHier)
        {
            var persist = pHier as IPersistFileFormat;
            if (persist == null)
                return false;
            else
            {
                Guid progid;
                bool typeEqual = persist.GetClassID(out progid) == VSConstants.S_OK &&
                    progid.CompareTo(this.guidSolutionFolderProject) == 0;

                if (typeEqual)
                    return true;
                else
                    return false;
                    
            }
        }

        public System.Collections.Hashtable GetSolutionFoldersEnum()
        {
            var ht = new System.Collections.Hashtable();

            var pService = (IVsSolution)GetService(typeof(SVsSolution));
            Guid g = guidSolutionFolderProject;
            IEnumHierarchies pEnum;
            ErrorHandler.ThrowOnFailure(pService.GetProjectEnum(
                /* [in]  */(uint)(__VSENUMPROJFLAGS.EPF_LOADEDINSOLUTION | __VSENUMPROJFLAGS.EPF_MATCHTYPE),
                /* [ref] */ref g,
                /* [out] */out pEnum));

            var hiers = new IVsHierarchy[1];
            uint actual;

            while (
                pEnum.Next(1, hiers, out actual) == 0 &&
                actual == 1)
                    ht[hiers[0]] = true;

            return ht;
        }

        /// <summary>
        /// Exposes the protected Package.GetService so that other classes can query services
        /// through the package.
        /// </summary>
        public new object GetService(Type serviceType)
        {
            return base.GetService(serviceType);
        }

        /// <summary>
        /// This function should be called only once to synchronise IR status from Visual Studio
        /// </summary>
        /// <returns></returns>
        public static void OnActiveStateChange()
        {
            CatEventArgs cacProviderActiveChangeEvent = new CatEventArgs("", "", CATCommands.cmdIRChangeStatus, "");
            CatEventManager.Instance().SendRequestEvent(cacProviderActiveChangeEvent);
        }

        /// <summary>
        /// Verify if filesystem Status is synchronized with ALMMap status
        /// </summary>
        /// <param name="Filepath"></param>
        /// <returns>true if its synchronized, false otherwise</returns>
        public bool VerifyStatusSynchronization(string Filepath)
        {
            ALMSourceControlStatus scsStatus = _almServiceProvider.GetFileStatus(Filepath);

            // File.GetAttributes throws if Filepath does not exist. The attribute is read only
            // once, so after a cache refresh the new status is compared with the same read-only
            // flag.
            bool fileAttribsReadOnly = ((File.GetAttributes(Filepath) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly);

            // Expected state: a checked-in file is read-only and a checked-out or privately
            // checked-out file is writable. On a mismatch the check-out cache is refreshed once
            // before the status is judged again.
            switch (scsStatus)
            {
                case ALMSourceControlStatus.scsCheckedIn:
                    if (!fileAttribsReadOnly)
                        ALMEngineServices.Instance.RefreshLsOutDictionary();
                    else
                        return true;

                    break;

                case ALMSourceControlStatus.scsCheckedOut:
                case ALMSourceControlStatus.scsPrivateCheckout:
                    
                    if (fileAttribsReadOnly)
                        ALMEngineServices.Instance.RefreshLsOutDictionary();
                    else
                        return true;
                    break;

                default:
                    break;
            }

            //Result status after a possible lsout refresh
            ALMSourceControlStatus ResultStatus = _almServiceProvider.GetFileStatus(Filepath);

            switch (ResultStatus)
            {
                case ALMSourceControlStatus.scsCheckedIn:
                    return fileAttribsReadOnly;

                case ALMSourceControlStatus.scsCheckedOut:
                case ALMSourceControlStatus.scsPrivateCheckout:
                    return fileAttribsReadOnly == false;

                // Statuses with no read-only expectation always count as synchronized.
                default:
                    return true;
            }
        }

        //~Gets the file-names in the logical selection.
        public System.Collections.Generic.IList<string> GetAdlSelectionFiles()
        {
            var dte = (EnvDTE80.DTE2)QuavaNex.VisualStudio.CATSCMBase.CatToolServices.Instance.ServiceProvider.GetService(typeof(EnvDTE.DTE));
            System.Collections.Generic.IList<string> files;

            // When Solution Explorer is the active window, the files come from the hierarchy
            // selection; otherwise they come from CatSelection.
            if (dte.ToolWindows.SolutionExplorer.Parent == dte.ActiveWindow)
                files = GetSelectedFilesInControlledProjects();
            else
                files = CatSelection.GetSelectionFiles();

            return files;
        }

        // clicking on the source control status icon: we want to show or hide the Info Pane
        private static void Exec_icmdSCMChecker(object sender, EventArgs e)
        {
            EnvDTE.Window window = ALMEngineServices.Instance.ALMWindow;
            if (window != null)
                window.Activate();
        }

        // Source Control Menu -> Add To Source Control
        private void Exec_icmdAddToSourceControl(object sender, EventArgs e)
        {
            if (!IsThereASolution())
            {
                return;
            }

            System.Collections.Generic.IList<VSITEMSELECTION> selectedNodes;
            System.Collections.Generic.IList<string> selectedFiles = GetAdlSelectionFiles();
            string workspacePath = QuavaNex.VisualStudio.CATSCMBase.CatToolServices.Instance.CurrentWorkspacePath;

            foreach (string file in selectedFiles)
            {
                // only files of the current workspace can be added
                if (!file.StartsWith(workspacePath, StringComparison.InvariantCultureIgnoreCase))
                    continue;

                // Declaring the solution file binds the solution: the next save writes the binding.
                if (ALMEngineUI.ALMmkelem_UI(file) && string.Equals(file, GetSolutionFileName(), StringComparison.OrdinalIgnoreCase))
                    SolutionHasDirtyProps = true;
            }
            ALMEngineServices.Instance.RefreshLsOutDictionary();

            //Refresh icons state
            selectedFiles = GetSelectedFilesInControlledProjects(out selectedNodes);
            RefreshNodesGlyphs(selectedNodes);
        }

        // Source Control menu -> Synchronize
        private void Exec_icmdSynchro(object sender, EventArgs e)
        {
            if (!IsThereASolution()) return;

            if (!QuavaNex.VisualStudio.WLMModel.WlmCommands.IsConnected)
            {
                System.Windows.Forms.MessageBox.Show(
                    WLMProvider_Resources.Please_connect_before_using_this_command,
                    " FENDELOR command", System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Warning);
                AlmProviderService.RequestConnection();
                // The connection request may not succeed, so the command is abandoned if the
                // workspace is still not connected.
                if (!QuavaNex.VisualStudio.WLMModel.WlmCommands.IsConnected) return;
            }

            IWorkspaceUIService provider = GetService(typeof(IWorkspaceUIService)) as IWorkspaceUIService;

            if (provider == null)
            {
                Trace.WriteLine(String.Format(CultureInfo.CurrentUICulture, "Cannot get service: {0}.", typeof(IWorkspaceUIService).ToString()));
            }
            else
            {
                provider.Synchronize();
            }
        }

        // Source Control menu -> Promote PPR
        private void Exec_icmdPromote(object sender, EventArgs e)
        {
            if (!IsThereASolution()) return;

            if (!QuavaNex.VisualStudio.WLMModel.WlmCommands.IsConnected)
            {
                System.Windows.Forms.MessageBox.Show(
                    WLMProvider_Resources.Please_connect_before_using_this_command,
                    " FENDELOR command", System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Warning);
                AlmProviderService.RequestConnection();
                if (!QuavaNex.VisualStudio.WLMModel.WlmCommands.IsConnected) return;
            }

            var provider = GetService(typeof(IWorkspaceUIService)) as IWorkspaceUIService;

            if (provider == null)
            {
                Trace.WriteLine(String.Format(CultureInfo.CurrentUICulture, "Cannot get service: {0}.", typeof(IWorkspaceUIService).ToString()));
            }            
            else
            {
                provider.Promote();
            }
        }

        // Source Control menu -> Debug Cache
        private void Exec_icmdDebugCache(object sender, EventArgs e)
        {
            var cMng = new QuavaNex.VisualStudio.WLMView.CacheManager();
            cMng.Show();
        }

        // Source Control menu -> Debug WFMgr
        private void Exec_icmdWFManager(object sender, EventArgs e)
        {
            var wfmgr = new QuavaNex.VisualStudio.WLMView.WfManager();
            wfmgr.ShowDialog();
            wfmgr.Dispose();
        }

        // View -> Workspace Explorer (View.WorkspaceExplorer3DS)
        private void Exec_icmdWorkspaceExplorer(object sender, EventArgs e)
        {
            var window = FindToolWindow(typeof(WorkspaceExplorerToolWindow), 0, true);
            ErrorHandler.ThrowOnFailure(((IVsWindowFrame)window.Frame).Show());
        }

        // View -> Workspace Refresh (View.Workspacerefresh3DS): the workspace explorer shows its workspace again
        private static void Exec_icmdWorkspaceRefresh(object sender, EventArgs e)
        {
            CatEventManager.Instance().SendRequestEvent(new CatEventArgs("", "", CATCommands.CATCommandReOpen, ""));
        }

        // Source Control menu -> (uf7) checkout
        private void Exec_icmdCheckout(object sender, EventArgs e)
        {
            if (!IsThereASolution()) return;

            var provider = GetService(typeof(IWorkspaceUIService)) as IWorkspaceUIService;

            if (provider == null)
            {
                Trace.WriteLine(String.Format(CultureInfo.CurrentUICulture, "Cannot get service: {0}.", typeof(IWorkspaceUIService).ToString()));
            }
            else
            {
                var files = GetAdlSelectionFiles();
                foreach (string file in files)
                {
                    provider.CheckoutFile(file);
                }

                IList<VSITEMSELECTION> selectedNodes;
                // Only the selected nodes are needed here, to refresh their glyphs after the
                // check-outs.
                files = GetSelectedFilesInControlledProjects(out selectedNodes);
                
                // display the glyph nodes with the right decorators (isdirty, isZero...)
                RefreshNodesGlyphs(selectedNodes);
            }
        }

        // Source Control menu -> uncheckout
        private void Exec_icmdUnCheckout(object sender, EventArgs e)
        {
            if (!IsThereASolution()) return;

            System.Collections.Generic.IList<VSITEMSELECTION> selectedNodes;
            IList<string> selectedFiles = GetAdlSelectionFiles();

            foreach (string file in selectedFiles)
            {
                // Checked-out files are un-checked-out, private check-outs are removed, and files
                // in any other status are left alone.
                switch (_almServiceProvider.GetFileStatus(file))
                {
                    case ALMSourceControlStatus.scsCheckedOut:
                        _almServiceProvider.UnCheckoutFile(file);
                        break;
                    case ALMSourceControlStatus.scsPrivateCheckout:
                        _almServiceProvider.RmPrivFile(file);
                        break;
                }
            }

            // display the glyph nodes with the right decorators (isdirty, isZero...)
            selectedFiles = GetSelectedFilesInControlledProjects(out selectedNodes);
            RefreshNodesGlyphs(selectedNodes);
        }

        // Source Control menu -> Remove: the checked-in files are removed from the workspace
        private void Exec_icmdRmv(object sender, EventArgs e)
        {
            if (!IsThereASolution()) return;

            IList<VSITEMSELECTION> selectedNodes;
            foreach (string file in GetAdlSelectionFiles())
                if (_almServiceProvider.GetFileStatus(file) == ALMSourceControlStatus.scsCheckedIn)
                    _almServiceProvider.RemoveFile(file);

            GetSelectedFilesInControlledProjects(out selectedNodes);
            RefreshNodesGlyphs(selectedNodes);
        }

        // Source Control menu -> Move PPR: each controlled file is moved where the move dialog says
        private void Exec_icmdMove(object sender, EventArgs e)
        {
            if (!IsThereASolution()) return;

            IList<VSITEMSELECTION> selectedNodes;
            foreach (string file in GetAdlSelectionFiles())
                if (_almServiceProvider.GetFileStatus(file) != ALMSourceControlStatus.scsUncontrolled)
                    _almServiceProvider.MoveFile(file);

            GetSelectedFilesInControlledProjects(out selectedNodes);
            RefreshNodesGlyphs(selectedNodes);
        }

        // for the menu commands (uf7), status must be true iif the selected node hold a
        // set of file satisfying cmd requirements... in CATIA V5, no file availability was
        // checked... here we can avoid the multi-selection to check all the files; but we
        // must go for all selected nodes to check their associated files...
        private OLECMDF QueryStatus_icmdCheckout()
        {
            if (!IsThereASolution()) return OLECMDF.OLECMDF_INVISIBLE;

            System.Collections.Generic.IList<string> selectedFiles = GetAdlSelectionFiles();

            // The command is enabled as soon as one selected file is checked in or privately
            // checked out; an empty selection leaves it invisible.
            foreach (string file in selectedFiles)
            {
                if (_almServiceProvider.GetFileStatus(file) == ALMSourceControlStatus.scsCheckedIn
                    || _almServiceProvider.GetFileStatus(file) == ALMSourceControlStatus.scsPrivateCheckout)
                    return OLECMDF.OLECMDF_ENABLED;
            }

            return OLECMDF.OLECMDF_INVISIBLE;
        }

        private OLECMDF QueryStatus_icmdMove()
        {
            if (!IsThereASolution()) return OLECMDF.OLECMDF_INVISIBLE;

            System.Collections.Generic.IList<string> selectedFiles = GetAdlSelectionFiles();

            foreach (string file in selectedFiles)
            {
                switch (_almServiceProvider.GetFileStatus(file))
                {
                    case ALMSourceControlStatus.scsCheckedIn:
                    case ALMSourceControlStatus.scsCheckedOut:
                    case ALMSourceControlStatus.scsPrivateCheckout:
                        return OLECMDF.OLECMDF_ENABLED;
                }
            }

            return OLECMDF.OLECMDF_INVISIBLE;
        }

        private OLECMDF QueryStatus_icmdUnCheckout()
        {
            if (!IsThereASolution()) return OLECMDF.OLECMDF_INVISIBLE;

            System.Collections.Generic.IList<string> selectedFiles = GetAdlSelectionFiles();
            foreach (string file in selectedFiles)
            {
                switch (_almServiceProvider.GetFileStatus(file))
                {
                    case ALMSourceControlStatus.scsCheckedOut:
                    case ALMSourceControlStatus.scsPrivateCheckout:
                        return OLECMDF.OLECMDF_ENABLED;
                }
            }

            return OLECMDF.OLECMDF_INVISIBLE;
        }

        private OLECMDF QueryStatus_icmdSynchro()
        {
            if (!IsThereASolution()) return OLECMDF.OLECMDF_INVISIBLE;

            return OLECMDF.OLECMDF_ENABLED;
        }

        private OLECMDF QueryStatus_icmdPromote()
        {
            if (!IsThereASolution()) return OLECMDF.OLECMDF_INVISIBLE;

            return OLECMDF.OLECMDF_ENABLED;
        }

        private OLECMDF QueryStatus_icmdRmv()
        {
            if (!IsThereASolution()) return OLECMDF.OLECMDF_INVISIBLE;

            System.Collections.Generic.IList<string> selectedFiles = GetAdlSelectionFiles();
            foreach (string file in selectedFiles)
                if (_almServiceProvider.GetFileStatus(file) == ALMSourceControlStatus.scsCheckedIn)
                    return OLECMDF.OLECMDF_ENABLED;

            return OLECMDF.OLECMDF_INVISIBLE;
        }

        // Source Control menu -> AddToSourceControl.
        private OLECMDF QueryStatus_icmdAddToSourceControl()
        {
            if (!IsThereASolution()) return OLECMDF.OLECMDF_INVISIBLE;

            string workspacePath = QuavaNex.VisualStudio.CATSCMBase.CatToolServices.Instance.CurrentWorkspacePath;

            System.Collections.Generic.IList<string> adlFiles = GetAdlSelectionFiles();

            // Enabled when at least one selected file inside the workspace is uncontrolled; files
            // outside the workspace never enable the command.
            foreach (string fullPath in adlFiles)
            {
                if (!fullPath.StartsWith(workspacePath, StringComparison.InvariantCultureIgnoreCase))
                    continue;

                var status = _almServiceProvider.GetFileStatus(fullPath);

                // if one of the selected file is enable for CHECKIN operation... it's ok
                if (status == ALMSourceControlStatus.scsUncontrolled)
                    return OLECMDF.OLECMDF_ENABLED;
            }

            return OLECMDF.OLECMDF_INVISIBLE;// using them in OLECMD.cmdf OLECMDF enum space
        }

        // Called by Visual Studio shell during initialization.
        protected override void Initialize()
        {
            CultureInfo ci = CultureInfo.CurrentUICulture;
            Trace.WriteLine(String.Format(ci, "Entering Initialize() of: {0}", this.ToString()));

            base.Initialize();
            // The tools reach the host's services through CatToolServices.
            if (CatToolServices.Instance.ServiceProvider == null)
                CatToolServices.Instance.ServiceProvider = this;
            // Package implements IServiceContainer, so services are added to the package itself.
            IServiceContainer sc = this;

            // Get the WorkspaceShell. This shell provides the workspace-related stuff Visual
            // Studio doesn't have, namely Component, Process or Activity objects.
            var workspaceShell = sc.GetService(typeof(IWorkspaceShell)) as IWorkspaceShell;
            if (workspaceShell == null)
            {
                Trace.WriteLine(String.Format(CultureInfo.CurrentUICulture,
                    "Cannot get service: {0}.", typeof(IWorkspaceShell).ToString()));
            }            
            else
            {
                // The source control provider service (like SccProvider.Service) must be registered in Initialize()
                _almServiceProvider = new AlmProviderService(this);
                // Promote is true, so the service is offered through the shell's global service
                // provider as well as this package.
                sc.AddService(typeof(AlmProviderService), _almServiceProvider, true);
                // The provider hears of the solution's close, and forgets its binding then.
                uint solutionEventsCookie;
                ((IVsSolution)GetService(typeof(SVsSolution))).AdviseSolutionEvents(_almServiceProvider, out solutionEventsCookie);

                // Create event handlers for Source Control Menu Commands
                var mcs = GetService(typeof(IMenuCommandService)) as OleMenuCommandService;

                if (null != mcs)
                {
                    // Check-out command
                    CommandID menuCommandID = new CommandID(GuidList.GuidWlmProviderCmdSet, CommandId.icmdCheckout);
                    MenuCommand menuItem = new MenuCommand(new EventHandler(Exec_icmdCheckout), menuCommandID);
                    mcs.AddCommand(menuItem);

                    // Uncheckout command
                    menuCommandID = new CommandID(GuidList.GuidWlmProviderCmdSet, CommandId.icmdUnCheckout);
                    menuItem = new MenuCommand(new EventHandler(Exec_icmdUnCheckout), menuCommandID);
                    mcs.AddCommand(menuItem);

                    // AddToSourceControl
                    menuCommandID = new CommandID(GuidList.GuidWlmProviderCmdSet, CommandId.icmdAddToSourceControl);
                    menuItem = new MenuCommand(new EventHandler(Exec_icmdAddToSourceControl), menuCommandID);
                    mcs.AddCommand(menuItem);

                    // Remove
                    menuCommandID = new CommandID(GuidList.GuidWlmProviderCmdSet, CommandId.icmdRmv);
                    menuItem = new MenuCommand(new EventHandler(Exec_icmdRmv), menuCommandID);
                    mcs.AddCommand(menuItem);
                    
                    // Info Pane button in Source Control menuw
                    menuCommandID = new CommandID(GuidList.GuidWlmProviderCmdSet, CommandId.icmdALMWND);
                    menuItem = new MenuCommand(new EventHandler(Exec_icmdSCMChecker), menuCommandID);
                    mcs.AddCommand(menuItem);

                    // View tool window (View.TaskWnd3DS): the same ALM helper window
                    menuCommandID = new CommandID(GuidList.GuidWlmProviderCmdSet, CommandId.icmdViewToolWindow);
                    menuItem = new MenuCommand(new EventHandler(Exec_icmdSCMChecker), menuCommandID);
                    mcs.AddCommand(menuItem);

                    // Synchronize
                    menuCommandID = new CommandID(GuidList.GuidWlmProviderCmdSet, CommandId.icmdSynchronize);
                    menuItem = new MenuCommand(new EventHandler(Exec_icmdSynchro), menuCommandID);
                    mcs.AddCommand(menuItem);

                    // Promote PPR
                    menuCommandID = new CommandID(GuidList.GuidWlmProviderCmdSet, CommandId.icmdPromote);
                    menuItem = new MenuCommand(new EventHandler(Exec_icmdPromote), menuCommandID);
                    mcs.AddCommand(menuItem);

                    // Debug Cache
                    menuCommandID = new CommandID(GuidList.GuidWlmProviderCmdSet, CommandId.icmdDebugCache);
                    menuItem = new MenuCommand(new EventHandler(Exec_icmdDebugCache), menuCommandID);
                    mcs.AddCommand(menuItem);

                    // Debug WFMgr
                    menuCommandID = new CommandID(GuidList.GuidWlmProviderCmdSet, CommandId.icmdWFManager);
                    menuItem = new MenuCommand(new EventHandler(Exec_icmdWFManager), menuCommandID);
                    mcs.AddCommand(menuItem);

                    // Move PPR
                    menuCommandID = new CommandID(GuidList.GuidWlmProviderCmdSet, CommandId.icmdMove);
                    menuItem = new MenuCommand(new EventHandler(Exec_icmdMove), menuCommandID);
                    mcs.AddCommand(menuItem);

                    // Workspace explorer
                    menuCommandID = new CommandID(GuidList.GuidWlmProviderCmdSet, 281);
                    menuItem = new MenuCommand(new EventHandler(Exec_icmdWorkspaceExplorer), menuCommandID);
                    mcs.AddCommand(menuItem);

                    // Workspace refresh
                    menuCommandID = new CommandID(GuidList.GuidWlmProviderCmdSet, 282);
                    menuItem = new MenuCommand(new EventHandler(Exec_icmdWorkspaceRefresh), menuCommandID);
                    mcs.AddCommand(menuItem);
                }

                // Then register the provider
                var rscp2 = (IVsRegisterScciProvider)GetService(typeof(IVsRegisterScciProvider));
                // Registration makes this the active source control provider; OnActiveStateChange
                // then sends the initial status request.
                rscp2.RegisterSourceControlProvider(GuidList.GuidAlmProvider);

                //And initial synchronize

                OnActiveStateChange();
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            Trace.WriteLine(String.Format(CultureInfo.CurrentUICulture, "Entering Dispose() of: {0}", this.ToString()));
            if (this._almServiceProvider != null)
                this._almServiceProvider.Dispose();
            // Clearing the field makes a second Dispose call skip the provider.
            this._almServiceProvider = null;

            base.Dispose(disposing);
        }

        #region IOleCommandTarget Members
        /// <summary>
        /// Called by VS shell.
        /// </summary>
        /// <param name="pguidCmdGroup"></param>
        /// <param name="nCmdID"></param>
        /// <param name="nCmdexecopt"></param>
        /// <param name="pvaIn"></param>
        /// <param name="pvaOut"></param>
        /// <returns></returns>
        public int Exec(ref Guid pguidCmdGroup, UInt32 nCmdID, UInt32 nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
        {
            OleMenuCommandService mcs = GetService(typeof(IMenuCommandService)) as OleMenuCommandService;

            if (null != mcs)
            {
                // Dispatches to the handlers registered with the menu command service in
                // Initialize.
                CommandID menuCommandID = new CommandID(pguidCmdGroup, (int)nCmdID);
                MenuCommand menuItem = mcs.FindCommand(menuCommandID);

                if (menuItem != null)
                    menuItem.Invoke();
            }
            // Returns S_OK whether or not a matching command was found and invoked.
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Called by VS shell.
        /// 
        /// </summary>
        /// <param name="guidCmdGroup"></param>
        /// <param name="cCmds"></param>
        /// <param name="prgCmds"></param>
        /// <param name="pCmdText"></param>
        /// <returns></returns>
        public int QueryStatus(ref Guid guidCmdGroup, uint cCmds, OLECMD[] prgCmds, System.IntPtr pCmdText)
        {       
            // These asserts only fire in debug builds; the null check below still throws in
            // release. Only prgCmds[0] is evaluated.
            Debug.Assert(cCmds == 1, "Multiple commands");
            Debug.Assert(prgCmds != null, "NULL argument");

            if (prgCmds == null)
            {
                throw new System.ArgumentNullException("prgCmds", "is null");
            }

            // Only this package's own command group is handled; any other group is reported as not
            // supported so that other handlers can answer it.
            if (guidCmdGroup != GuidList.GuidWlmProviderCmdSet)
                return (int)OLECMDERR.OLECMDERR_E_NOTSUPPORTED;
            
            OLECMDF status = OLECMDF.OLECMDF_SUPPORTED;

            //~These commands are always shown.
            switch (prgCmds[0].cmdID)
            {
                case CommandId.icmdDebugCache: // Debug Cache
                case CommandId.icmdWFManager: // Debug WFMgr
                    //debug == 2 run = 1
                    if (QuavaNex.VisualStudio.CATSCMBase.CatToolServices.DebugMode > 0)
                        status |= OLECMDF.OLECMDF_ENABLED;
                    prgCmds[0].cmdf = (uint)status;
                    return VSConstants.S_OK;
            }

            //When this happens, we have not yet registered an SCCprovider
            //and have not yet been accessed by anyone, or the enterprise side
            //is not yet healthy.
            
            if (!AlmProviderService._active)
            {
                status |= OLECMDF.OLECMDF_INVISIBLE;
                // Remove the enabled flag
                status &= ~OLECMDF.OLECMDF_ENABLED;
                prgCmds[0].cmdf = (uint)status;
                return VSConstants.S_OK;
            }

            // Info Pane, and the views that open the first workspace (tool window, workspace explorer, refresh)
            if (prgCmds[0].cmdID == CommandId.icmdALMWND || prgCmds[0].cmdID == CommandId.icmdViewToolWindow || prgCmds[0].cmdID == 281 || prgCmds[0].cmdID == 282)
            {
                // 3 is OLECMDF_SUPPORTED | OLECMDF_ENABLED, so these buttons are available
                // whenever the provider is active, whatever the selection, in a workspace or not.
                prgCmds[0].cmdf = 3;
                return VSConstants.S_OK;
            }

            if (!_almServiceProvider.Active)
            {
                status |= OLECMDF.OLECMDF_INVISIBLE;
                // Remove the enabled flag
                status &= ~OLECMDF.OLECMDF_ENABLED;
                prgCmds[0].cmdf = (uint)status;
                return VSConstants.S_OK;
            }

            switch (prgCmds[0].cmdID)
            {                
                case CommandId.icmdDebugCache: // Debug Cache
                    if (QuavaNex.VisualStudio.CATSCMBase.CatToolServices.DebugMode > 0)
                        status |= OLECMDF.OLECMDF_ENABLED;
                    break;

                case CommandId.icmdWFManager: // Debug WFMgr
                    if (QuavaNex.VisualStudio.CATSCMBase.CatToolServices.DebugMode > 0)
                        status |= OLECMDF.OLECMDF_ENABLED;
                    break;

                case CommandId.icmdAddToSourceControl: // AddToSourceControl
                    status |= QueryStatus_icmdAddToSourceControl();
                    break;

                case CommandId.icmdCheckout: // Check-out
                    status |= QueryStatus_icmdCheckout();
                    break;

                case CommandId.icmdRmv: // Remove
                    status |= QueryStatus_icmdRmv();
                    break;

                case CommandId.icmdUnCheckout: // Uncheckout
                    status |= QueryStatus_icmdUnCheckout();
                    break;

                case CommandId.icmdViewToolWindow:
                    status |= OLECMDF.OLECMDF_ENABLED;
                    break;

                case CommandId.icmdSynchronize: // Synchronize
                    status |= QueryStatus_icmdSynchro();
                    break;

                case CommandId.icmdPromote: // Promote PPR
                    status |= QueryStatus_icmdPromote();
                    break;

                case CommandId.icmdMove: // Move PPR
                    status |= QueryStatus_icmdMove();
                    break;

                case 514:
                case 515:
                case 516:
                    status |= OLECMDF.OLECMDF_ENABLED;
                    break;

                // unknown command id
                default:
                    // Unknown ids return without writing cmdf, leaving the status to other command
                    // targets.
                    return (int)OLECMDERR.OLECMDERR_E_NOTSUPPORTED;
            }

            // The helper results are OR-ed onto SUPPORTED, so a command is always reported as
            // supported and is either enabled or invisible.
            prgCmds[0].cmdf = (uint)status;
            return VSConstants.S_OK;
        }
        #endregion

        #region IVsPersistSolutionProps, IVsPersistSolutionOpts Members

        public int OnProjectLoadFailure([In] IVsHierarchy pStubHierarchy, [In] string pszProjectName, [In] string pszProjectMk, [In] string pszKey)
        {
            return VSConstants.S_OK;
        }

        public int QuerySaveSolutionProps([In] IVsHierarchy pHierarchy,
                                          [Out] VSQUERYSAVESLNPROPS[] pqsspSave)
        {
            // Only a controlled solution gets a section in the solution file; an uncontrolled one
            // reports no properties at all.
            if (!this._almServiceProvider.IsProjectControlled(null))
            {
                pqsspSave[0] = VSQUERYSAVESLNPROPS.QSP_HasNoProps;
            }
            else
            {
                pqsspSave[0] = (this.SolutionHasDirtyProps)
                    ? VSQUERYSAVESLNPROPS.QSP_HasDirtyProps
                    : VSQUERYSAVESLNPROPS.QSP_HasNoDirtyProps;
            }
            return VSConstants.S_OK;
        }

        public int SaveSolutionProps([In] IVsHierarchy pHierarchy,
                                     [In] IVsSolutionPersistence pPersistence)
        {
            // fPreLoad is 1 and the hierarchy is null, so this writes a solution-level section
            // that is read back before projects load; the shell calls WriteSolutionProps for this
            // key.
            pPersistence.SavePackageSolutionProps(1,
                                          null,
                                          this,
                                          _strSolutionPersistanceKey);
            // Cleared after the save, so the next QuerySaveSolutionProps reports no dirty
            // properties until the flag is set again.
            this.SolutionHasDirtyProps = false;
            return VSConstants.S_OK;
        }
        
        public int WriteSolutionProps([In] IVsHierarchy pHierarchy, 
                                       [In] string pszKey, 
                                       [In] IPropertyBag pPropBag)
        {
            // bool.ToString gives "True", which is the exact text ReadSolutionProps compares
            // against.
            string isControlled = true.ToString();
            object value = isControlled;
            pPropBag.Write(WLMProviderPackage._strSolutionControlledProperty, ref value);
            // The binding: the location of the solution in the database.
            value = _almServiceProvider.SolutionLocation;
            pPropBag.Write(_strSolutionBindingsProperty, ref value);
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Called by the shell to ask the package to read solution properties (like SCC bindings table)
        /// 
        /// The philosophy of VS is that properties are only saved in a file if a given property needs to be saved to the file.
        /// An SCC solution plugin is effectively always active when you work with a solution bound to source control.
        /// The package constructor (or in this case the IVsPersistSolutionProps constructor) is always called, yet there
        /// may not be any such properties in the solution file that needs to be processed.
        /// 
        /// </summary>
        public int ReadSolutionProps([In] IVsHierarchy pHierarchy,
                                      [In] string pszProjectName,
                                      [In] string pszProjectMk,
                                      [In] string pszKey,
                                      [In] int fPreLoad,
                                      [In] IPropertyBag pPropBag)
        {
            if (_strSolutionPersistanceKey.CompareTo(pszKey) == 0)
            {
                // Opening a solution that carries this package's section switches the shell to
                // this provider before the properties are read.
                var rscp2p = GetService(typeof(IVsRegisterScciProvider)) as IVsRegisterScciProvider;
                rscp2p.RegisterSourceControlProvider(GuidList.GuidAlmProvider);

                object value;
                pPropBag.Read(WLMProviderPackage._strSolutionControlledProperty,
                    out value,
                    null, 
                    0U, 
                    null);
                
                // The bindings are read and passed on only when the controlled flag was saved as
                // "True".
                if (value.ToString().CompareTo(true.ToString()) == 0)
                {
                    pPropBag.Read(_strSolutionBindingsProperty,
                        out value,
                        null,
                        0U, 
                        null);
                   
                    _almServiceProvider.LoadingControlledSolutionLocation = value.ToString();
                }
            }
            return VSConstants.S_OK;
        }

        public int SaveUserOptions([In] IVsSolutionPersistence pPersistence)
        {
            return VSConstants.S_OK;
        }

        public int WriteUserOptions([In] IStream pOptionsStream, [In] string pszKey)
        {
            return VSConstants.S_OK;
        }

        public int LoadUserOptions([In] IVsSolutionPersistence pPersistence, [In] UInt32 grfLoadOpts)
        {
            return VSConstants.S_OK;
        }

        public int ReadUserOptions([In] IStream pOptionsStream, [In] string pszKey)
        {
            return VSConstants.S_OK;
        }
        
        #endregion 

    }
}
