/*
 * Wraps a WlmObject of type community, adding only that type name.
 */
namespace QuavaNex.VisualStudio.WLMModel
{
    public class WlmCommunity : WlmObject
    {

        public const string Typename = "community";

        public WlmCommunity(WlmObject obj) : base(obj)
        {
        }
        
    }
}
