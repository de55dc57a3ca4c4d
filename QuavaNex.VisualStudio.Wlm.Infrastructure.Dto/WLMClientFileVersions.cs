using System.Xml.Serialization;

namespace QuavaNex.VisualStudio.Wlm.Infrastructure.Dto
{
    /// <summary>
    /// description.xml of a version archive: the versions it holds.
    /// </summary>
    public class WLMClientFileVersions
    {
        [XmlElement("FileVersion")] public FileVersionsType[] FileVersions { get; set; }
    }
}
