using System;

namespace QuavaNex.VisualStudio.CATWSInterop
{
    /// <summary>
    /// Carries the command events of the source-code-management tools.
    /// </summary>
    public class ScmEventManager
    {
        private static readonly object Padlock = new object();
        private static ScmEventManager _instance;

        private ScmEventManager()
        {
        }

        public static ScmEventManager Instance()
        {
            lock (Padlock)
            {
                return _instance ?? (_instance = new ScmEventManager());
            }
        }

        /// <summary>
        /// Raised for each command asked of the tools.
        /// </summary>
        public event EventHandler<ScmEventArgs> ScmCommandExecute;

        /// <summary>
        /// Raised once a command has run.
        /// </summary>
        public event EventHandler<ScmAfterEventArgs> ScmCommandExecuted;

        public void SendRequestEvent(ScmEventArgs args)
        {
            var handler = ScmCommandExecute;
            if (handler != null)
                handler(this, args);
        }

        /// <summary>
        /// Passes a promote request on to the tools, through the same event as the requests.
        /// </summary>
        public void SendOnEvent(ScmPromoteTEventArgs args)
        {
            SendRequestEvent(args);
        }
    }
}
