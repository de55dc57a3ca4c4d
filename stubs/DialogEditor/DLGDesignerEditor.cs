// Stand-in: declaration of the dialog-editor library's native editor class, as LANVONIADialogEditor uses it
// (only as a DLGDesignerEditor* pointer), nothing more: an opaque unmanaged value type, the form a
// native C++ class takes in managed code.
namespace DialogDesignerEditor
{
    public struct DLGDesignerEditor
    {
    }
}
