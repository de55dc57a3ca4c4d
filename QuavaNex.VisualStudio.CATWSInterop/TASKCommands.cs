namespace QuavaNex.VisualStudio.CATWSInterop
{
    /// <summary>
    /// Commands of the task explorer; each one travels as the command of the same meaning.
    /// </summary>
    public enum TASKCommands
    {
        TASKCmdRefreshView = CATCommands.DoRefreshView,
    }
}
