using System.Collections.Generic;
using QuavaNex.VisualStudio.Wlm.Business.Model.Validation;

namespace QuavaNex.VisualStudio.Wlm.Application.ViewModels.SourceCodeManagement.Validation
{
    /// <summary>
    /// An item of a validation (the validation, its sequences, sub-sequences and commands), with
    /// its state, its status and its own items.
    /// </summary>
    public abstract class ValidationItemViewModelBase
    {
        protected ValidationItemViewModelBase()
        {
            Children = new List<ValidationItemViewModelBase>();
        }

        public string Name { get; set; }

        public ValidationItemState State { get; set; }

        public ValidationItemStatus Status { get; set; }

        public List<ValidationItemViewModelBase> Children { get; private set; }
    }
}
