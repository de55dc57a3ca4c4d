using QuavaNex.VisualStudio.Wlm.Business.Model.Conflict;

namespace QuavaNex.VisualStudio.Wlm.Application.Services
{
    /// <summary>
    /// Shows both sides of a conflict whose data is downloaded and returns the user's solution.
    /// </summary>
    public interface ISolveConflictService
    {
        SolveConflictResult SolveConflict(WlmConflict conflict);
    }
}
