namespace QuavaNex.VisualStudio.Wlm.Business.Model.Conflict
{
    /// <summary>
    /// A conflict where the file was moved in the parent and changed in the workspace.
    /// </summary>
    public class WlmMoveConflict : WlmConflict
    {
    }
}
