using System.Xml.Serialization;

namespace QuavaNex.VisualStudio.Wlm.Infrastructure.Dto
{
    /// <summary>
    /// A server-side validation of a workspace, with its state (NotStarted, Running, Ended) and
    /// status (Unknown, Success, Error).
    /// </summary>
    public class WLMClientValidation
    {
        [XmlAttribute] public string id { get; set; }
        [XmlAttribute] public string workspace { get; set; }
        [XmlAttribute] public string state { get; set; }
        [XmlAttribute] public string status { get; set; }
    }
}
