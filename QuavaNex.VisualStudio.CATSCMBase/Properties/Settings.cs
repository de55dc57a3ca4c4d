using System.Configuration;

namespace QuavaNex.VisualStudio.CATSCMBase.Properties
{
    /// <summary>
    /// Package settings of a hosted session: the compare tool and its options.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings DefaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return DefaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string comparisonTool
        {
            get { return (string)this["comparisonTool"]; }
            set { this["comparisonTool"] = value; }
        }

        /// <summary>
        /// %ORIG% and %MOD% stand for the original and the modified file.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("%MOD% %ORIG%")]
        public string comparisonToolOptions
        {
            get { return (string)this["comparisonToolOptions"]; }
        }
    }
}
