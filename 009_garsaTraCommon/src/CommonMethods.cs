using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Reflection;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using garsaTra.Logging;
using System.Linq;

namespace garsaTra.Common
{
    /// <summary>
    /// CommonMethods.cs is used to store common, unrelated
    /// procedures.
    /// </summary>
    /// <remarks>
    /// Methods should not be added that are specific to a single
    /// application or module.
    /// </remarks>
    public class CommonMethods
    {
        /// <summary>
        /// Callback run once for every control that LoopControls visits.
        /// </summary>
        public delegate void controlHelper(Control ctrl, params object[] args);

        /// <summary>
        /// Parse a name string into parts
        /// </summary>
        /// <param name="FullName">name of employee or supervisor object into separate parts
        /// of full Last, First middle or 1st Last.</param>
        /// <param name="FirstName">Out parameter. First name if located otherwise null.</param>
        /// <param name="LastName">Out parameter. Last name if located otherwise null.</param>
        /// <param name="EmployeeNumber">Out parameter. Employee number</param>
        /// <remarks>Sets out properties</remarks>
        public static void ParseName(string FullName, out string FirstName, out string LastName, out string EmployeeNumber)
        {
            //Initialize out parameters
            FullName = FullName.Trim();

            EmployeeNumber = string.Empty;

            // Names starting with "EXTRA" keep their digits, so no employee number is taken from
            // them.
            if (!FullName.Trim().ToUpper().IndexOf("EXTRA").Equals(0))
            {
                // Only the first match is used: a leading run of '#' and digits, or else trailing
                // digits. "#123 Smith, John" gives number "#123". "Smith, John 45" gives "45".
                MatchCollection varMatches = Regex.Matches(FullName, @"(^[#\d]+)|([\d]+$)");

                if (varMatches.Count > 0)
                {
                    EmployeeNumber = varMatches[0].Value.Trim();
                    // Replace removes every copy of the matched text, including any found inside
                    // the name.
                    FullName = FullName.Replace(varMatches[0].Value.Trim(), "").Trim();
                }
            }

            //Determine format
            int commaIndex = FullName.IndexOf(",");
            int spaceIndex = FullName.IndexOf(" ");

            FirstName = "";
            LastName = "";

            try
            {
                // Comma means "Last, First"; a space alone means "First Last". A single word
                // becomes the first name.
                if (commaIndex.Equals(-1) && spaceIndex.Equals(-1))
                {
                    FirstName = FullName;
                }
                else if (commaIndex > -1)
                {
                    LastName = FullName.Substring(0, commaIndex).Trim();
                    if ((FullName.Length - commaIndex - 1) > 0)
                    {
                        FirstName = FullName.Substring(commaIndex + 1, FullName.Length - commaIndex - 1).Trim();
                    }
                }
                else if (spaceIndex > -1)
                {
                    FirstName = FullName.Substring(0, spaceIndex).Trim();
                    if ((FullName.Length - spaceIndex - 1) > 0)
                    {
                        LastName = FullName.Substring(spaceIndex + 1, FullName.Length - spaceIndex - 1).Trim();
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Warning(ex.Message);
            }
        }

        /// <summary>
        /// Encrypts key to be stored as punch id/device key
        /// </summary>
        /// <param name="code">Key to be encrypted</param>
        public static string SecurityCode(string code)
        {
            StringBuilder sc = new StringBuilder(16);
            // Up to 8 characters are padded with "01234567" to exactly 8. Each pair is swapped and
            // written as 2-digit hex, giving 16 hex digits: "AB" becomes "AB012345" and then
            // "4241313033323534". Characters above 0xFF give more than 2 digits, and the trim
            // below cuts the result back to 16.
            if (code.Length <= 8)
            {
                StringBuilder s = new StringBuilder(16);
                s.Append(code);
                s.Append("01234567");
                char[] passwordChars = s.ToString().Substring(0, 8).ToCharArray();
                for (int i = 0; i < passwordChars.Length; i += 2)
                {
                    sc.Append(string.Format("{0:X2}", Convert.ToInt16(passwordChars[i + 1])));
                    sc.Append(string.Format("{0:X2}", Convert.ToInt16(passwordChars[i])));
                }

                if (sc.Length > 16)
                {
                    sc.Remove(16, sc.Length - 16);
                }
            }
            else
            {
                // Reverses the encoding: reads 4-hex-digit groups, up to 16 digits, and emits the
                // two characters in swapped order. Input must be whole groups of 4, or Substring
                // throws.
                for (int i = 0; i < code.Length && i < 16; i += 4)
                {
                    sc.Append(Convert.ToChar(Convert.ToInt16(code.Substring(i + 2, 2), 16)));
                    sc.Append(Convert.ToChar(Convert.ToInt16(code.Substring(i, 2), 16)));
                }
            }

            return sc.ToString();
        }

        /// <summary>
        /// Gets embedded resource stream by name
        /// </summary>
        /// <param name="ResourceName">Name of Resource</param>
        /// <returns>Stream</returns>
        public static Stream GetEmbeddedResource(string ResourceName)
        {
            // The calling assembly is the direct caller of this method, so resources are looked up
            // there, not in this library.
            return Assembly.GetCallingAssembly().GetManifestResourceStream(ResourceName);
        }

        /// <summary>
        /// Gets embedded resource streaming.
        /// </summary>
        /// <param name="Asm">Assembly running method.</param>
        /// <param name="NameSpace">Namespace to be used</param>
        /// <param name="FileName">Filename of resource to be loaded</param>
        /// <returns></returns>
        public static Stream GetEmbeddedResource(Assembly Asm, string NameSpace, string FileName)
        {
            return Asm.GetManifestResourceStream(NameSpace + "." + FileName);
        }

        /// <summary>
        /// Check TimeSpan of given days to see if Greater Then X Hours
        /// </summary>
        /// <param name="start">DateTime of Start date</param>
        /// <param name="stop">DateTime of end date</param>
        /// <param name="greaterThenHours">Hours to compare</param>
        /// <returns>bool</returns>
        public static bool TimeSpanGreaterThenHours(DateTime start, DateTime stop, double greaterThenHours)
        {
            bool result = false;
            // A stop before start gives negative hours, so the result is false for any
            // non-negative threshold.
            long ticks = stop.Ticks - start.Ticks;
            TimeSpan time = new TimeSpan(ticks);

            if (time.TotalHours > greaterThenHours)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Remove duplicate strings from a list of strings.
        /// </summary>
        /// <param name="inputList">Input list.</param>
        /// <returns></returns>
        public static List<string> RemoveDuplicates(List<string> inputList)
        {
            Dictionary<string, int> uniqueStore = new Dictionary<string, int>();
            List<string> finalList = new List<string>();
            foreach (string currValue in inputList)
            {
                if (!uniqueStore.ContainsKey(currValue))
                {
                    uniqueStore.Add(currValue, 0);
                    finalList.Add(currValue);
                }
            }
            return finalList;
        }

        /// <summary>
        /// Loop through all form controls
        /// </summary>
        /// <param name="ctrls">Form control collection</param>
        /// <param name="operationToPerform">Method to perform at the same time all controls are being looped.</param>
        public static void LoopControls(Control.ControlCollection ctrls, controlHelper operationToPerform)
        {
            LoopControls(ctrls, operationToPerform, null);
        }

        /// <summary>
        /// Loop through all form controls
        /// </summary>
        /// <param name="ctrls">Form control collection</param>
        /// <param name="operationToPerform">Method to perform at the same time all controls are being looped.</param>
        /// <param name="args">Extra objects that may be passed to operation method.</param>
        public static void LoopControls(Control.ControlCollection ctrls, controlHelper operationToPerform, params object[] args)
        {
            // Children are handled before their parent, so the operation reaches the deepest
            // controls first.
            foreach (Control ctrl in ctrls)
            {
                if (ctrl.Controls.Count > 0)
                {
                    LoopControls(ctrl.Controls, operationToPerform, args);
                }
                operationToPerform(ctrl, args);
            }
        }

        /// <summary>
        /// Returns form's screen DPI if running interactively. If running in NUNIT returns normal value for score
        /// </summary>
        public static float GetScreenDPI()
        {
            float dpi = 96;

            try
            {
                // Creating a form fails where there is no desktop session; those cases fall back
                // to 96 DPI.
                using (Form ParentForm = new Form())
                {
                    using (Graphics g = ParentForm.CreateGraphics())
                    {
                        dpi = (float) g.DpiX;
                    }
                }
            }
            catch
            {
                dpi = 96;
            }
            return dpi;
        }

        public static int GetRowHeight()
        {
            int rowHeight = 22;
            float screenScoreDpi = GetScreenDPI();
            // Scales a 22-pixel row at 96 DPI and rounds up: 120 DPI gives ceil(27.5) = 28.
            rowHeight = (int)Math.Ceiling((double) (rowHeight * (screenScoreDpi/96)));
            return rowHeight;
        }

        public static bool GetHighContrast()
        {
            return SystemInformation.HighContrast;
        }

        /// <summary>
        /// The display text of an entity with its ID placed as the setting asks: "ID - Name" (Before),
        /// "Name - ID" (After) or the name alone; the separator is left out when the ID is blank.
        /// </summary>
        public static string IDDisplayHelper(string name, string id, EntityIDDisplay display)
        {
            name = name ?? string.Empty;
            id = id ?? string.Empty;
            string separator = id.Trim().Length > 0 ? " - " : string.Empty;
            switch (display)
            {
                case EntityIDDisplay.Before:
                    return id + separator + name;
                case EntityIDDisplay.After:
                    return name + separator + id;
                default:
                    return name;
            }
        }
    }
}
