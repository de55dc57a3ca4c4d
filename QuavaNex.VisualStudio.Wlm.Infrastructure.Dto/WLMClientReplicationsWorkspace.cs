using System.Xml.Serialization;

namespace QuavaNex.VisualStudio.Wlm.Infrastructure.Dto
{
    /// <summary>
    /// A replication of a workspace: an image of it deployed to a path.
    /// </summary>
    public class WLMClientReplicationsWorkspace
    {
        [XmlAttribute] public string workspace { get; set; }
        [XmlAttribute] public string image { get; set; }
        [XmlAttribute] public string path { get; set; }
        [XmlAttribute] public string status { get; set; }
    }
}
