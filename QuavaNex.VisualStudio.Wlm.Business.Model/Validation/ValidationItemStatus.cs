/*
 * Outcome of a validation item; None is also what an unparsable server status becomes.
 */
namespace QuavaNex.VisualStudio.Wlm.Business.Model.Validation
{
    public enum ValidationItemStatus
    {
        None,
        Unknown,
        Success,
        Error
    }
}
