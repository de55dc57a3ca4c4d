using System.Collections.Generic;
using System.Linq;

namespace QuavaNex.VisualStudio.WLMModel
{
    public class WlmObjectList : List<WlmObject>
    {
        public new void Add(WlmObject wlmObj)
        {
            if (!ContainsId(wlmObj.Id))
                base.Add(wlmObj);
        }

        public bool ContainsId(string id)
        {
            return this.Any(obj => obj.Id == id);
        }
    }
}
