/*
 * Debug form listing the ids in WsManager's task list. Delete asks for confirmation, removes the
 * selected task from WsManager, then removes its id from the list box.
 */
using System.Windows.Forms;
using QuavaNex.VisualStudio.WLMModel;
using QuavaNex.VisualStudio.WLMView.Properties;

namespace QuavaNex.VisualStudio.WLMView
{
    /// <summary>
    /// Debug window of the workspaces: the tasks associated with the current workspace; a task can
    /// be taken away from it.
    /// </summary>
    public class WfManager : Form
    {
        private readonly ListBox _tasks = new ListBox { Dock = DockStyle.Fill };

        public WfManager()
        {
            Text = "Workspaces";
            ClientSize = new System.Drawing.Size(400, 300);
            var button6 = new Button { Text = "Delete", Dock = DockStyle.Bottom };
            button6.Click += button6_Click;
            Controls.Add(_tasks);
            Controls.Add(button6);
            // The list is filled once here, so tasks added to WsManager later show only in a newly
            // opened window.
            _tasks.Items.AddRange(WsManager.Instance.TaskList.ToArray());
        }

        private void button6_Click(object sender, System.EventArgs e)
        {
            // With nothing selected this gives null and the click does nothing; a No answer
            // likewise leaves the task in place.
            var taskId = _tasks.SelectedItem as string;
            if (taskId == null || MessageBox.Show(Resources.WfManager_button6_Click_Confirmer_la_suppression__,
                    Resources.WfManager_button6_Click_espace_de_travail, MessageBoxButtons.YesNo) != DialogResult.Yes)
                return;
            WsManager.Instance.RemoveTask(WlmObjectManager.Instance.GetObject(taskId) as WlmGenericTask);
            _tasks.Items.Remove(taskId);
        }
    }
}
