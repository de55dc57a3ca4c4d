/*
 * Holds a raw pointer to a DLGDesignerEditor while implementing the editor and context-menu event
 * interfaces. Disposing only sets that pointer to null and does not free the editor.
 */
using System;
using System.Windows.Forms;
using com.quavanex.alsavel.codegen.Dialog.Interfaces;

using DialogDesignerEditor;

namespace LANVONIADialogEditor
{
    unsafe class DLGInternalListener : DLGIEditorEvents, DLGIContextMenuEvents, IDisposable
    {
        /// <summary>
        /// Unmanaged pointer supplied by the constructor; this class never releases it.
        /// </summary>
        DLGDesignerEditor* _editor;
        public DLGInternalListener(DLGDesignerEditor* editor)
        {
            _editor = editor;
        }

        private void ClearEditorObject()
        {
            _editor = null;
        }
        
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ClearEditorObject();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
