using System;
using QuavaNex.VisualStudio.Wlm.Business.Model.Validation;

namespace QuavaNex.VisualStudio.Wlm.Application.ViewModels.SourceCodeManagement.Validation
{
    /// <summary>
    /// A validation of the workspace: its state and status follow its run as the server tells it;
    /// once it has an end time it has ended, with an unknown status if the server told none.
    /// </summary>
    public class ValidationViewModel : ValidationItemViewModelBase
    {
        private WlmValidation _value;
        private DateTime? _endTime;

        public DateTime? StartTime { get; set; }

        public DateTime? EndTime
        {
            get { return _endTime; }
            set
            {
                _endTime = value;
                State = ValidationItemState.Ended;
                if (Status == ValidationItemStatus.None)
                    Status = ValidationItemStatus.Unknown;
            }
        }

        /// <summary>
        /// Place among the validations, if any; ranked validations are shown first.
        /// </summary>
        public int? Rank { get; set; }

        public WlmValidation Value
        {
            get { return _value; }
            set
            {
                _value = value;
                if (Name == null)
                    Name = value.Id;
                if (value.StartTime != default(DateTime))
                    StartTime = value.StartTime;
                if (value.Graph == null)
                    return;
                State = value.Graph.State;
                Status = value.Graph.Status;
            }
        }
    }
}
