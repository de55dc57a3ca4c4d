/*
 * Modal text-or-binary choice for one file. The two radio buttons share the form as their group,
 * so checking one unchecks the other, and IsText reads the answer once the dialog closes.
 */
using System.Windows.Forms;

namespace QuavaNex.VisualStudio.CATWSDialog
{
    /// <summary>
    /// Asks whether a file of a type the source control does not know yet is text or binary,
    /// before it is declared.
    /// </summary>
    public class AdlMkElemDlg : Form
    {
        /// <summary>
        /// Text starts checked, so accepting at once answers text; only this button is kept, since
        /// Binary is its one alternative.
        /// </summary>
        private readonly RadioButton _text = new RadioButton { Text = "Text", Checked = true, Left = 12, Top = 36, AutoSize = true };

        public AdlMkElemDlg(string fileName)
        {
            Text = "Declare " + fileName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(300, 110);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 130, Top = 78 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 212, Top = 78 };
            Controls.AddRange(new Control[]
            {
                new Label { Text = "The type of " + fileName + " is:", Left = 12, Top = 12, AutoSize = true },
                _text, new RadioButton { Text = "Binary", Left = 100, Top = 36, AutoSize = true }, ok, cancel
            });
            // Enter closes with OK and Esc with Cancel, each setting the dialog result of its
            // button.
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public bool IsText()
        {
            return _text.Checked;
        }
    }
}
