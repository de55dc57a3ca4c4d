using System.Xml.Serialization;

namespace QuavaNex.VisualStudio.Wlm.Infrastructure.Dto
{
    /// <summary>
    /// A transaction the server recorded for a workspace (a check-in, a promotion, a
    /// synchronization).
    /// </summary>
    public class WLMClientTransaction
    {
        [XmlAttribute] public string id { get; set; }
        [XmlAttribute] public string type { get; set; }
        [XmlAttribute] public string workspace { get; set; }
        [XmlAttribute] public string date { get; set; }
    }
}
