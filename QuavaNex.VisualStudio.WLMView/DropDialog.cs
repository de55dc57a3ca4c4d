/*
 * A fixed-size dialog that shows the given file paths in a list box and offers a choice among
 * three DocumentType values plus a free-text description. SelectedType and Description give that
 * choice to the caller once the dialog closes.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace QuavaNex.VisualStudio.WLMView
{
    /// <summary>
    /// Asks, for files dropped on a function, which kind of document to create and with which
    /// description.
    /// </summary>
    public class DropDialog : Form
    {
        private readonly ComboBox _typeBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(110, 120), Width = 260 };
        private readonly TextBox _descriptionBox = new TextBox { Location = new Point(110, 150), Width = 260 };

        public DropDialog(List<string> files)
        {
            Text = "New document";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new Size(390, 220);

            var fileList = new ListBox { Location = new Point(10, 10), Size = new Size(360, 100) };
            fileList.Items.AddRange(files.ToArray());
            _typeBox.Items.AddRange(new object[] { DocumentType.PES, DocumentType.DES, DocumentType.Document });
            // Starting on the first type, PES, gives SelectedItem a value before the user touches
            // the box. The DropDownList style rules out free text, so the box holds one of the
            // three types.
            _typeBox.SelectedIndex = 0;
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(214, 185) };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(295, 185) };
            // Enter and Escape press these buttons. Their DialogResult values close the dialog
            // when it is shown with ShowDialog.
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.AddRange(new Control[]
            {
                fileList, new Label { Text = "Type", Location = new Point(10, 123) }, _typeBox,
                new Label { Text = "Description", Location = new Point(10, 153) }, _descriptionBox, ok, cancel
            });
        }

        public DocumentType SelectedType
        {
            get { return (DocumentType)_typeBox.SelectedItem; }
        }

        public string Description
        {
            get { return _descriptionBox.Text; }
        }
    }
}
