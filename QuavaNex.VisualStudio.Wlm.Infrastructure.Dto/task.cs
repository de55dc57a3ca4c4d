using System.Xml.Serialization;

namespace QuavaNex.VisualStudio.Wlm.Infrastructure.Dto
{
    /// <summary>
    /// A task of the server as the WLM client gives it; type is the server's type name.
    /// </summary>
    public class task
    {
        [XmlAttribute] public string id { get; set; }
        [XmlAttribute] public string title { get; set; }
        [XmlAttribute] public string owner { get; set; }
        [XmlAttribute] public string state { get; set; }
        [XmlAttribute] public string type { get; set; }
    }
}
