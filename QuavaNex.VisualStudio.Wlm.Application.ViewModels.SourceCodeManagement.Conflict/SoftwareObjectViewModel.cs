/*
 * The child node under a conflict in the pane, holding its software object, which only the
 * constructor sets.
 */
using QuavaNex.VisualStudio.Wlm.Business.Model.Conflict;

namespace QuavaNex.VisualStudio.Wlm.Application.ViewModels.SourceCodeManagement.Conflict
{
    public class SoftwareObjectViewModel
    {
        public SoftwareObjectViewModel(SoftwareObject value)
        {
            Value = value;
        }

        public SoftwareObject Value { get; private set; }
    }
}
