/*
 * Converts between .NET values and XML text by hand: the ...ToAttribute methods build attribute
 * fragments and the ...FromValue methods turn attribute text back into values. EncodeValue escapes
 * the five XML special characters and DecodeValue reverses them, and every FromValue parser goes
 * through DecodeValue, which maps null to "". DateTime values round-trip through FormatDateTime,
 * with DateTime.MinValue written and read back as an empty attribute. LatLongFromValue pulls two
 * numbers out of a fragment by string search rather than with an XML parser.
 */
using System;

namespace garsaTra.CF.Util
{
    /// <summary>
    /// This class contains static helper methods primarily useful for converting tags and attributes from XML into strong .NET types
    /// Especially handling null attributes
    /// </summary>
    public class FormatXml
    {
        public static string MakeXMLTag(string tag, string value)
        {
            // Null and empty values both produce a self-closing element; any other value is
            // inserted as given, without EncodeValue.
            if (value == null || value == "")
            {
                return "<" + tag + "/>";
            }
            else
            {
                return "<" + tag + ">" + value + "</" + tag + ">";
            }
        }

        public static string FormatDateTime(DateTime dt)
        {
            // Produces year-month-day, a T, then hour:minute:second, with the year padded to four
            // digits and the rest to two, and no fractions of a second or time zone.
            return String.Format("{0:D4}-{1:D2}-{2:D2}T{3:D2}:{4:D2}:{5:D2}", dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
        }

        public static string FormatDate(DateTime dt)
        {
            return String.Format("{0:D4}-{1:D2}-{2:D2}", dt.Year, dt.Month, dt.Day);
        }


        public static string EncodeValue(string s)
        {
            if (s == null)
            {
                return "";
            }
            // Ampersands must be replaced first; otherwise the "&" of each entity added later
            // would be escaped again and "<" would end up as "&amp;lt;".
            s = s.Replace("&", "&amp;");
            s = s.Replace("<", "&lt;");
            s = s.Replace(">", "&gt;");
            s = s.Replace("\"", "&quot;");
            s = s.Replace("'", "&apos;");
            // U+FFFF isn't allowed in XML text, so it becomes an underscore; DecodeValue doesn't
            // restore it.
            s = s.Replace('\uFFFF', '_');
            return s;
        }

        public static string DecodeValue(string s)
        {
            if (s == null)
            {
                return "";
            }
            s = s.Replace("&lt;", "<");
            s = s.Replace("&gt;", ">");
            s = s.Replace("&quot;", "\"");
            // Decoding &amp; before &apos; means text that was "&amp;apos;" turns into an
            // apostrophe instead of the literal "&apos;".
            s = s.Replace("&amp;", "&");
            s = s.Replace("&apos;", "'");
            return s;
        }

        public static bool LatLongFromValue(string value, out double latitude, out double longitude)
        {
            // 999 lies outside any valid latitude or longitude and marks "not parsed" on every
            // false return.
            latitude = 999;
            longitude = 999;

            if (value == null)
            {
                return false;
            }

            bool ok = false;


            int latStart = value.IndexOf("<latitude>");
            if (latStart<0)
            {
                return false;
            }

            int longStart = value.IndexOf("<longitude>");
            if (longStart<0)
            {
                return false;
            }

            int latEnd = value.IndexOf("</latitude>");
            if (latEnd<0)
            {
                return false;
            }

            int longEnd = value.IndexOf("</longitude>");
            if (longEnd<0)
            {
                return false;
            }

            try
            {
                latStart = latStart + "<latitude>".Length;
                longStart = longStart + "<longitude>".Length;

                // For "<latitude> 12.25 </latitude><longitude>-3.5</longitude>" the trimmed texts
                // are "12.25" and "-3.5"; if a closing tag comes before its opening tag the length
                // is negative, Substring throws, and the catch returns false.
                string latString = value.Substring(latStart, latEnd - latStart).Trim();
                string longString = value.Substring(longStart, longEnd - longStart).Trim();
                // Parsing uses the invariant culture, so dot-decimal values such as "51.5" are
                // read the same under any device setting.
                double lat = Double.Parse(latString, System.Globalization.CultureInfo.InvariantCulture);
                double lon = Double.Parse(longString, System.Globalization.CultureInfo.InvariantCulture);

                latitude = lat;
                longitude = lon;

                ok = true;
            }
            catch (Exception)
            {
                ok = false;
            }

            return ok;
        }


        public static string StringFromValue(string value)
        {
            return DecodeValue(value);
        }

        public static short ShortFromValue(string value)
        {
            string s = StringFromValue(value);
            // A null value decodes to "", which Int16.Parse rejects with a FormatException; the
            // Int, Long and Guid parsers behave the same on empty input.
            return Int16.Parse(s);
        }

        public static int IntFromValue(string value)
        {
            string s = StringFromValue(value);
            return Int32.Parse(s);
        }

        public static long LongFromValue(string value)
        {
            string s = StringFromValue(value);
            return Int64.Parse(s);
        }

        public static Guid GuidFromValue(string value)
        {
            string s = StringFromValue(value);
            return new Guid(s);
        }

        public static DateTime DateTimeFromValue(string value)
        {
            string s = StringFromValue(value);
            // An empty attribute stands for DateTime.MinValue, mirroring DateTimeToAttribute;
            // other text goes to DateTime.Parse, which reads the FormatDateTime layout.
            if (s == "")
            {
                return DateTime.MinValue;
            }
            return DateTime.Parse(s);
        }

        public static string StringToAttribute(string attribute, string value)
        {
            // The leading space lets fragments be appended straight after an element name;
            // StringToAttribute("name", "a&b") gives  name="a&amp;b".
            return " " + attribute + "=" + "\"" + EncodeValue(value) + "\"";
        }

        public static string ShortToAttribute(string attribute, short value)
        {
            return " " + attribute + "=" + "\"" + EncodeValue(value.ToString()) + "\"";
        }

        public static string IntToAttribute(string attribute, int value)
        {
            return " " + attribute + "=" + "\"" + EncodeValue(value.ToString()) + "\"";
        }

        public static string LongToAttribute(string attribute, long value)
        {
            return " " + attribute + "=" + "\"" + EncodeValue(value.ToString()) + "\"";
        }

        public static string GuidToAttribute(string attribute, Guid value)
        {
            return " " + attribute + "=" + "\"" + EncodeValue(value.ToString()) + "\"";
        }

        public static string DateTimeToAttribute(string attribute, DateTime value)
        {
            string dts = null;
            if (value == DateTime.MinValue)
            {
                dts = "";
            }
            else
            {
                dts = FormatDateTime(value);
            }
            // The date text is not passed through EncodeValue because it holds only digits,
            // dashes, a T and colons.
            return " " + attribute + "=" + "\"" + dts + "\"";

        }
    }
}
