using System.Xml.Serialization;

namespace QuavaNex.VisualStudio.Wlm.Infrastructure.Dto
{
    /// <summary>
    /// A workspace as the WLM client lists it: its projection directory is its path.
    /// </summary>
    public class WLMClientWorkspace
    {
        [XmlAttribute] public string id { get; set; }
        [XmlAttribute] public string name { get; set; }
        [XmlAttribute] public string owner { get; set; }
        [XmlAttribute] public string path { get; set; }
    }
}
