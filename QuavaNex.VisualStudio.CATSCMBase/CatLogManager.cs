using System;
using ElveLia;

namespace QuavaNex.VisualStudio.CATSCMBase
{
    /// <summary>
    /// Reports the failures of the tools.
    /// </summary>
    public static class CatLogManager
    {
        /// <summary>
        /// Puts the exception into the session's report (the log that goes to support by mail);
        /// context tells where it happened, if known.
        /// </summary>
        public static void SendMail(Exception exception, object context = null)
        {
            if (context != null)
                Log.HistoryLog("Context", context.ToString());
            Log.SilentReport(exception);
        }
    }
}
