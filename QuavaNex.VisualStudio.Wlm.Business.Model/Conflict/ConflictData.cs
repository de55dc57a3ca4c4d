namespace QuavaNex.VisualStudio.Wlm.Business.Model.Conflict
{
    /// <summary>
    /// The two sides of a conflict as downloaded: the workspace's file and the parent's.
    /// </summary>
    public class ConflictData
    {
        public string MinePath { get; set; }

        public string TheirsPath { get; set; }
    }
}
