using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace QuavaNex.VisualStudio.CATWSDialog
{
    /// <summary>
    /// Lets the user pick one of the files listed (by their names); the first is picked at first.
    /// </summary>
    public class SelectionDlg : Form
    {
        private readonly ListBox _list = new ListBox { Left = 12, Top = 12, Width = 376, Height = 150 };
        private List<string> _files = new List<string>();

        public SelectionDlg()
        {
            Text = "Select a file";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(400, 206);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 230, Top = 174 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 312, Top = 174 };
            Controls.AddRange(new Control[] { _list, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public void FillList(IEnumerable<string> files)
        {
            _files = files.ToList();
            _list.Items.Clear();
            _list.Items.AddRange(_files.Select(Path.GetFileName).Cast<object>().ToArray());
            if (_files.Count > 0)
                _list.SelectedIndex = 0;
        }

        /// <summary>
        /// The full name of the file picked; null when none is.
        /// </summary>
        public string GetSelection()
        {
            return _list.SelectedIndex < 0 ? null : _files[_list.SelectedIndex];
        }
    }
}
