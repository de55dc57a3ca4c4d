using System;

namespace QuavaNex.VisualStudio.CATWSInterop
{
    /// <summary>
    /// Carries the command events between the tools of the workspace explorer.
    /// </summary>
    public class CatEventManager
    {
        private static readonly object Padlock = new object();
        private static CatEventManager _instance;

        private CatEventManager()
        {
        }

        public static CatEventManager Instance()
        {
            lock (Padlock)
            {
                return _instance ?? (_instance = new CatEventManager());
            }
        }

        /// <summary>
        /// Raised for each command a tool asks the others to run.
        /// </summary>
        public event EventHandler<CatEventArgs> CmdRequested;

        /// <summary>
        /// Raised once a command has run.
        /// </summary>
        public event EventHandler<CatAfterEventArgs> CmdExecuted;

        /// <summary>
        /// Raised when a command starts.
        /// </summary>
        public event EventHandler<CatEventArgs> CmdExecuting;

        public void SendRequestEvent(CatEventArgs args)
        {
            var handler = CmdRequested;
            if (handler != null)
                handler(this, args);
        }

        public void SendAfterEvent(CatAfterEventArgs args)
        {
            var handler = CmdExecuted;
            if (handler != null)
                handler(this, args);
        }
    }
}
