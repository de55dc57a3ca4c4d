using System.Xml.Serialization;

namespace QuavaNex.VisualStudio.Wlm.Infrastructure.Dto
{
    /// <summary>
    /// A software object named by its id.
    /// </summary>
    public class SoftObjType
    {
        [XmlAttribute] public string soId { get; set; }
    }
}
