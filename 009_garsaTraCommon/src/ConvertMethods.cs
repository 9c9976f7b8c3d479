/*
 * Converts objects, strings and the text of an XML child element to int or decimal, and returns
 * the caller's default when conversion fails. The string and XML paths also return the default
 * when the parsed value is zero.
 */
using System;
using System.Xml;

namespace garsaTra.Common
{
    public class ConvertMethods
    {
        public static int ObjectToInt(object Value, int Default)
        {
            int convert = Default;

            // Any exception from Convert, such as a format, cast or overflow error, is swallowed
            // so the default survives.
            try
            {
                convert = Convert.ToInt32(Value);
            }
            catch
            {
            }

            return convert;
        }

        public static decimal ObjectToDecimal(object Value, decimal Default)
        {
            decimal convert = Default;

            try
            {
                convert = Convert.ToDecimal(Value);
            }
            catch
            {
            }

            return convert;
        }

        public static int StringToInt(string Value, int Default)
        {
            int convert = Default;

            Int32.TryParse(Value, out convert);
            // TryParse writes 0 on failure and so overwrites Default, which is why zero is mapped
            // back; as a result "0" also yields Default, e.g. StringToInt("0", 5) returns 5.
            if (convert == 0)
            {
                convert = Default;
            }

            return convert;
        }

        public static decimal StringToDecimal(string Value, decimal Default)
        {
            decimal convert = new decimal(0);

            decimal.TryParse(Value, out convert);
            if (convert == new decimal(0))
            {
                convert = Default;
            }

            return convert;
        }

        public static decimal StringToDecimal(XmlNode node, string element, decimal Default)
        {
            decimal convert = Default;

            if (node.SelectSingleNode(element) != null)
            {
                convert = StringToDecimal(node.SelectSingleNode(element).InnerText, Default);
            }

            return convert;
        }
    }
}
