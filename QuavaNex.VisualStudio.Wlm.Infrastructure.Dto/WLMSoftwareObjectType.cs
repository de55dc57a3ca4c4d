using System.Xml.Serialization;

namespace QuavaNex.VisualStudio.Wlm.Infrastructure.Dto
{
    /// <summary>
    /// A software object (an element) and the file that holds it.
    /// </summary>
    public class WLMSoftwareObjectType
    {
        [XmlAttribute] public string id { get; set; }
        public FileSystemEntityType FileSystemEntity { get; set; }
    }
}
