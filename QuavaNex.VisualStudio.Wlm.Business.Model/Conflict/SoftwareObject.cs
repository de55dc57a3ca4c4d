namespace QuavaNex.VisualStudio.Wlm.Business.Model.Conflict
{
    /// <summary>
    /// A software object of a workspace, by its id and the full path of its file.
    /// </summary>
    public class SoftwareObject
    {
        public string Id { get; set; }

        public string FilePath { get; set; }
    }
}
