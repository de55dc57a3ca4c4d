using QuavaNex.VisualStudio.Wlm.Business.Model.Conflict;

namespace QuavaNex.VisualStudio.Wlm.Application.Services
{
    /// <summary>
    /// The user's answer to a conflict: not valid when the user gave it up.
    /// </summary>
    public class SolveConflictResult
    {
        public SolveConflictResult(bool isValid, ConflictSolution conflictSolution)
        {
            IsValid = isValid;
            ConflictSolution = conflictSolution;
        }

        public bool IsValid { get; private set; }

        public ConflictSolution ConflictSolution { get; private set; }
    }
}
