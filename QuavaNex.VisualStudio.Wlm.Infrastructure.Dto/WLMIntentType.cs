using System.Xml.Serialization;

namespace QuavaNex.VisualStudio.Wlm.Infrastructure.Dto
{
    /// <summary>
    /// An intent: the comment of the changes made for a task.
    /// </summary>
    public class WLMIntentType
    {
        [XmlAttribute] public string id { get; set; }
        [XmlAttribute] public string comment { get; set; }
        public task task { get; set; }
    }
}
