using System.Collections.Generic;
using System.Linq;
using QuavaNex.VisualStudio.WLMModel;

namespace QuavaNex.VisualStudio.WLMView
{
    /// <summary>
    /// The work items of the current workspace, handed with a promote request to the tools that
    /// promote it.
    /// </summary>
    public class AdlPromoteWiArrayEditor
    {
        public AdlPromoteWiArrayEditor()
        {
            WorkItems = WsManager.Instance.TaskList.Select(id => WlmObjectManager.Instance.GetObject(id)).Where(obj => obj != null).ToList();
        }

        public List<WlmObject> WorkItems { get; private set; }
    }
}
