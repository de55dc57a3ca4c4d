/*
 * Re-types a loaded WlmObject as a release, sharing its attribute table and child lists.
 */
namespace QuavaNex.VisualStudio.WLMModel
{
    public class WlmRelease : WlmObject
    {
        public const string Typename = "SOLVETORRel_Release";
        #region Constructors

        public WlmRelease(WlmObject obj) : base(obj)
        {
        }

        #endregion Constructors
    }
}
