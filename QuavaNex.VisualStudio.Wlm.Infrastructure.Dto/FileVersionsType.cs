using System.Xml.Serialization;

namespace QuavaNex.VisualStudio.Wlm.Infrastructure.Dto
{
    /// <summary>
    /// One version of a file in a version archive; Name is its path inside the archive.
    /// </summary>
    public class FileVersionsType
    {
        [XmlAttribute("name")] public string Name { get; set; }
        [XmlAttribute] public string version { get; set; }
    }
}
