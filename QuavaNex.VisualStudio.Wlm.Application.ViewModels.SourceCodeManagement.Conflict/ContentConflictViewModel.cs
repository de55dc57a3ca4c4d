/*
 * Shows a content conflict in the pane; the base keeps it and lists its software object as the
 * child.
 */
using QuavaNex.VisualStudio.Wlm.Business.Model.Conflict;

namespace QuavaNex.VisualStudio.Wlm.Application.ViewModels.SourceCodeManagement.Conflict
{
    public class ContentConflictViewModel : ConflictViewModel
    {
        public ContentConflictViewModel(WlmContentConflict value) : base(value)
        {
        }
    }
}
