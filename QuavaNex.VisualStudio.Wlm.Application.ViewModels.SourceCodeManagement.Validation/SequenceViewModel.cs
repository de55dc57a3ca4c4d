/*
 * A validation item view model that adds nothing to ValidationItemViewModelBase.
 */
namespace QuavaNex.VisualStudio.Wlm.Application.ViewModels.SourceCodeManagement.Validation
{
    public class SequenceViewModel : ValidationItemViewModelBase
    {
    }
}
