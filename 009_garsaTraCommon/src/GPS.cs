/*
 * Formats decimal coordinates with a hemisphere letter and computes great-circle distance in
 * kilometres using the haversine formula, converting degrees to radians through the helpers at the
 * end. The XML overloads take the value from a node's named element before formatting.
 */
using System;
using System.Xml;

namespace garsaTra.Common
{
    public class GPS
    {
        #region Public Methods

            #region Formating

                public static string FormatLatitude(decimal latitude)
                {
                    // The section after the semicolon is used for negative values and prints no
                    // minus sign, so -33.5 gives "33.5000000000 S"; zero uses the first section
                    // and shows N.
                    return latitude.ToString("0.0000000000 N;0.0000000000 S");
                }

                public static string FormatLatitude(XmlNode node, string element)
                {
                    return FormatLatitude(ConvertMethods.StringToDecimal(node, element, 0));
                }


                public static string FormatLongitude(decimal longitude)
                {
                    // Same scheme as latitude: -71.25 gives "71.2500000000 W".
                    return longitude.ToString("0.0000000000 E;0.0000000000 W");
                }

                public static string FormatLongitude(XmlNode node, string element)
                {
                    return FormatLongitude(ConvertMethods.StringToDecimal(node, element, 0));
                }

            #endregion

        public static decimal Distance(decimal dLat1, decimal dLong1, decimal dLat2, decimal dLong2)
        {
            double lat1  = System.Convert.ToDouble(dLat1);
            double long1 = System.Convert.ToDouble(dLong1);
            double lat2  = System.Convert.ToDouble(dLat2);
            double long2 = System.Convert.ToDouble(dLong2);


            double determine = 0.0;
            // If all four values are zero, the result is 0 without any calculation; otherwise the
            // formula runs, even if only one of the points is 0,0.
            if (lat1 != 0.0 || long1 != 0.0 || lat2 != 0.0 || long2 != 0.0)
            {

                double dEarthRadius = 6371; // kilometers
                double dDistance;

                double dLatitude = DegreeToRadian((lat2 - lat1));
                double dLongitude = DegreeToRadian((long2 - long1));

                // a is the haversine of the central angle; 2·atan2(√a, √(1−a)) turns it into
                // radians, and scaling by 6371 km gives, for points one degree of latitude apart,
                // about 111.19 km.
                double a = System.Math.Sin(dLatitude / 2) * System.Math.Sin(dLatitude / 2) +
                           System.Math.Cos(DegreeToRadian(lat1)) * System.Math.Cos(DegreeToRadian(lat2)) *
                           System.Math.Sin(dLongitude / 2) * System.Math.Sin(dLongitude / 2);

                dDistance = dEarthRadius * (2 * System.Math.Atan2(System.Math.Sqrt(a), System.Math.Sqrt(1 - a)));
                determine = dDistance;

            }


            return System.Convert.ToDecimal(determine);
        }


        #endregion

        public static double DegreeToRadian(double angle)
        {
            return System.Math.PI * angle / 180.0;
        }

        public static double RadianToDegree(double angle)
        {
            return angle * (180.0 / System.Math.PI);
        }
    } // GPS
} // garsaTra.Common
