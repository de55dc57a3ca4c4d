namespace QuavaNex.VisualStudio.CATWSViewBase
{
    /// <summary>
    /// Tools of the workspace view.
    /// </summary>
    public static class CatwsViewTools
    {
        private static CatActionDlg _curActionDlg;

        /// <summary>
        /// The window that tells which action is running.
        /// </summary>
        public static CatActionDlg CurActionDlg
        {
            get { return _curActionDlg ?? (_curActionDlg = new CatActionDlg()); }
        }
    }
}
