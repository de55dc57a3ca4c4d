using System.Xml.Serialization;

namespace QuavaNex.VisualStudio.Wlm.Infrastructure.Dto
{
    /// <summary>
    /// A finding of the workspace check: its code (!WLMCreate for an undeclared file, !WLMDelete for
    /// an element deleted outside the client, others for files changed outside it), the full path
    /// and an explanation.
    /// </summary>
    public class WLMChkObject
    {
        [XmlAttribute] public string code { get; set; }
        [XmlAttribute] public string path { get; set; }
        [XmlAttribute] public string expl { get; set; }
    }
}
