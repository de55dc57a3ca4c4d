using System;
using System.Windows.Forms;
using com.quavanex.alsavel.codegen.Dialog.Interfaces;
using System.Runtime.InteropServices;

using DialogDesignerEditor;

namespace LANVONIADialogEditor
{
    /// <summary>
    /// Holds a raw pointer to a native editor it does not own; disposing only drops the reference.
    /// </summary>
    unsafe class DLGInternalListener : DLGIEditorEvents, DLGIContextMenuEvents, IDisposable
    {
        unsafe DLGDesignerEditor* _editor;
        public unsafe DLGInternalListener(DLGDesignerEditor* iEditor)
        {
            _editor = iEditor;
        }

        unsafe private void clearEditorObject()
        {
            _editor = null;
        }
        
        /// <summary>
        /// Clears the pointer only on explicit disposal; a finalizer call with false leaves it
        /// untouched.
        /// </summary>
        protected virtual void Dispose([MarshalAsAttribute(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                clearEditorObject();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
