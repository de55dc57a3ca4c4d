using System.Xml.Serialization;

namespace QuavaNex.VisualStudio.Wlm.Infrastructure.Dto
{
    /// <summary>
    /// The elements of the current workspace, as wlm_ls_out lists them.
    /// </summary>
    public class WLMLsOut
    {
        [XmlElement] public WLMSoftwareObjectType[] SoftwareObject { get; set; }
    }
}
