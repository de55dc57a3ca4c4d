using System.Collections.Generic;

namespace QuavaNex.VisualStudio.Wlm.Application.ViewModels.SourceCodeManagement.Validation
{
    /// <summary>
    /// The validations of the workspace started or read in the pane.
    /// </summary>
    public class ValidationListViewModel
    {
        public ValidationListViewModel()
        {
            Validations = new List<ValidationViewModel>();
        }

        public List<ValidationViewModel> Validations { get; private set; }
    }
}
