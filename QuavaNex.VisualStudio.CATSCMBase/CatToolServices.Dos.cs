using System;
using System.Diagnostics;

namespace QuavaNex.VisualStudio.CATSCMBase
{
    /// <summary>
    /// The host environment and the command runner that the source-code-management commands use.
    /// </summary>
    public partial class CatToolServices
    {
        public string GetEnvValue(string name)
        {
            return Environment.GetEnvironmentVariable(name);
        }

        /// <summary>
        /// The toolkit set-up command, found on the PATH.
        /// </summary>
        public static string GetTckInitPath()
        {
            return "tck_init";
        }

        /// <summary>
        /// Runs the command line in the system shell, in the command's working folder, keeps its
        /// output in the command's trace and the command in the history; returns the exit code.
        /// </summary>
        public int ExecuteDosCommand(CatDosCommand command)
        {
            var windows = Environment.OSVersion.Platform == PlatformID.Win32NT;
            var info = new ProcessStartInfo(windows ? "cmd.exe" : "/bin/sh", (windows ? "/c \"" : "-c \"") + command.CommandText.Replace("\"", "\\\"") + "\"")
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = command.WorkingPath ?? string.Empty
            };
            CommandList.Insert(0, command);
            using (var process = Process.Start(info))
            {
                process.ErrorDataReceived += (sender, e) => { if (e.Data != null) lock (command.Trace) command.Trace.AppendLine(e.Data); };
                process.BeginErrorReadLine();
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                lock (command.Trace) command.Trace.Insert(0, output);
                command.Summary = command.CommandText + " (" + process.ExitCode + ")";
                return process.ExitCode;
            }
        }
    }
}
