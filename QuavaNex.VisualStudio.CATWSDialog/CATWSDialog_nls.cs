namespace QuavaNex.VisualStudio.CATWSDialog
{
    /// <summary>
    /// Texts of the workspace dialogs.
    /// </summary>
    public static class CATWSDialog_nls
    {
        public static string SimulatePromotion { get { return "Simulate a promotion"; } }
    }
}
