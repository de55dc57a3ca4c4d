namespace QuavaNex.VisualStudio.Wlm.Business.Model.Conflict
{
    /// <summary>
    /// The user's solution of a conflict: the file of the merged content (content conflict), the
    /// path to keep (move conflict), or whether the file is kept (add/remove conflict).
    /// </summary>
    public class ConflictSolution
    {
        public ConflictSolution(WlmConflict conflict)
        {
            Conflict = conflict;
        }

        public WlmConflict Conflict { get; private set; }

        public string ResultPath { get; set; }

        public string PathToKeep { get; set; }

        public bool KeepFile { get; set; }
    }
}
