using System.Linq;
using System.Windows.Forms;
using QuavaNex.VisualStudio.WLMModel;

namespace QuavaNex.VisualStudio.WLMView
{
    /// <summary>
    /// Debug window: the objects the object manager holds, with their type.
    /// </summary>
    public class CacheManager : Form
    {
        public CacheManager()
        {
            Text = "Cache";
            ClientSize = new System.Drawing.Size(500, 400);
            var list = new ListBox { Dock = DockStyle.Fill };
            list.Items.AddRange(WlmObjectManager.Instance.WlmObjectList.Select(obj => (object)(obj.Type + ": " + obj)).ToArray());
            Controls.Add(list);
        }
    }
}
