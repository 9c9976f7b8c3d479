// Stands in for the device's GPS (the Windows Mobile GPS Intermediate Driver that garsaTra.CF.Gps reads).
// This machine has no GPS: the position comes from the registry value
// HKEY_LOCAL_MACHINE\Software\Mitato\Mobile\Gps\Position ("latitude,longitude" in degrees, invariant
// culture); without it, or with a value that does not parse, there is no fix.
using System;
using System.Globalization;
using Microsoft.Win32;

namespace garsaTra.CF.Gps
{
    public class GpsIntermediateDriver
    {
        private const string PositionKey = "HKEY_LOCAL_MACHINE\\Software\\Mitato\\Mobile\\Gps";

        private static readonly GpsIntermediateDriver _instance = new GpsIntermediateDriver();

        public static GpsIntermediateDriver Instance
        {
            get { return _instance; }
        }

        public bool Opened { get; private set; }

        public void Open()
        {
            Opened = true;
        }

        public void Close()
        {
            Opened = false;
        }

        /// <summary>
        /// The current position, or null when there is no fix.
        /// </summary>
        public GpsPosition GetPosition()
        {
            string value = Registry.GetValue(PositionKey, "Position", null) as string;
            if (value == null)
            {
                return null;
            }
            string[] parts = value.Split(',');
            double latitude, longitude;
            if (parts.Length != 2
                || !Double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out latitude)
                || !Double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out longitude))
            {
                return null;
            }
            return new GpsPosition(latitude, longitude);
        }

        /// <summary>
        /// The current position as the geoCoordinate element that punches and field notes carry,
        /// or null when there is no fix.
        /// </summary>
        public string GetPositionXml()
        {
            GpsPosition position = GetPosition();
            if (position == null || !position.LatitudeValid || !position.LongitudeValid)
            {
                return null;
            }
            return position.toXml();
        }
    }
}
