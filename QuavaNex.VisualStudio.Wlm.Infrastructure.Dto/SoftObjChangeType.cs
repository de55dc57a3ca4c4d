using System.Xml.Serialization;

namespace QuavaNex.VisualStudio.Wlm.Infrastructure.Dto
{
    /// <summary>
    /// A change of a software object in a promotion.
    /// </summary>
    public class SoftObjChangeType
    {
        [XmlAttribute] public string changeType { get; set; }
    }
}
