using System.Xml.Serialization;

namespace QuavaNex.VisualStudio.Wlm.Infrastructure.Dto
{
    /// <summary>
    /// The changes of one software object; changeType is content, add, delete or move.
    /// </summary>
    public class SOSOChgsType
    {
        public SoftObjType SoftObj { get; set; }
        [XmlElement] public SoftObjChangeType[] SoftObjChange { get; set; }
    }
}
