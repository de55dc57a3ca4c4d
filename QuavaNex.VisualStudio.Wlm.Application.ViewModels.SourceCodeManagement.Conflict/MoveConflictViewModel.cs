/*
 * Shows a move conflict in the pane; the constructor takes only a WlmMoveConflict, and the base
 * does the rest.
 */
using QuavaNex.VisualStudio.Wlm.Business.Model.Conflict;

namespace QuavaNex.VisualStudio.Wlm.Application.ViewModels.SourceCodeManagement.Conflict
{
    public class MoveConflictViewModel : ConflictViewModel
    {
        public MoveConflictViewModel(WlmMoveConflict value) : base(value)
        {
        }
    }
}
