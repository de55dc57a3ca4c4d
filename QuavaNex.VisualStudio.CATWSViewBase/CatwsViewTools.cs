using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using EnvDTE;
using Microsoft.VisualStudio.Shell.Interop;
using QuavaNex.VisualStudio.CATSCMBase;
using QuavaNex.VisualStudio.CATWSViewBase.Model;

namespace QuavaNex.VisualStudio.CATWSViewBase
{
    /// <summary>
    /// Tools of the workspace view.
    /// </summary>
    public class CatwsViewTools
    {
        private static readonly CatwsViewTools Tools = new CatwsViewTools();
        private static CatActionDlg _curActionDlg;

        private CatwsViewTools()
        {
        }

        public static CatwsViewTools Instance()
        {
            return Tools;
        }

        /// <summary>
        /// The window that tells which action is running.
        /// </summary>
        public static CatActionDlg CurActionDlg
        {
            get { return _curActionDlg ?? (_curActionDlg = new CatActionDlg()); }
        }

        /// <summary>
        /// The pane of the host's Output window with this name, made when missing; null without a
        /// host.
        /// </summary>
        public IVsOutputWindowPane GetBuildOutputPane(string name)
        {
            var outputWindow = CatToolServices.Instance.GetService<IVsOutputWindow>(typeof(SVsOutputWindow));
            if (outputWindow == null)
                return null;
            var paneId = new Guid(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(name)));
            IVsOutputWindowPane pane;
            if (outputWindow.GetPane(ref paneId, out pane) != 0)
            {
                outputWindow.CreatePane(ref paneId, name, 1, 1);
                outputWindow.GetPane(ref paneId, out pane);
            }
            return pane;
        }

        /// <summary>
        /// Opens the file in the host's editor, if there is a host.
        /// </summary>
        public void OpenDoc(string fileName)
        {
            var dte = CatToolServices.Instance.GetService<DTE>(typeof(DTE));
            if (dte != null)
                dte.ItemOperations.OpenFile(fileName, EnvDTE.Constants.vsViewKindPrimary);
        }

        /// <summary>
        /// Opens in the host the solution of the workspace object's folder, if it has one.
        /// </summary>
        public void LoadSolution(CatWsViewObject viewObject)
        {
            var dte = CatToolServices.Instance.GetService<DTE>(typeof(DTE));
            var solution = Directory.Exists(viewObject.FullPath) ? Directory.GetFiles(viewObject.FullPath, "*.sln") : new string[0];
            if (dte != null && solution.Length > 0)
                dte.Solution.Open(solution[0]);
        }
    }
}
