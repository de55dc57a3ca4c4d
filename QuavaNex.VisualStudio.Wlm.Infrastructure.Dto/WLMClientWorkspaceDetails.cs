using System.Xml.Serialization;

namespace QuavaNex.VisualStudio.Wlm.Infrastructure.Dto
{
    /// <summary>
    /// A workspace as the WLM client describes it, with the workspace it promotes to.
    /// </summary>
    public class WLMClientWorkspaceDetails : WLMClientWorkspace
    {
        [XmlAttribute] public string parent { get; set; }
    }
}
