using System.Configuration;

namespace ItemPMT_Editor.Properties
{
    /// <summary>
    /// The user's settings: Tabs holds one visibility byte per tab, as base64.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Tabs
        {
            get { return (string)this["Tabs"]; }
            set { this["Tabs"] = value; }
        }
    }
}
