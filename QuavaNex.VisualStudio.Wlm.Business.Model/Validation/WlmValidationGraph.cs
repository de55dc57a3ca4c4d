namespace QuavaNex.VisualStudio.Wlm.Business.Model.Validation
{
    /// <summary>
    /// The state of a validation run as the server tells it; Id is the time it started
    /// ("yyyy-MM-dd_HH-mm-ss-fff").
    /// </summary>
    public class WlmValidationGraph
    {
        public string Id { get; set; }

        public ValidationItemState State { get; set; }

        public ValidationItemStatus Status { get; set; }
    }
}
