namespace garsaTra.EntityFramework.Properties
{
    /// <summary>
    /// Settings of the usage-statistics web-service proxy. The URL defaults to 127.0.0.1; an application config
    /// (applicationSettings section) points it at the real service.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.WebServiceUrl)]
        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1/UsageStatistics.asmx")]
        public string garsaTra_EntityFramework_UsageStatisticsWS_UsageStatistics
        {
            get
            {
                return ((string)(this["garsaTra_EntityFramework_UsageStatisticsWS_UsageStatistics"]));
            }
        }
    }
}
