/*
 * Lifecycle of a validation item; ValidateAsync stops polling once the parsed state is Ended.
 */
namespace QuavaNex.VisualStudio.Wlm.Business.Model.Validation
{
    public enum ValidationItemState
    {
        None,
        NotStarted,
        Running,
        Ended
    }
}
