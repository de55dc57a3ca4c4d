using Microsoft.VisualStudio.Shell.Interop;

namespace QuavaNex.VisualStudio.CATSCMBase
{
    /// <summary>
    /// The host's status bar: its text and its progress bar.
    /// </summary>
    public class CatStatusBar
    {
        private static uint _progressCookie;
        private readonly IVsStatusbar _statusbar;

        public CatStatusBar(IVsStatusbar statusbar)
        {
            _statusbar = statusbar;
        }

        /// <summary>
        /// Shows the progress (complete of total) with the label; inProgress false ends it.
        /// </summary>
        public void Progress(bool inProgress, string label, int complete, int total)
        {
            _statusbar.Progress(ref _progressCookie, inProgress ? 1 : 0, label, (uint)complete, (uint)total);
        }

        public void SetText(string text)
        {
            _statusbar.SetText(text);
        }

        public void Clear()
        {
            _statusbar.Clear();
        }
    }
}
