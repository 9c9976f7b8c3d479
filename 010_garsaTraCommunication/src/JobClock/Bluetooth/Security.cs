/*
 * Holds one process-wide Bluetooth PIN and normalises every value assigned to it.
 */
using System;
using System.Text.RegularExpressions;

namespace garsaTra.Communication.JobClock.Bluetooth
{
    public class Security
    {
        public static string PIN
        {
            get { return _pin; }
            set
            {
                string temp = value.Trim();
                // Each non-digit becomes '0' and the result is cut to four characters, so " 12a45"
                // gives "1204"; shorter values are not padded.
                temp = Regex.Replace(temp, @"\D", "0");
                if (temp.Length > 4)
                {
                    temp = temp.Substring(0, 4);
                }
                _pin = temp;
            }
        }

        private static string _pin = "5811";
    }
}
