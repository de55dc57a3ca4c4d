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
        CATCmdLogin,
        CATCmdLogoff,
        NEW_PRODUCT,
        OPEN_PROD,
        SYNC_FROM_DNAVIC,
        CATNEWWORKSPACE,
        CATOPENSOLUTION,
        CATADDSUBSOLUTION,
        CATCommandReOpen,
        cmdIRChangeStatus,
        CloseSolution,
    }
}
