namespace QuavaNex.VisualStudio.CATWSInterop
{
    /// <summary>
    /// Commands exchanged between the tools of the workspace explorer.
    /// </summary>
    public enum CATCommands
    {
        CATExit,
        CATMsgInteractiveCADStart,
        CATMsgWorkspaceChanged,
        DoRefreshView,
    }
}
