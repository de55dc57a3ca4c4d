using System.Xml.Serialization;

namespace QuavaNex.VisualStudio.Wlm.Infrastructure.Dto
{
    /// <summary>
    /// The changes of a check-in (done or pending), one entry an intent.
    /// </summary>
    public class WLMClientCheckins
    {
        [XmlElement] public WLMCheckinDescriptionType[] WLMClientCheckin { get; set; }
    }
}
