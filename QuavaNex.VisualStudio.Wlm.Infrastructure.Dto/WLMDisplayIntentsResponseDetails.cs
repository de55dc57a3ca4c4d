using System.Xml.Serialization;

namespace QuavaNex.VisualStudio.Wlm.Infrastructure.Dto
{
    /// <summary>
    /// The intents a promotion takes, each with the changes of its software objects.
    /// </summary>
    public class WLMDisplayIntentsResponseDetails
    {
        [XmlElement] public IntentSOSOChgsType[] IntentSOSOChgs { get; set; }
    }
}
