// User settings of the source-control view: helper pane layout and comparison tool.
using System.Configuration;

namespace QuavaNex.VisualStudio.CATSCMBase.Properties
{
    /// <summary>
    /// User-scoped settings, saved in the user's configuration file by <see cref="ApplicationSettingsBase.Save"/>.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings DefaultInstance = (Settings)Synchronized(new Settings());

        /// <summary>The settings of the user.</summary>
        public static Settings Default
        {
            get { return DefaultInstance; }
        }

        /// <summary>
        /// Saves the values read or set. A value still at its default is set again first: Mono
        /// writes such a value empty, and the empty value would then win over the default.
        /// </summary>
        public override void Save()
        {
            foreach (SettingsPropertyValue value in PropertyValues)
                value.PropertyValue = value.PropertyValue;
            base.Save();
        }

        /// <summary>
        /// What the SCM helper pane shows, as ADLEngineUI.csVisu flags; 1 (current change set only)
        /// by default.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public int HelperConfig
        {
            get { return (int)this["HelperConfig"]; }
            set { this["HelperConfig"] = value; }
        }

        /// <summary>
        /// Program that compares two files: a path, or a name found on PATH (adl_compare by default).
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("adl_compare")]
        public string comparisonTool
        {
            get { return (string)this["comparisonTool"]; }
            set { this["comparisonTool"] = value; }
        }

        /// <summary>
        /// Options of the comparison tool; %ORIG% and %MOD% stand for the two files, else the files
        /// follow the options.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string comparisonToolOptions
        {
            get { return (string)this["comparisonToolOptions"]; }
            set { this["comparisonToolOptions"] = value; }
        }
    }
}
