/*
 * Static formatters that turn raw strings into display text. SSN and phone numbers first strip
 * every non-digit, then insert separators chosen by the digit count. Serial numbers keep only
 * letters and digits and get dashes after given indexes. Enum names are split into words before
 * capital letters.
 */
using System;
using System.Text.RegularExpressions;
using System.Text;
using System.Xml;

namespace garsaTra.Common
{
    public class Formatting
    {
        public static string SSN(string SSN)
        {
            StringBuilder output = new StringBuilder(11);

            // The pattern matches runs of non-digits, so "123 45-6789" becomes "123456789" and
            // then "123-45-6789"; any count other than nine is returned as the bare digits.
            SSN = Regex.Replace(SSN, "[^0-9]*", "");

            if (SSN.Length != 9)
            {
                output.Append(SSN);
            }
            else
            {
                output.Append(SSN.Substring(0, 3));
                output.Append("-");
                output.Append(SSN.Substring(3, 2));
                output.Append("-");
                output.Append(SSN.Substring(5, 4));
            }

            return output.ToString();
        } // SSN


        public static string PhoneNumber(string PhoneNumber)
        {
            StringBuilder output = new StringBuilder(12);
            PhoneNumber = Regex.Replace(PhoneNumber, "[^0-9]*", "");

            // Fewer than seven digits are returned bare; exactly seven gives "555-0100" style;
            // more than seven puts a space after the first three digits.
            if (PhoneNumber.Length < 7)
            {
                output.Append(PhoneNumber);
            }
            else
            {
                output.Append(PhoneNumber.Substring(0, 3));

                if (PhoneNumber.Length == 7)
                {
                    output.Append("-");
                    output.Append(PhoneNumber.Substring(3));
                }
                else
                {
                    output.Append(" ");

                    // A leading 011 leaves the rest ungrouped, so "011441234567890" gives "011
                    // 441234567890"; otherwise "2125550100" gives "212 555-0100", and any digits
                    // past ten stay in the last group.
                    if (PhoneNumber.Substring(0, 3) == "011")
                    {
                        output.Append(PhoneNumber.Substring(3));
                    }
                    else
                    {
                        output.Append(PhoneNumber.Substring(3, 3));
                        output.Append("-");
                        output.Append(PhoneNumber.Substring(6));
                    }
                }
            }

            return output.ToString();
        } // PhoneNumber


        public static string SerialNumber(string serialNumber, params int[] dashPositions)
        {
            StringBuilder output = new StringBuilder(30);

            // only do a conversion if there is something to convert
            if (dashPositions.Length > 0 && serialNumber.Length > 0)
            {
                // convert the raw number to one that is only alphanumeric
                serialNumber = Regex.Replace(serialNumber, "[^0-9a-zA-Z]*", "");

                // now go throught the string, single character at a time
                // checking to see if a dash needs to be appended
                int dashNumber = 0;
                // Positions are zero-based indexes into the cleaned string, and a dash follows
                // each one. They must be ascending because only the next position is checked, so
                // "ab12cd34" with 3 gives "ab12-cd34". A position beyond the end adds nothing.
                for (int i = 0; i < serialNumber.Length; i++)
                {
                    output.Append(serialNumber.Substring(i, 1));

                    // now see if a dash needs to be added
                    if (dashNumber < dashPositions.Length && i == dashPositions[dashNumber])
                    {
                        output.Append("-");
                        dashNumber++;
                    }
                }
            }

            return output.ToString();
        } // SerialNumber


        public static string FormatEnums(string en)
        {
            StringBuilder output = new StringBuilder(50);
            char[] list = en.ToCharArray();

            // permit special cases.
            if (en == "JobClock")
            {
                // The match is exact and case-sensitive, so only this one name stays joined.
                output.Append(en);
            }
            else
            {
                // execute rules
                bool isFirst = true;
                foreach (char c in list)
                {
                    if (isFirst)
                    {
                        output.Append(c);
                    }
                    else
                    {
                        // Every character below 'a' except the first gets a space before it, so
                        // capitals and digits split words: "OverTime" gives "Over Time", "Week2"
                        // gives "Week 2", and "ABC" gives "A B C".
                        if (c < 'a')
                        {
                            output.Append(" ");
                        }
                        output.Append(c);
                    }
                    isFirst = false;
                }
            } // special case

            // return the formatted string
            return output.ToString();

        } // FormatEnums

    } // Formatting
} // garsaTra.Common
