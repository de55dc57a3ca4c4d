using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using QuavaNex.VisualStudio.Common.Application.Services;
using QuavaNex.VisualStudio.Wlm.Business.Model;
using QuavaNex.VisualStudio.Wlm.Business.Services;

namespace QuavaNex.VisualStudio.WLMProvider.Views
{
    /// <summary>
    /// The page of the open-workspace wizard: the user picks one of the workspaces listed.
    /// </summary>
    public class ALMOpenFrame : UserControl
    {
        private readonly ListBox _list = new ListBox { Dock = DockStyle.Fill, DisplayMember = "Name" };

        /// <summary>
        /// Lists the workspaces of the user that the credential names.
        /// </summary>
        public ALMOpenFrame(ICredentialService credentialService, IForgeService forgeService)
        {
            Controls.Add(_list);
            var credential = credentialService.GetCredential();
            if (credential != null)
                Workspaces = forgeService.ListWorkspacesAsync(credential.UserName).Result;
        }

        /// <summary>
        /// The workspaces offered.
        /// </summary>
        public IEnumerable<Workspace> Workspaces
        {
            get { return _list.Items.Cast<Workspace>().ToList(); }
            protected set
            {
                _list.Items.Clear();
                _list.Items.AddRange(value.Cast<object>().ToArray());
            }
        }

        /// <summary>
        /// The workspace picked; null when none is.
        /// </summary>
        public Workspace CurrentWorkspace
        {
            get { return _list.SelectedItem as Workspace; }
        }

        public bool IsValid()
        {
            return CurrentWorkspace != null;
        }
    }
}
