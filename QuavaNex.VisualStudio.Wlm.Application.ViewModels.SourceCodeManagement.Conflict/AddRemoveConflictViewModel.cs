/*
 * View model for a WlmAddRemoveConflict, which it only passes to the ConflictViewModel base
 * constructor.
 */
using QuavaNex.VisualStudio.Wlm.Business.Model.Conflict;

namespace QuavaNex.VisualStudio.Wlm.Application.ViewModels.SourceCodeManagement.Conflict
{
    public class AddRemoveConflictViewModel : ConflictViewModel
    {
        public AddRemoveConflictViewModel(WlmAddRemoveConflict value) : base(value)
        {
        }
    }
}
