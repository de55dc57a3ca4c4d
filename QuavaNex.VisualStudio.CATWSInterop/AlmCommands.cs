namespace QuavaNex.VisualStudio.CATWSInterop
{
    /// <summary>
    /// Commands of the ALM (WLM) tools, told to the others through the AlmEventManager.
    /// </summary>
    public enum AlmCommands
    {
        ALMMKELEM,
        ALMMV,
        ALMUNDOCHKOUT,
        ALMMKPRIV,
        ALMRM,
        ALMRMPRIV,
        ALMOPENWS,
        ALMSOURCEMOVE,
        AlmAfterModified,
        CheckIn,
        Promotion,
        Edit,
        NewWorkspace,
        OpenWorkspace,
        Deliver,
        Promote,
    }
}
