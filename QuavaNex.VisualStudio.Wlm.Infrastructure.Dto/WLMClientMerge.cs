using System.Xml.Serialization;

namespace QuavaNex.VisualStudio.Wlm.Infrastructure.Dto
{
    /// <summary>
    /// A merge waiting in a workspace: the software object, the kind of conflict (content, move,
    /// addremove) and its path in the workspace.
    /// </summary>
    public class WLMClientMerge
    {
        [XmlAttribute] public string soId { get; set; }
        [XmlAttribute] public string type { get; set; }
        [XmlAttribute] public string path { get; set; }
    }
}
