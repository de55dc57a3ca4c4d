using System.Xml.Serialization;

namespace QuavaNex.VisualStudio.Wlm.Infrastructure.Dto
{
    /// <summary>
    /// A change of a software object: a new object has only its creationId; a removed one is
    /// Deleted; a changed content HasNewContent; otherwise it moved.
    /// </summary>
    public class SoftwareObjectChangeType
    {
        [XmlAttribute] public string id { get; set; }
        [XmlAttribute] public string creationId { get; set; }
        [XmlAttribute] public bool Deleted { get; set; }
        [XmlAttribute] public bool HasNewContent { get; set; }
    }
}
