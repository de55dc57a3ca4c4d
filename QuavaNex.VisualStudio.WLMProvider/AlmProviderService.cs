using System;
using System.Runtime.InteropServices;
using EnvDTE;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using QuavaNex.VisualStudio.CATSCMBase;

namespace QuavaNex.VisualStudio.WLMProvider
{
    /// <summary>
    /// The source-control provider service of the ALM workspaces: the status and glyph of each file
    /// from the element-status cache of the current workspace, the controlled state of the solution
    /// and its projects, and the ALM commands the package runs on the selected files.
    /// </summary>
    [Guid(GuidList.GuidAlmProviderServiceString)]
    public class AlmProviderService : IVsSccProvider, IVsSccManager2, IVsSolutionEvents, IDisposable
    {
        /// <summary>
        /// Whether this is the shell's active source-control provider (SetActive / SetInactive).
        /// </summary>
        internal static bool _active;

        // Glyph and SCC status word of each ALMSourceControlStatus, in the order of the enum.
        private static readonly VsStateIcon[] Glyphs =
        {
            VsStateIcon.STATEICON_BLANK, VsStateIcon.STATEICON_CHECKEDIN, VsStateIcon.STATEICON_CHECKEDOUT,
            VsStateIcon.STATEICON_EDITABLE, VsStateIcon.STATEICON_EXCLUDEDFROMSCC, VsStateIcon.STATEICON_BLANK
        };
        private static readonly int[] SccStatuses =
        {
            AlmStatus.AlmStatusNotcontrolled, AlmStatus.AlmStatusControlled,
            AlmStatus.AlmStatusControlled | AlmStatus.AlmStatusCheckedout,
            AlmStatus.AlmStatusControlled | AlmStatus.AlmStatusCheckedpriv, AlmStatus.AlmStatusDeleted,
            AlmStatus.AlmStatusNotcontrolled
        };

        private readonly WLMProviderPackage _package;
        private AlmProviderStorage _storage;
        private string _storageWorkspace;
        private string _solutionLocation;

        public AlmProviderService(WLMProviderPackage package)
        {
            _package = package;
        }

        /// <summary>
        /// Active and in a workspace, so that the commands have files to work on.
        /// </summary>
        public bool Active
        {
            get { return _active && !string.IsNullOrEmpty(CatToolServices.Instance.CurrentWorkspacePath); }
        }

        /// <summary>
        /// The binding written to the solution file: the workspace the solution is controlled in.
        /// </summary>
        public string SolutionLocation
        {
            get { return CatToolServices.Instance.WorkspaceName; }
        }

        /// <summary>
        /// The binding read from the solution file being loaded. One other than the current
        /// workspace's makes the solution's properties dirty, so that the next save writes it anew.
        /// </summary>
        public string LoadingControlledSolutionLocation
        {
            set
            {
                _solutionLocation = value;
                if (value != SolutionLocation)
                    _package.SolutionHasDirtyProps = true;
            }
        }

        /// <summary>
        /// The status store of the current workspace, made anew when the workspace changes; null
        /// outside a workspace.
        /// </summary>
        private AlmProviderStorage Storage
        {
            get
            {
                var workspace = CatToolServices.Instance.CurrentWorkspacePath;
                if (string.IsNullOrEmpty(workspace))
                    return null;
                if (_storage == null || workspace != _storageWorkspace)
                {
                    _storage = new AlmProviderStorage(workspace);
                    _storageWorkspace = workspace;
                }
                return _storage;
            }
        }

        public ALMSourceControlStatus GetFileStatus(string fileName)
        {
            var storage = Storage;
            return storage == null ? ALMSourceControlStatus.scsUncontrolled : storage.GetFileStatus(fileName);
        }

        /// <summary>
        /// Whether the project, or the solution for a null hierarchy, is controlled: the solution
        /// when it was loaded with a binding, each of them when its file is an element.
        /// </summary>
        public bool IsProjectControlled(IVsHierarchy hierarchy)
        {
            if (hierarchy == null && !string.IsNullOrEmpty(_solutionLocation))
                return true;
            var file = hierarchy == null ? _package.GetSolutionFileName() : _package.GetProjectFileName(hierarchy as IVsSccProject2);
            return file != null && GetFileStatus(file) != ALMSourceControlStatus.scsUncontrolled;
        }

        /// <summary>
        /// Forgets the changes of a checked-out file: it is checked in again as it was.
        /// </summary>
        public void UnCheckoutFile(string fileName)
        {
            if (ALMEngineUI.ALMforgetchange_UI(fileName, ""))
                ALMEngineServices.Instance.RefreshLsOutDictionary();
        }

        /// <summary>
        /// Removes a private file from the workspace.
        /// </summary>
        public void RmPrivFile(string fileName)
        {
            if (ALMEngineUI.ALMrmpriv_UI(fileName))
                ALMEngineServices.Instance.RefreshLsOutDictionary();
        }

        /// <summary>
        /// Removes the element of a file from the workspace.
        /// </summary>
        public void RemoveFile(string fileName)
        {
            var storage = Storage;
            if (storage != null)
                storage.RemoveFile(fileName);
        }

        /// <summary>
        /// Moves the element of a file to the place the user gives in the move dialog.
        /// </summary>
        public void MoveFile(string fileName)
        {
            if (ALMEngineUI.ALMmv_UI(fileName, "").Length > 0)
                ALMEngineServices.Instance.RefreshLsOutDictionary();
        }

        /// <summary>
        /// Asks the user to connect: shows the explorer of the work items, where the user signs in.
        /// </summary>
        public static void RequestConnection()
        {
            var dte = CatToolServices.Instance.GetService<DTE>(typeof(DTE));
            if (dte != null)
                dte.ExecuteCommand("View.SolveTorRDExplorer", "");
        }

        public void Dispose()
        {
            _active = false;
            _storage = null;
        }

        #region IVsSccProvider

        public int SetActive()
        {
            _active = true;
            return VSConstants.S_OK;
        }

        public int SetInactive()
        {
            _active = false;
            return VSConstants.S_OK;
        }

        public int AnyItemsUnderSourceControl(out int pfResult)
        {
            pfResult = _active && IsProjectControlled(null) ? 1 : 0;
            return VSConstants.S_OK;
        }

        #endregion

        #region IVsSccManager2

        public int RegisterSccProject(IVsSccProject2 pscp2Project, string pszSccProjectName, string pszSccAuxPath, string pszSccLocalPath, string pszProvider)
        {
            return VSConstants.S_OK;
        }

        public int UnregisterSccProject(IVsSccProject2 pscp2Project)
        {
            return VSConstants.S_OK;
        }

        public int GetSccGlyph(int cFiles, string[] rgpszFullPaths, VsStateIcon[] rgsiGlyphs, uint[] rgdwSccStatus)
        {
            for (var i = 0; i < cFiles; i++)
            {
                var status = (int)GetFileStatus(rgpszFullPaths[i]);
                rgsiGlyphs[i] = Glyphs[status];
                if (rgdwSccStatus != null)
                    rgdwSccStatus[i] = (uint)SccStatuses[status];
            }
            return VSConstants.S_OK;
        }

        public int GetSccGlyphFromStatus(uint dwSccStatus, VsStateIcon[] psiGlyph)
        {
            var status = Array.IndexOf(SccStatuses, (int)dwSccStatus);
            psiGlyph[0] = status < 0 ? VsStateIcon.STATEICON_BLANK : Glyphs[status];
            return VSConstants.S_OK;
        }

        public int IsInstalled(out int pbInstalled)
        {
            pbInstalled = 1;
            return VSConstants.S_OK;
        }

        public int BrowseForProject(out string pbstrDirectory, out int pfOK)
        {
            pbstrDirectory = null;
            pfOK = 0;
            return VSConstants.E_NOTIMPL;
        }

        public int CancelAfterBrowseForProject()
        {
            return VSConstants.E_NOTIMPL;
        }

        #endregion

        #region IVsSolutionEvents

        /// <summary>
        /// The binding read from a solution belongs to it: a solution opened after it is
        /// controlled only by its own.
        /// </summary>
        public int OnAfterCloseSolution(object pUnkReserved)
        {
            _solutionLocation = null;
            return VSConstants.S_OK;
        }

        public int OnAfterOpenProject(IVsHierarchy pHierarchy, int fAdded) { return VSConstants.S_OK; }
        public int OnQueryCloseProject(IVsHierarchy pHierarchy, int fRemoving, ref int pfCancel) { return VSConstants.S_OK; }
        public int OnBeforeCloseProject(IVsHierarchy pHierarchy, int fRemoved) { return VSConstants.S_OK; }
        public int OnAfterLoadProject(IVsHierarchy pStubHierarchy, IVsHierarchy pRealHierarchy) { return VSConstants.S_OK; }
        public int OnQueryUnloadProject(IVsHierarchy pRealHierarchy, ref int pfCancel) { return VSConstants.S_OK; }
        public int OnBeforeUnloadProject(IVsHierarchy pRealHierarchy, IVsHierarchy pStubHierarchy) { return VSConstants.S_OK; }
        public int OnAfterOpenSolution(object pUnkReserved, int fNewSolution) { return VSConstants.S_OK; }
        public int OnQueryCloseSolution(object pUnkReserved, ref int pfCancel) { return VSConstants.S_OK; }
        public int OnBeforeCloseSolution(object pUnkReserved) { return VSConstants.S_OK; }

        #endregion
    }
}
