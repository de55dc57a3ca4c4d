using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using QuavaNex.VisualStudio.Wlm.Infrastructure.Dto;
using QuavaNex.VisualStudio.WLMModel;

namespace QuavaNex.VisualStudio.CATWSDialog
{
    /// <summary>
    /// Shows what the promotion of the current workspace would deliver to its parent, for the user
    /// to confirm, and tells when the promotion failed.
    /// </summary>
    public class AlmPromoteDlg : Form
    {
        private readonly ListBox _list = new ListBox { Left = 12, Top = 12, Width = 476, Height = 200 };

        public AlmPromoteDlg()
        {
            Text = "Promote to the parent workspace";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(500, 256);
            var ok = new Button { Text = "Promote", DialogResult = DialogResult.OK, Left = 330, Top = 224 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 412, Top = 224 };
            Controls.AddRange(new Control[] { _list, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// Lists the changes the promotion would deliver, each with its intent and task ("comment
        /// [task]: file (change)"); false when there is none or the list cannot be computed.
        /// </summary>
        public bool Fill()
        {
            _list.Items.Clear();
            var workspace = WsManager.Instance.CurrentWorkspace;
            string result;
            if (workspace == null || WlmCommands.wlm_promote(workspace, "-simul", null, out result) != 0)
                return false;
            var response = (WLMResponse)new XmlSerializer(typeof(WLMResponse)).Deserialize(new StringReader(result));
            var details = response.ResponseDetails as WLMDisplayIntentsResponseDetails;
            if (details == null || details.IntentSOSOChgs == null)
                return false;
            foreach (var intentChanges in details.IntentSOSOChgs)
                foreach (var change in intentChanges.SOSOChgs ?? new SOSOChgsType[0])
                {
                    var intent = intentChanges.WLMIntent;
                    var softwareObject = WlmObjectManager.Instance.GetObject(change.SoftObj.soId);
                    _list.Items.Add(string.Format("{0} [{1}]: {2} ({3})", intent.comment, intent.task == null ? "" : intent.task.id,
                        softwareObject == null ? change.SoftObj.soId : softwareObject.Name,
                        string.Join(", ", change.SoftObjChange.Select(c => c.changeType))));
                }
            return _list.Items.Count > 0;
        }

        /// <summary>
        /// Called with the promotion's return code once it has run.
        /// </summary>
        public void OnAfterOk(int returnCode)
        {
            if (returnCode != 0)
                MessageBox.Show("The promotion failed; see the ALM output.", Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
