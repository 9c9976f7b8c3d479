/*
 * Adds string and Label helpers: one rewrites entity display names through EntityDisplayNames, and
 * one splits camel case into words.
 */
using System;
using System.Text.RegularExpressions;
using garsaTra.EntityFramework;
using System.Windows.Forms;

namespace garsaTra
{
    public static class StringExtensionMethods
    {
        public static string UpdateEntityDisplayNames(this string text)
        {
            return EntityDisplayNames.UpdateAnyDisplayName(text);
        }

        /// <summary>
        /// Rewrites the label's text in place and returns the same label, so the call can be
        /// chained.
        /// </summary>
        public static Label UpdateEntityDisplayNames(this Label label)
        {
            label.Text = label.Text.UpdateEntityDisplayNames();
            return label;
        }

        public static string SpaceBetweenCamelCase(this string CamelCaseString)
        {
            // Puts a space before each capital letter, then trims the leading one; for example,
            // OverLimit becomes Over Limit, and HTTPCode becomes H T T P Code.
            return System.Text.RegularExpressions.Regex.Replace(CamelCaseString, "([A-Z])", " $1").Trim();
        }
    }
}
