/*
 * Locally built named object of type "SofwareObject", shown with the "file" icon instead of
 * "WLMObject".
 */
using QuavaNex.VisualStudio.Common.Foundation;

namespace QuavaNex.VisualStudio.WLMModel
{
    public class WlmSoftwareObject: WlmObject
    {
        public WlmSoftwareObject(string name):base(name, "SofwareObject")
        {
        }
        public override string IconName
        {
            get
            {
                return "file";
            }
        }
    }
}
