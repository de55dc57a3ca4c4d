using System.Xml.Serialization;

namespace QuavaNex.VisualStudio.Wlm.Infrastructure.Dto
{
    /// <summary>
    /// An answer of the WLM client whose details depend on the command.
    /// </summary>
    public class WLMResponse
    {
        [XmlElement("WLMDisplayIntentsResponseDetails", typeof(WLMDisplayIntentsResponseDetails))] public object ResponseDetails { get; set; }
    }
}
