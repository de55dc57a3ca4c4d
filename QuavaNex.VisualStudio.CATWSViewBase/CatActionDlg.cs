using System.Drawing;
using System.Windows.Forms;

namespace QuavaNex.VisualStudio.CATWSViewBase
{
    /// <summary>
    /// A small window, not modal, that shows the action running while the user waits.
    /// </summary>
    public class CatActionDlg : Form
    {
        private readonly Label _label = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };

        public CatActionDlg()
        {
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            TopMost = true;
            ClientSize = new Size(320, 60);
            Controls.Add(_label);
        }

        public string MacroAction
        {
            set { _label.Text = value; }
        }

        /// <summary>
        /// Tells the action and the step of it running now.
        /// </summary>
        public void FillTexts(string action, string step)
        {
            _label.Text = action + ": " + step;
        }

        public void NoShow()
        {
            Hide();
        }
    }
}
