/*
 * Small string helpers: fixed-length left and right slices, an employee display name built from
 * its parts, and a loose email pattern check.
 */
using System;
using System.Text.RegularExpressions;

namespace garsaTra.Common
{
    public class StringManipulation
    {
        /// <summary>
        /// Right("12345", 2) is "45". A length past the end returns s whole, and zero or a negative
        /// length returns empty. A null s throws.
        /// </summary>
        public static string Right(string s, int length)
        {
            string retval = string.Empty;
            if (length > s.Length)
            {
                retval = s;
            }
            else if (length > 0)
            {
                retval = s.Substring(s.Length - length);
            }
            return retval;
        }

        public static string Left(string s, int length)
        {
            string retval = string.Empty;
            if (length > s.Length)
            {
                retval = s;
            }
            else if (length > 0)
            {
                retval = s.Substring(0, length);
            }
            return retval;
        }



        /// <summary>
        /// Empty parts collapse because each formatted result is trimmed. Prefix "", first "Ann",
        /// middle "", last "Lee" and suffix "Jr" give "Lee, Ann Jr" or "Ann Lee Jr".
        /// </summary>
        public static string GenerateEmployeeDisplayName(bool lastNameFirst, string prefix, string firstName, string middleName, string lastName, string suffix)
        {
            string name = string.Empty;
            string subName = string.Format("{0} {1} {2}", prefix, firstName, middleName).Trim();

            if (lastNameFirst)
            {
                name = string.Format("{0}, {1} {2}", lastName, subName, suffix).Trim();
                //get rid of the leading comma if there is one
                if (name.Substring(0, 1) == ",")
                {
                    // An empty lastName leaves the name starting with the comma, which is cut off
                    // here.
                    name = name.Substring(1);
                }
            }
            else
            {
                name = string.Format("{0} {1} {2}", subName, lastName, suffix).Trim();
            }
            return name;
        }



        public static bool ValidEmailAddress(string email)
        {
            // The pattern is not anchored, so the check passes if any part of the text looks like
            // an address. The final label must be 2 to 4 letters.
            return Regex.IsMatch(email, @"\b[a-zA-Z0-9._%-]+@[a-zA-Z0-9.-]+\.[a-zA-Z]{2,4}\b");
        }
    }
}
