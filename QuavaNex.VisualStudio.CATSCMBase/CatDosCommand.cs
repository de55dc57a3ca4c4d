using System;

namespace QuavaNex.VisualStudio.CATSCMBase
{
    /// <summary>
    /// A command line run for a tool, kept in the session's history with its summary.
    /// </summary>
    public partial class CatDosCommand : IDosCommand
    {
        public CatDosCommand(string category, string commandText, string description)
        {
            CommandText = commandText;
            UUId = Guid.NewGuid().ToString();
            CanBeRestarted = true;
        }

        public string CommandText { get; private set; }

        /// <summary>
        /// Identifies the command in the history tree.
        /// </summary>
        public string UUId { get; private set; }

        /// <summary>
        /// Whether the history may run the command again.
        /// </summary>
        public bool CanBeRestarted { get; set; }

        public string Summary { get; set; }
    }
}
