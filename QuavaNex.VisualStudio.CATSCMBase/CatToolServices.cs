using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace QuavaNex.VisualStudio.CATSCMBase
{
    /// <summary>
    /// Services shared by the tools of the workspace explorer: the current workspace, the history of
    /// the commands run, the debug level and the per-user settings folder.
    /// </summary>
    public class CatToolServices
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
        /// Value of a variable of the workspace environment, which is the environment of this
        /// process; "" when the variable is not set.
        /// </summary>
        public string GetEnvValue(string name)
        {
            return Environment.GetEnvironmentVariable(name) ?? "";
        }

        /// <summary>
        /// The init batch of the tool kit, reached through PATH like the tools themselves.
        /// </summary>
        public static string GetTckInitPath()
        {
            return "tck_init.bat";
        }

        /// <summary>
        /// Runs the command line in the system's command interpreter, in the command's WorkingPath
        /// and with the workspace environment; the output goes to Trace and the errors to Errtrace.
        /// Returns the exit code.
        /// </summary>
        public int ExecuteDosCommand(CatDosCommand command)
        {
            bool windows = Path.DirectorySeparatorChar == '\\';
            string text = command.CommandText, folder = command.WorkingPath ?? "";
            if (!windows)
            {
                // The command lines carry Windows paths, and /bin/sh reads a backslash as an escape;
                // the quotes are escaped to stay inside the one argument of -c.
                text = text.Replace('\\', '/').Replace("\"", "\\\"");
                folder = folder.Replace('\\', '/');
            }
            var info = new ProcessStartInfo(windows ? "cmd.exe" : "/bin/sh", (windows ? "/s /c \"" : "-c \"") + text + "\"")
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = folder
            };
            using (var process = Process.Start(info))
            {
                var errors = process.StandardError.ReadToEndAsync();
                command.Trace.Append(process.StandardOutput.ReadToEnd());
                command.Errtrace = errors.Result;
                process.WaitForExit();
                return process.ExitCode;
            }
        }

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
