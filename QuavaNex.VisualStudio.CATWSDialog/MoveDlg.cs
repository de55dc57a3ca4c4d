/*
 * Modal prompt for a file's new place, typed as a path relative to the workspace named in the
 * label and read through ShortTargetPath after the dialog closes.
 */
using System.Windows.Forms;

namespace QuavaNex.VisualStudio.CATWSDialog
{
    /// <summary>
    /// Asks where to move a file of the workspace: the target is a path relative to the workspace.
    /// </summary>
    public class MoveDlg : Form
    {
        private readonly TextBox _target = new TextBox { Left = 12, Top = 36, Width = 376 };

        public MoveDlg(string fileName, string workspacePath)
        {
            Text = "Move " + fileName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(400, 110);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 230, Top = 78 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 312, Top = 78 };
            Controls.AddRange(new Control[]
            {
                new Label { Text = "New path in " + workspacePath + ":", Left = 12, Top = 12, AutoSize = true }, _target, ok, cancel
            });
            // Enter accepts and Esc cancels, each closing with its button's dialog result.
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public string ShortTargetPath
        {
            // The text exactly as typed: not trimmed, checked or resolved, and "" when left blank.
            get { return _target.Text; }
        }
    }
}
