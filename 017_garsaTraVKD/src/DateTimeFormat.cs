/*
 * Converts date and time format strings between the VKD single-letter notation and .NET custom
 * format patterns, in both directions, and logs each conversion at verbose level. FromVKDFormat
 * expands each VKD letter into its .NET specifier. ToVKDFormat swaps the case of m and M, then
 * collapses repeated specifiers back to single letters. FromWindowsCurrent passes the current
 * culture's short date pattern and a short time pattern through ToVKDFormat. No state is kept
 * between calls.
 */
using System;
using System.Linq;
using System.Text;

using garsaTra.Common;
using garsaTra.Logging;

namespace garsaTra.VKD
{
    public class DateTimeFormat
    {
        public static string FromVKDFormat(string vkdFormat)
        {
            // Once any character repeats its predecessor, this stays false for the rest of the
            // loop, so nothing more is appended and the result becomes -INVALID-; for example,
            // "dd/m" fails at the second d.
            Boolean conv = true;
            string s = vkdFormat.Trim();
            StringBuilder formatString = new StringBuilder(20);
            for (int i = 0; i < s.Length; i++)
            {
                string c = s.Substring(i, 1);
                if ((i > 0) && (c == s.Substring((i - 1), 1)))
                {
                    // Repeating character.
                    conv = false;
                }
                if (conv == true)
                {
                    switch (c)
                    {
                        case "m":
                            // this is probably the trickiest of all, as minutes is 
                            // lowercase and months are uppercase...
                            formatString.Append("M");
                            break;
                        case "D":
                            formatString.Append("ddd");
                            break;
                        case "y":
                            formatString.Append("yy");
                            break;
                        case "Y":
                            formatString.Append("yyyy");
                            break;
                        case "M":
                            // this is probably the trickiest of all, as minutes is 
                            // lowercase and months are uppercase...
                            formatString.Append("mm");
                            break;
                        case "a":
                            formatString.Append("tt");
                            break;
                        case "d":
                            formatString.Append("d");
                            break;
                        default:
                            formatString.Append(c);
                            break;
                    }
                }
            }

            string ret = formatString.ToString().Trim();
            // Empty and one-character results are rejected as well: "Y" gives "yyyy" and passes,
            // while "" or "-" fails.
            if ((conv == false) || (ret.Length <= 1))
            {
                ret = "-INVALID-";
            }

            Log.Verbose("FromVKDFormat: {0}\t\t{1}", vkdFormat, ret);

            return ret;
        }

        public static string ToVKDFormat(string windowsFormat)
        {
            StringBuilder convString = new StringBuilder(20);
            string c = String.Empty;

            windowsFormat = windowsFormat.Trim();
            for (int i = 0; i < windowsFormat.Length; i++)
            {
                // Case is swapped per character before collapsing, because VKD uses m for months
                // and M for minutes, the reverse of .NET.
                c = windowsFormat.Substring(i, 1);
                switch (c)
                {
                    case "M":
                        convString.Append("m");
                        break;
                    case "m":
                        convString.Append("M");
                        break;
                    default:
                        convString.Append(c);
                        break;
                }
            }
            // Replacement order matters: yyyy must go before yy, and ddd before dd, or the longer
            // runs would be split apart. For example, "dd/MM/yyyy" becomes "dd/mm/yyyy" after the
            // swap, then "d/m/Y"; "HH:mm" becomes "HH:MM", then "H:M".
            convString.Replace("yyyy", "Y");
            convString.Replace("yy", "y");
            convString.Replace("tt", "a");
            convString.Replace("ddd", "D");
            convString.Replace("dd", "d");
            convString.Replace("MM", "M");
            convString.Replace("mm", "m");
            convString.Replace("HH", "H");
            convString.Replace("hh", "h");

            string ret = convString.ToString().Trim();

            Log.Verbose("ToVKDFormat: {0}\t\t{1}", windowsFormat, ret);

            return ret;
        }

        public static string FromWindowsCurrent()
        {
            string shortDate = System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern;
            string shortTime = DateTimeMethods.GetShortTimePattern;
            // The converted date and time parts are joined with one space, giving for example
            // "d/m/Y H:M".
            return string.Format("{0} {1}", ToVKDFormat(shortDate), ToVKDFormat(shortTime));
        }
    }
}
