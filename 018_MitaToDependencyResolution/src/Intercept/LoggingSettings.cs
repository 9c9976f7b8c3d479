/*
 * Reads the GlobalLogging app setting once, in the static constructor, and caches whether
 * automatic logging interception is on. Later configuration changes are not picked up.
 */
using System.Configuration;

namespace MitaTo.DependencyResolution.Intercept
{
    class LoggingSettings
    {
        private static readonly bool GlobalLoggingAvailable;

        static LoggingSettings()
        {
            var globalLoggingSetting = ConfigurationManager.AppSettings["GlobalLogging"];

            if (SettingDoesNotExist(globalLoggingSetting))
                GlobalLoggingAvailable = false;
            else
                GlobalLoggingAvailable = IsLoggingEnabled(globalLoggingSetting);
        }

        public static bool IsGlobalLoggingEnabled()
        {
            return GlobalLoggingAvailable;
        }

        private static bool IsLoggingEnabled(string globalLoggingSetting)
        {
            bool isLoggingEnabled;
            // Only a value that parses to true enables logging: "True" or "true" give true, while
            // "yes", "1" or "false" give false.
            return bool.TryParse(globalLoggingSetting, out isLoggingEnabled) && isLoggingEnabled;
        }

        private static bool SettingDoesNotExist(string globalLoggingSetting)
        {
            return string.IsNullOrEmpty(globalLoggingSetting);
        }
    }
}
