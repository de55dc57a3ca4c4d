using System.Xml.Serialization;

namespace QuavaNex.VisualStudio.Wlm.Infrastructure.Dto
{
    /// <summary>
    /// A file of a workspace; path is relative to the workspace root.
    /// </summary>
    public class FileSystemEntityType
    {
        [XmlAttribute] public string path { get; set; }
    }
}
