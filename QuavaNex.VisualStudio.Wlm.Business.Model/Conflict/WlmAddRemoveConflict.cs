namespace QuavaNex.VisualStudio.Wlm.Business.Model.Conflict
{
    /// <summary>
    /// A conflict where the file was removed on one side and changed on the other.
    /// </summary>
    public class WlmAddRemoveConflict : WlmConflict
    {
    }
}
