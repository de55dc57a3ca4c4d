using System;
using System.Text;
using Microsoft.VisualStudio.Shell.Interop;

namespace QuavaNex.VisualStudio.CATSCMBase
{
    /// <summary>
    /// A command line run for a tool, kept in the session's history with its summary.
    /// </summary>
    public class CatDosCommand : IDosCommand
    {
        public CatDosCommand(string category, string commandText, string description)
        {
            CommandText = commandText;
            UUId = Guid.NewGuid().ToString();
            CanBeRestarted = true;
        }

        public string CommandText { get; private set; }

        /// <summary>
        /// The tool the command is run for (ALM, OTHER...).
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// Whether the caller waits for the command to end; the commands run here always end before
        /// ExecuteDosCommand returns.
        /// </summary>
        public bool IsModal { get; set; }

        /// <summary>
        /// Identifies the command in the history tree.
        /// </summary>
        public string UUId { get; private set; }

        /// <summary>
        /// Whether the history may run the command again.
        /// </summary>
        public bool CanBeRestarted { get; set; }

        public string Summary { get; set; }

        /// <summary>
        /// Folder the command runs in; the current folder when empty.
        /// </summary>
        public string WorkingPath { get; set; }

        /// <summary>
        /// Standard output of the command.
        /// </summary>
        public StringBuilder Trace { get; } = new StringBuilder();

        /// <summary>
        /// Error output of the command.
        /// </summary>
        public string Errtrace { get; internal set; } = "";

        /// <summary>
        /// Pane of the Output window that gets the command's output, if any.
        /// </summary>
        public IVsOutputWindowPane OutputPane { get; set; }

        /// <summary>
        /// Whether the command and its output go into the session's history.
        /// </summary>
        public bool RegisterTrace { get; set; }
    }
}
