/*
 * Runs a modal WinForms dialog that turns a downloaded conflict into a ConflictSolution. It needs
 * conflict.ConflictData already set, since it reads the mine and theirs files from disk at once
 * and shows them read-only side by side above the solution control. Cancel, Escape or closing the
 * window gives an unsolved result with no solution; OK fills only the field of the conflict's
 * kind, which ForgeService.SolveConflictAsync then sends to the server.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using QuavaNex.VisualStudio.Common.Application.Services;
using QuavaNex.VisualStudio.Wlm.Application.Services;
using QuavaNex.VisualStudio.Wlm.Business.Model.Conflict;

namespace QuavaNex.VisualStudio.Wlm.Package.Services.SolveConflict
{
    /// <summary>
    /// Shows the two sides of a conflict side by side in a dialog, with the solution to give (the
    /// control named "Solution"): the merged content, starting from the workspace's; the path to
    /// keep, starting from the workspace's; or whether to keep the file.
    /// </summary>
    public class SolveConflictService : ISolveConflictService
    {
        public SolveConflictService(IMessageService messageService)
        {
            // The message service is only checked for null and not kept; nothing below uses it.
            if (messageService == null) throw new ArgumentNullException("messageService");
        }

        public SolveConflictResult SolveConflict(WlmConflict conflict)
        {
            if (conflict == null) throw new ArgumentNullException("conflict");
            var data = conflict.ConflictData;
            var filePath = conflict.SoftwareObject.FilePath;
            using (var form = new Form { Text = "Solve the conflict on " + Path.GetFileName(filePath), ClientSize = new Size(640, 420), StartPosition = FormStartPosition.CenterParent })
            {
                // ReadAllText throws when a side's file is missing; panes at x 8 and 324, each 308
                // wide, leave 8 pixels at both edges and between them: 8 + 308 + 8 + 308 + 8 =
                // 640.
                var mine = Side(File.ReadAllText(data.MinePath), 8);
                var theirs = Side(File.ReadAllText(data.TheirsPath), 324);
                Control solution;
                if (conflict is WlmContentConflict)
                    solution = new TextBox { Multiline = true, ScrollBars = ScrollBars.Both, Text = mine.Text, Bounds = new Rectangle(8, 216, 624, 160) };
                else if (conflict is WlmMoveConflict)
                    solution = new TextBox { Text = filePath, Bounds = new Rectangle(8, 216, 624, 24) };
                else
                    solution = new CheckBox { Text = "Keep the file", Checked = true, Bounds = new Rectangle(8, 216, 624, 24) };
                solution.Name = "Solution";
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Bounds = new Rectangle(476, 388, 75, 24) };
                var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Bounds = new Rectangle(557, 388, 75, 24) };
                form.Controls.AddRange(new[]
                {
                    new Label { Text = "Workspace", Bounds = new Rectangle(8, 4, 300, 16) }, mine,
                    new Label { Text = "Parent workspace", Bounds = new Rectangle(324, 4, 300, 16) }, theirs, solution, ok, cancel
                });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                // Escape maps to the Cancel button and closing the window also returns Cancel, so
                // only OK goes on.
                if (form.ShowDialog() != DialogResult.OK)
                    return new SolveConflictResult(false, null);

                var conflictSolution = new ConflictSolution(conflict);
                if (conflict is WlmContentConflict)
                {
                    // The merged text goes beside the mine file, e.g. ".../mine/a.c" gives
                    // ".../mine/a.c.merged", replacing any earlier one; ResultPath points the
                    // server call at it.
                    conflictSolution.ResultPath = data.MinePath + ".merged";
                    File.WriteAllText(conflictSolution.ResultPath, solution.Text);
                }
                else if (conflict is WlmMoveConflict)
                    conflictSolution.PathToKeep = solution.Text;
                else
                    conflictSolution.KeepFile = ((CheckBox)solution).Checked;
                return new SolveConflictResult(true, conflictSolution);
            }
        }

        private static TextBox Side(string text, int left)
        {
            return new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Text = text, Bounds = new Rectangle(left, 24, 308, 184) };
        }
    }
}
