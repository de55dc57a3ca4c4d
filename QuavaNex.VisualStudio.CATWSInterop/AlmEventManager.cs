using System;

namespace QuavaNex.VisualStudio.CATWSInterop
{
    /// <summary>
    /// Carries the events of the ALM commands between the tools: requests, the start of a command
    /// and its end.
    /// </summary>
    public class AlmEventManager
    {
        private static readonly object Padlock = new object();
        private static AlmEventManager _instance;

        private AlmEventManager()
        {
        }

        public static AlmEventManager Instance()
        {
            lock (Padlock)
            {
                return _instance ?? (_instance = new AlmEventManager());
            }
        }

        /// <summary>
        /// Raised for each ALM command a tool asks the others to run.
        /// </summary>
        public event EventHandler<AlmEventArgs> RequestAlmCommand;

        /// <summary>
        /// Raised when an ALM command starts.
        /// </summary>
        public event EventHandler<AlmEventArgs> BeforeAlmCommand;

        /// <summary>
        /// Raised once an ALM command has run.
        /// </summary>
        public event EventHandler<AlmAfterEventArgs> AfterAlmCommand;

        public void SendRequestEvent(AlmEventArgs args)
        {
            var handler = RequestAlmCommand;
            if (handler != null)
                handler(this, args);
        }

        public void SendBeforeEvent(AlmEventArgs args)
        {
            var handler = BeforeAlmCommand;
            if (handler != null)
                handler(this, args);
        }

        public void SendAfterEvent(AlmAfterEventArgs args)
        {
            var handler = AfterAlmCommand;
            if (handler != null)
                handler(this, args);
        }
    }
}
