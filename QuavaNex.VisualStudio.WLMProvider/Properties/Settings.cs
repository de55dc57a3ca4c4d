using System.Configuration;

namespace QuavaNex.VisualStudio.WLMProvider.Properties
{
    /// <summary>
    /// Settings of the WLM provider: the address of the WLM server, whose host the workspace
    /// operations check is reachable before they run.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings DefaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return DefaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("http://localhost/wlm")]
        public string ServerId
        {
            get { return (string)this["ServerId"]; }
            set { this["ServerId"] = value; }
        }
    }
}
