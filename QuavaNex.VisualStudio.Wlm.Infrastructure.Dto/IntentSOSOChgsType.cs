using System.Xml.Serialization;

namespace QuavaNex.VisualStudio.Wlm.Infrastructure.Dto
{
    /// <summary>
    /// An intent of a promotion and the changes of its software objects.
    /// </summary>
    public class IntentSOSOChgsType
    {
        public WLMIntentType WLMIntent { get; set; }
        [XmlElement] public SOSOChgsType[] SOSOChgs { get; set; }
    }
}
