using System.Collections.Generic;
using QuavaNex.VisualStudio.Wlm.Business.Model.Conflict;

namespace QuavaNex.VisualStudio.Wlm.Application.ViewModels.SourceCodeManagement.Conflict
{
    /// <summary>
    /// A conflict as the pane shows it: its caption, and its software object as its child.
    /// </summary>
    public abstract class ConflictViewModel
    {
        protected ConflictViewModel(WlmConflict value)
        {
            Value = value;
            Children = new List<object> { new SoftwareObjectViewModel(value.SoftwareObject) };
        }

        public WlmConflict Value { get; private set; }

        public string Text { get; set; }

        public IEnumerable<object> Children { get; private set; }
    }
}
