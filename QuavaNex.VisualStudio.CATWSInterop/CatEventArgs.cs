/*
 * Holds the workspace name and command of a request to the explorer tools; task-explorer commands
 * share the same command enum.
 */
using System;

namespace QuavaNex.VisualStudio.CATWSInterop
{
    /// <summary>
    /// A command request sent to the tools of the workspace explorer.
    /// </summary>
    public class CatEventArgs : EventArgs
    {
        public CatEventArgs(string workspaceName, string sender, CATCommands cmdId, string argument)
        {
            WorkspaceName = workspaceName;
            CmdId = cmdId;
        }

        /// <summary>
        /// The cast keeps the numeric value, so TASKCmdRefreshView arrives as
        /// CATCommands.DoRefreshView, the value it is defined from.
        /// </summary>
        public CatEventArgs(string workspaceName, string sender, TASKCommands cmdId, string argument)
            : this(workspaceName, sender, (CATCommands)cmdId, argument)
        {
        }

        public string WorkspaceName { get; private set; }

        public CATCommands CmdId { get; private set; }
    }
}
