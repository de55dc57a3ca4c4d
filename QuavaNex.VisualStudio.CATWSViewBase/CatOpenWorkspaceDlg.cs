/*
 * Builds the open-workspace wizard, with one tab page per opener, and drives each opener through
 * it. Page indexes follow opener order, so the selected tab picks its opener. Finish validates
 * that opener, then runs its open with an empty name, and only a 0 result closes the wizard as OK.
 * Any other close cancels every opener.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace QuavaNex.VisualStudio.CATWSViewBase
{
    /// <summary>
    /// The open-workspace wizard: a page for each tool that opens workspaces. Finish opens the
    /// workspace chosen on the page shown, once the page is valid; closing it otherwise cancels.
    /// </summary>
    public class CatOpenWorkspaceDlg : Form
    {
        private readonly TabControl _pages = new TabControl { Dock = DockStyle.Fill };
        private readonly List<IOpenWorkspace> _openers;

        public CatOpenWorkspaceDlg(IEnumerable<IOpenWorkspace> openers)
        {
            Text = "Open workspace";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(480, 360);
            // The list keeps the openers' order, so tab index N belongs to _openers[N].
            _openers = openers.ToList();
            foreach (var opener in _openers)
            {
                opener.OnActivateOpenTabs("");
                var page = new TabPage(opener.GetOpenName());
                var content = opener.GetWizardOpenCont();
                // A null page still gets its tab, which keeps the tab and opener indexes aligned.
                if (content != null)
                {
                    content.Dock = DockStyle.Fill;
                    page.Controls.Add(content);
                }
                _pages.TabPages.Add(page);
            }
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var finish = new Button { Text = "Finish" };
            finish.Click += OnFinish;
            buttons.Controls.AddRange(new Control[] { cancel, finish });
            Controls.Add(_pages);
            Controls.Add(buttons);
            CancelButton = cancel;
        }

        private void OnFinish(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when there are no pages.
            if (_pages.SelectedIndex < 0)
                return;
            var opener = _openers[_pages.SelectedIndex];
            if (!opener.OpenValidation())
                return;
            var name = "";
            // A nonzero result leaves the wizard open, so the user can change the page.
            if (opener.OnFinishOpenTask(ref name) != 0)
                return;
            // Setting DialogResult on a modal form closes it.
            DialogResult = DialogResult.OK;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // The Cancel button, the window's close box and an exception all arrive here without
            // OK.
            if (DialogResult != DialogResult.OK)
                foreach (var opener in _openers)
                    opener.OnCancelOpenTask();
            base.OnFormClosed(e);
        }
    }
}
