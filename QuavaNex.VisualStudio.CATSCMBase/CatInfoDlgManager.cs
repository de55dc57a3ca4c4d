using Microsoft.VisualStudio.Shell.Interop;

namespace QuavaNex.VisualStudio.CATSCMBase
{
    /// <summary>
    /// The status bar of the host, where the tools tell what they are doing.
    /// </summary>
    public static class CatInfoDlgManager
    {
        /// <summary>
        /// The host's status bar; null without a host.
        /// </summary>
        public static CatStatusBar StatusBar
        {
            get
            {
                var statusbar = CatToolServices.Instance.GetService<IVsStatusbar>(typeof(SVsStatusbar));
                return statusbar == null ? null : new CatStatusBar(statusbar);
            }
        }

        /// <summary>
        /// Shows the text in the host's status bar, if there is a host.
        /// </summary>
        public static void UpdateStatusBar(string text)
        {
            var statusBar = StatusBar;
            if (statusBar != null)
                statusBar.SetText(text);
        }

        public static void ClearStatusBar()
        {
            var statusBar = StatusBar;
            if (statusBar != null)
                statusBar.Clear();
        }
    }
}
