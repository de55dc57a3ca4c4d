namespace QuavaNex.VisualStudio.Wlm.Business.Model.Conflict
{
    /// <summary>
    /// A conflict where the content was changed in the workspace and in its parent.
    /// </summary>
    public class WlmContentConflict : WlmConflict
    {
    }
}
