using System;
using System.Xml;
using System.Drawing;
using System.Linq.Expressions;
using System.Globalization;
using System.Threading;
namespace garsaTra.Common.ExtensionMethods
{
    public static class ConvertExtensionMethods
    {
        /// <summary>
        /// Miles to Km conversion
        /// </summary>
        /// <param name="number">Distance in Miles</param>
        /// <returns>Distance in KM</returns>
        public static decimal MilesToKM(this decimal miles)
        {
            // The factor is applied as a decimal, so results keep decimal precision; KMToMiles
            // divides by the same factor.
            return miles * 1.60934721869m;
        }

        /// <summary>
        /// KM to Miles conversion
        /// </summary>
        /// <param name="number">Distance in KM</param>
        /// <returns>Distance in Miles</returns>
        public static decimal KMToMiles(this decimal KM)
        {
            return KM / 1.60934721869m;
        }

        public static decimal CurrencyStringToDecimal(this String Value, decimal Default)
        {
            decimal result = decimal.MinusOne;
            // Accepts current-culture currency text such as "$1,234.50" or "1,234.50-". Anything
            // unparsable returns Default.
            NumberStyles style = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowCurrencySymbol;

            if (!decimal.TryParse(Value, style, CultureInfo.CurrentCulture, out result))
            {
                result = Default;
            }
            return result;
        }

        /// <summary>
        /// Convert string to a double if possible. If not return default value.
        /// </summary>
        /// <param name="Value">Value to be converted</param>
        /// <param name="Default"></param>
        /// <returns>double</returns>
        public static double StringToDouble(this String Value, double Default)
        {
            double result = Default;
            try
            {
                // Uses the current culture. A null Value converts to 0, not to Default.
                result = Convert.ToDouble(Value);
            }
            catch { }
            return result;
        }

        public static Color StringToColor(this String color)
        {
            Color c = Color.FromName(color);

            // Names that are not known colors are read as hex ARGB, so "FF0000" has alpha 0 and is
            // fully transparent. Bad hex gives Black.
            if (!c.IsKnownColor)
            {
                try
                {
                    c = Color.FromArgb(Int32.Parse(color, NumberStyles.HexNumber));
                }
                catch
                {
                    c = Color.Black;
                }
            }
            return c;
        }

        /// <summary>
        /// Convert XmlNode.InnerText to a Integer if possible.
        /// </summary>
        /// <param name="node">Node to check</param>
        /// <param name="element">Which element (ex. "name" or "type")</param>
        /// <param name="Default">Value to return if node is null or InnerText can 
        /// not be converted to an Integer type.</param>
        /// <returns>Integer</returns>
        public static int StringToInt(this XmlNode node, string element, int Default)
        {
            // Default is returned when the child element is missing. Conversion itself is left to
            // ConvertMethods.StringToInt.
            int result = Default;

            if (node.SelectSingleNode(element) != null)
            {
                result = ConvertMethods.StringToInt(node.SelectSingleNode(element).InnerText, Default);
            }
            return result;
        }

        /// <summary>
        /// Convert XmlNode.InnerText to a Decimal if possible.
        /// </summary>
        /// <param name="node">Node to check</param>
        /// <param name="element">Which element (ex. "name" or "type")</param>
        /// <param name="Default">Value to return if node is null or InnerText can 
        /// not be converted to an decimal type.</param>
        /// <param name="cultureInfo">Culture Info</param>
        /// <returns>Decimal</returns>
        public static decimal StringToDecimal(this XmlNode node, string element, decimal Default, CultureInfo cultureInfo)
        {
            decimal result = Default;
            if (node.SelectSingleNode(element) != null)
            {
                // A null culture means the current thread culture. Parse failures quietly keep
                // Default.
                if (cultureInfo == null)
                {
                    cultureInfo = Thread.CurrentThread.CurrentCulture;
                }
                try
                {
                    result = Convert.ToDecimal(node.SelectSingleNode(element).InnerText, cultureInfo);
                }
                catch
                {
                }
            }
            return result;
        }

        /// <summary>
        /// Convert string to a datetime if possible. If not return default value.
        /// </summary>
        /// <param name="Value">Value to be converted</param>
        /// <param name="Default"></param>
        /// <returns>DateTime</returns>
        public static DateTime StringToDateTime(this String Value, DateTime Default)
        {
            DateTime result = Default;
            try
            {
                // A null Value converts to DateTime.MinValue, not to Default.
                result = Convert.ToDateTime(Value);
            }
            catch { }
            return result;
        }

        /// <summary>
        /// Convert XmlNode.InnerText to a DateTime if possible.
        /// </summary>
        /// <param name="node">Node to check</param>
        /// <param name="element">Which element (ex. "name" or "type")</param>
        /// <param name="Default">Value to return if node is null or InnerText can 
        /// not be converted to a DateTime.</param>
        /// <returns>DateTime</returns>
        public static DateTime StringToDateTime(this XmlNode node, string element, DateTime Default)
        {
            DateTime result = Default;

            if (node.SelectSingleNode(element) != null)
            {
                result = node.SelectSingleNode(element).InnerText.StringToDateTime(Default);
            }
            return result;
        }

        /// <summary>
        /// Converts a string to a GUID
        /// </summary>
        /// <param name="InputString"></param>
        /// <returns>Guid</returns>
        public static Guid StringToGuid(this string InputString)
        {
            // An unparsable or null string gives Guid.Empty.
            Guid result = new Guid();
            Guid.TryParse(InputString, out result);
            return result;
        }

    }

   
}
