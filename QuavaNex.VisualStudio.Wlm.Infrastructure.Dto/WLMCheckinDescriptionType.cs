using System.Xml.Serialization;

namespace QuavaNex.VisualStudio.Wlm.Infrastructure.Dto
{
    /// <summary>
    /// The software-object changes of one intent (wlmDeliveryId) in a check-in.
    /// </summary>
    public class WLMCheckinDescriptionType
    {
        [XmlAttribute] public string wlmDeliveryId { get; set; }
        [XmlElement] public SoftwareObjectChangeType[] SoftwareObjectChange { get; set; }
    }
}
