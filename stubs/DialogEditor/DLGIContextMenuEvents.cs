// Stand-in: declaration of the dialog-editor library's context-menu-events interface, as LANVONIADialogEditor
// uses it (DLGInternalListener implements it and calls no member of it), nothing more.
namespace com.quavanex.alsavel.codegen.Dialog.Interfaces
{
    public interface DLGIContextMenuEvents
    {
    }
}
