namespace QuavaNex.VisualStudio.Wlm.Business.Model.Conflict
{
    /// <summary>
    /// A merge waiting in a workspace on a software object; its data is there once downloaded.
    /// </summary>
    public abstract class WlmConflict
    {
        public SoftwareObject SoftwareObject { get; set; }

        public ConflictData ConflictData { get; set; }
    }
}
