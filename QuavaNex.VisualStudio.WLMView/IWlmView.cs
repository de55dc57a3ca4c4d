/*
 * Declares four document types and a view contract holding a settable selected WlmObject.
 */
using QuavaNex.VisualStudio.WLMModel;

namespace QuavaNex.VisualStudio.WLMView
{
    public enum DocumentType { PES, DES, Document, PER }
    public interface IWlmView
    {
        WlmObject SelectedObject { get; set; }
    }

}
