using System.Collections.Generic;

namespace QuavaNex.VisualStudio.Wlm.Application.ViewModels.SourceCodeManagement.Conflict
{
    /// <summary>
    /// The conflicts of the workspace that wait to be solved.
    /// </summary>
    public class ConflictListViewModel
    {
        public ConflictListViewModel()
        {
            Conflicts = new List<ConflictViewModel>();
        }

        public List<ConflictViewModel> Conflicts { get; private set; }
    }
}
