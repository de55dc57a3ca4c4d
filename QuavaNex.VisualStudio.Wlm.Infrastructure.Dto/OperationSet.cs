using System.Xml.Serialization;

namespace QuavaNex.VisualStudio.Wlm.Infrastructure.Dto
{
    /// <summary>
    /// An operation set: the changes of a workspace made for a task.
    /// </summary>
    public class OperationSet
    {
        [XmlAttribute] public string id { get; set; }
        [XmlAttribute] public string workspace { get; set; }
        [XmlAttribute] public string task { get; set; }
        [XmlAttribute] public string comment { get; set; }
    }
}
