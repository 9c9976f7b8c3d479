using System;
using System.Globalization;

namespace garsaTra.CF.Gps
{
    /// <summary>
    /// A position in degrees, and the great-circle distance between two positions.
    /// </summary>
    public class GpsPosition
    {
        public GpsPosition(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; private set; }
        public double Longitude { get; private set; }

        public bool LatitudeValid
        {
            get { return Latitude >= -90.0 && Latitude <= 90.0; }
        }

        public bool LongitudeValid
        {
            get { return Longitude >= -180.0 && Longitude <= 180.0; }
        }

        /// <summary>
        /// The distance between two positions in miles ('M'), kilometres ('K') or nautical miles ('N').
        /// </summary>
        public static double CalculateDistance(double lat1, double lon1, double lat2, double lon2, char unit)
        {
            double r1 = lat1 * Math.PI / 180.0;
            double r2 = lat2 * Math.PI / 180.0;
            double dLat = r2 - r1;
            double dLon = (lon2 - lon1) * Math.PI / 180.0;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                + Math.Cos(r1) * Math.Cos(r2) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            double miles = 3958.8 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
            switch (unit)
            {
                case 'K':
                    return miles * 1.609344;
                case 'N':
                    return miles * 0.8684;
                default:
                    return miles;
            }
        }

        /// <summary>
        /// The geoCoordinate element of the sync XML (as the server sends an address's position).
        /// </summary>
        public string toXml()
        {
            return String.Format(CultureInfo.InvariantCulture,
                "<geoCoordinate><latitude>{0}</latitude><longitude>{1}</longitude></geoCoordinate>",
                Latitude, Longitude);
        }
    }
}
