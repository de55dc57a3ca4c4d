using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using ElveLia;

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
        /// and with the workspace environment; the output goes to Trace and the errors to Errtrace,
        /// both also to the command's OutputPane. Returns the exit code.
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
                if (command.OutputPane != null)
                    command.OutputPane.OutputString(command.Trace.ToString() + command.Errtrace);
                if (command.RegisterTrace)
                {
                    ModifyLog(command);
                    CommandList.Insert(0, command);
                    if (QueueTreeView != null)
                        QueueTreeView.Nodes[1].Nodes.Insert(0, new LogTreeNode(command.CommandText, command.UUId));
                }
                return process.ExitCode;
            }
        }

        /// <summary>
        /// Puts the command's trace, as it is now, into its entry of the history.
        /// </summary>
        public void ModifyLog(CatDosCommand command)
        {
            command.Summary = command.Trace.ToString();
        }

        /// <summary>
        /// A new file name of the temp folder, starting with the prefix.
        /// </summary>
        public static string GetTempFile(string prefix)
        {
            return Utility.GetTempFileName(prefix, ".tmp");
        }

        /// <summary>
        /// The path relative to the current workspace of a path inside it; other paths as given.
        /// </summary>
        public static string FromFullPathToRelative(string fullPath)
        {
            var root = Instance.CurrentWorkspacePath;
            if (string.IsNullOrEmpty(root) || !fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                return fullPath;
            return fullPath.Substring(root.Length).TrimStart('\\', '/');
        }

        /// <summary>
        /// The environment last applied with OverWriteEnvironment.
        /// </summary>
        public string BuildEnv { get; private set; } = "";

        /// <summary>
        /// Applies to this process, and so to the commands it runs, the variables of an environment
        /// listing ("NAME=value" lines, as SET prints them).
        /// </summary>
        public void OverWriteEnvironment(string environment)
        {
            BuildEnv = environment;
            foreach (var line in environment.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var equal = line.IndexOf('=');
                if (equal > 0)
                    Environment.SetEnvironmentVariable(line.Substring(0, equal), line.Substring(equal + 1));
            }
        }

        /// <summary>
        /// The services of the host (Visual Studio), set by the package that hosts the tools.
        /// </summary>
        public IServiceProvider ServiceProvider { get; set; }

        /// <summary>
        /// The host's service of the type, as T; null without a host.
        /// </summary>
        public T GetService<T>(Type serviceType) where T : class
        {
            return ServiceProvider == null ? null : ServiceProvider.GetService(serviceType) as T;
        }

        /// <summary>
        /// The work item the current workspace works on, if any.
        /// </summary>
        public object CurrentIntent { get; set; }

        /// <summary>
        /// The profile of the toolkit set up by TckInit; null until it runs.
        /// </summary>
        public object PsiInit { get; private set; }

        /// <summary>
        /// Sets up the toolkit environment of the session. With clean set, the variables of an
        /// earlier toolkit profile are removed first; a non-empty name selects that profile.
        /// </summary>
        public void TckInit(string tckName, bool clean)
        {
            PsiInit = tckName;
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
