using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace QuavaNex.VisualStudio.CATSCMBase
{
    /// <summary>
    /// Services shared by the tools of the workspace explorer: the current workspace, the history of
    /// the commands run, the debug level and the per-user settings folder.
    /// </summary>
    public partial class CatToolServices
    {
        private static readonly object Padlock = new object();
        private static CatToolServices _instance;

        private CatToolServices()
        {
            CommandList = new List<IDosCommand>();
        }

        public static CatToolServices Instance
        {
            get
            {
                lock (Padlock)
                {
                    return _instance ?? (_instance = new CatToolServices());
                }
            }
        }

        /// <summary>
        /// Debug level of the session; 0 switches the debug traces off.
        /// </summary>
        public static int DebugMode { get; set; }

        /// <summary>
        /// Full name of a file of the per-user settings folder, which is created when missing.
        /// </summary>
        public static string UserSettingsPath(string fileName)
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "QuavaNex", "SolveTorRnD");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, fileName);
        }

        /// <summary>
        /// Commands run in the session, the newest first.
        /// </summary>
        public List<IDosCommand> CommandList { get; private set; }

        /// <summary>
        /// Tree of the command queue shown by the explorer; its second node holds the history.
        /// </summary>
        public TreeView QueueTreeView { get; set; }

        public string WorkspaceName { get; set; }

        public string CurrentWorkspacePath { get; set; }

        /// <summary>
        /// The work item the current workspace works on, if any.
        /// </summary>
        public object CurrentIntent { get; set; }

        /// <summary>
        /// Sets up the toolkit environment of the session. With clean set, the variables of an
        /// earlier toolkit profile are removed first; a non-empty name selects that profile.
        /// </summary>
        public void TckInit(string tckName, bool clean)
        {
            if (clean)
            {
                Environment.SetEnvironmentVariable("TCK_NAME", null);
                Environment.SetEnvironmentVariable("ADL_USER_PATH", null);
            }
            if (!string.IsNullOrEmpty(tckName))
                Environment.SetEnvironmentVariable("TCK_NAME", tckName);
        }
    }
}
