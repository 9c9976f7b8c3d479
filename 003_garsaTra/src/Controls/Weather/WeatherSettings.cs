/*
 * Keeps the weather location ID in a per-user registry key. The getter returns an empty string
 * when the key or value is absent, and the setter creates the key if needed and stores the value
 * trimmed.
 */
using System;

namespace garsaTra.Controls.Weather
{
    public class WeatherSettings
    {
        public static string LocationID
        {
            get
            {
                string ret = string.Empty;
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"SOFTWARE\MitaTo\Weather\");
                if (key != null)
                {
                    ret = key.GetValue("LocationID", "").ToString();
                }
                return ret;
            }
            set
            {
                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\MitaTo\Weather\");
                key.SetValue("LocationID", value.Trim());
            }
        }
    }
}
