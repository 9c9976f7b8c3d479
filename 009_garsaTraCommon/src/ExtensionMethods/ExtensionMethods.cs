using System;
using System.Data;
using System.Globalization;
using System.Text;
using System.Web;
using System.Xml;
using System.Xml.Linq;
using Janus.Windows.GridEX;
using garsaTra.Logging;

namespace garsaTra.Common.ExtensionMethods
{
    public static class ExtensionMethods
    {
        #region Extension methods for common classes.

        /// <summary>
        /// Returns a string containing the file as a Byte, KB, MB, GB, TB, PB, EB.
        /// </summary>
        /// <param name="fileSize">Long, size of file.</param>
        /// <returns>string</returns>
        public static string ConvertToBinarySize(this long fileSize)
        {
            // Divides by 1024 until under 1024 or at EB. Example: 1536 gives "1.50 KB", and plain
            // bytes also get two decimals, as in "512.00 Bytes". Negative sizes stay in Bytes. N2
            // uses the current culture's separators.
            string[] suff = { "Bytes", "KB", "MB", "GB", "TB", "PB", "EB" };
            int i = 0;
            double dSize = (double)fileSize;

            while (dSize >= 1024 && i < suff.Length - 1)
            {
                dSize /= 1024;
                i++;
            }

            return string.Format("{0} {1}", dSize.ToString("N2"), suff[i]);
        }
        
        /// <summary>
        /// Returns a DateTime for the DST transition based on the TimeZoneInfo.
        /// </summary>
        public static DateTime DaylightTransitionStartDateTime(this TimeZoneInfo tzi)
        {
            return CreateTransitionDateTime(GetCurrentAdjustmentRule(tzi).DaylightTransitionStart);
        }
        public static DateTime DaylightTransitionEndDateTime(this TimeZoneInfo tzi)
        {
            return CreateTransitionDateTime(GetCurrentAdjustmentRule(tzi).DaylightTransitionEnd);
        }
        public static UInt16 DaylightDelta(this TimeZoneInfo tzi)
        {
            // The delta is in seconds, so one hour gives 3600. Convert.ToUInt16 throws
            // OverflowException for a negative delta.
            return Convert.ToUInt16(GetCurrentAdjustmentRule(tzi).DaylightDelta.TotalSeconds);
        }

        /// <summary>
        /// Picks the first rule whose DateStart to DateEnd range contains the local time now. With
        /// no match it falls back to Eastern Standard Time. FindSystemTimeZoneById throws
        /// TimeZoneNotFoundException if that zone is not on the machine. Null is returned if
        /// Eastern has no current rule either.
        /// </summary>
        private static TimeZoneInfo.AdjustmentRule GetCurrentAdjustmentRule(TimeZoneInfo tzi)
        {
            TimeZoneInfo.AdjustmentRule adjustRule = null;
            DateTime now = DateTime.Now;

            foreach (TimeZoneInfo.AdjustmentRule rule in tzi.GetAdjustmentRules())
            {
                if ((now <= rule.DateEnd) && (now >= rule.DateStart))
                {
                    adjustRule = rule;
                    break;
                }
            }

            if (adjustRule == null)
            {
                /// This local time zone is not configured correctly and riots over DST, if this happens
                /// then we will use the EST time zone.
                Log.Error("Local TimeZone Inforamation not set, defaulting to US Eastern Time Zone.  Please set the TimeZone in Windows to fix this.");
                TimeZoneInfo eastern = TimeZoneInfo.FindSystemTimeZoneById("Eastern Standard Time");
                if (tzi != eastern)
                {
                    adjustRule = GetCurrentAdjustmentRule(eastern);
                }
            }

            return adjustRule;
        }

        private static DateTime CreateTransitionDateTime(TimeZoneInfo.TransitionTime transitionTime)
        {
            DateTime transInfo;
            DateTime now = DateTime.Now;

            // Only floating rules are handled: Month, Week and DayOfWeek are used and Day is
            // ignored. A transition month earlier than the current month rolls into next year. The
            // current month stays in this year even if the date has passed.
            transInfo = new DateTime(((transitionTime.Month < now.Month) ? now.AddYears(1).Year : now.Year), transitionTime.Month, 1,
                                     transitionTime.TimeOfDay.Hour, transitionTime.TimeOfDay.Minute, transitionTime.TimeOfDay.Second);

            // Walks forward from the 1st to the first matching weekday. Example: a March, week 2,
            // Sunday rule in 2013 starts on Friday March 1, lands on Sunday March 3, then adds 7
            // days to reach March 10.
            while (transInfo.DayOfWeek != transitionTime.DayOfWeek) { transInfo = transInfo.AddDays(1); }

            // Week 5 = last week of the month
            if (transitionTime.Week != 1) { transInfo = transInfo.AddDays((transitionTime.Week - 1) * 7); }
            // Week 5 means the last such weekday. If adding four weeks ran into the next month,
            // step back one week. Example: the last Sunday of October 2013 goes Oct 6, plus 28
            // days to Nov 3, then back to Oct 27.
            if (transitionTime.Week == 5 && transInfo.Month != transitionTime.Month) { transInfo = transInfo.AddDays(-7); }

            return transInfo;
        }

        /// <summary>
        /// Determines if a time zone uses DST offset by finding the daylight saving offset.
        /// </summary>
        /// <returns>True if the time zone uses DST time offset. Otherwise, false.</returns>
        public static bool FollowsDST(this TimeZone tz)
        {
            // Starts true, so any failure below reports the zone as observing DST. It is false
            // only when Start and End are both DateTime.MinValue and Delta is zero.
            bool dst = true;

            try
            { // GetDaylightChanges() may throw an exception, but it's really unlikely

                // Retrieve an instance of DaylightTime, passing in the current year
                DaylightTime dltm = tz.GetDaylightChanges(DateTime.Now.Year);

                // Don't know why, but it seems that in the case that the 
                // time zone doesn't follow DST, Start = MinTime and Delta = 0
                if (dltm.Start == DateTime.MinValue && dltm.End == DateTime.MinValue)
                    if (dltm.Delta.Ticks == 0)
                        dst = false;
            }
            catch (System.Exception) { } // if some error occur, we will return true

            // return result
            return dst;

        }

        /// <summary>
        /// Extracts the raw bytes of one form field from a multipart/form-data body. Returns an
        /// empty array when the Content-Type has no boundary, the field is not found, or no
        /// delimiter follows its data.
        /// </summary>
        public static byte[] GetBinaryData(this HttpRequest request, string formFieldName)
        {
            byte[] result = new byte[0];
            string boundary = string.Empty;
            int bdix = request.ContentType.IndexOf("boundary=");

            if (bdix >= 0)
            {
                // 9 is the length of "boundary=". Any following parameter after ';' is cut off
                // below.
                boundary = request.ContentType.Substring(bdix + 9).Trim();

                bdix = boundary.IndexOf(';');
                if (bdix >= 0)
                    boundary = boundary.Substring(0, bdix).Trim();

                // A delimiter ends the field's data, whether CRLF or the closing dashes follow
                // it. If none is found, endIndex stays 0 and nothing is returned.
                boundary = string.Format("\r\n--{0}", boundary);
                formFieldName = string.Format("form-data; name=\"{0}\"", formFieldName);

                // Reads the whole body from the request's input stream.
                byte[] bytes = request.BinaryRead(request.TotalBytes);
                byte[] discardBytes = System.Text.Encoding.ASCII.GetBytes(boundary);
                // ASCII decoding gives one char per byte, so an index found in the string is also
                // an index into bytes.
                string input = System.Text.Encoding.ASCII.GetString(bytes);
                // The last occurrence of the field's header is used. A match at index 0 is treated
                // as not found.
                bdix = input.LastIndexOf(formFieldName);

                if (bdix > 0)
                {
                    long startIndex = 0;
                    long endIndex = 0;
                    bool headerEnd = false;
                    long index = bdix + formFieldName.Length;

                    // Works in two phases. First it skips to the blank line (CRLF CRLF) that ends
                    // the part headers, then it scans for the delimiter that ends the data.
                    while (index < request.TotalBytes)
                    {
                        if (!headerEnd)
                        {
                            if ((index + 3 < request.TotalBytes) && bytes[index] == 0x0D && bytes[index + 1] == 0x0A && bytes[index + 2] == 0x0D && bytes[index + 3] == 0x0A)
                            {
                                headerEnd = true;

                                index += 4;
                                startIndex = index;
                            }
                            else
                            {
                                index++;
                            }
                        }
                        else
                        {
                            bool match = true;

                            // If the body ends partway through a delimiter, the bytes compared so
                            // far still count as a match.
                            for (long j = 0; match && (j < discardBytes.Length) && (index + j < request.TotalBytes); j++)
                            {
                                match &= (bytes[index + j] == discardBytes[j]);
                            }

                            if (match)
                            {
                                endIndex = index;
                                break;
                            }
                            else
                            {
                                index++;
                            }
                        }
                    }

                    if (endIndex > startIndex)
                    {
                        result = new byte[endIndex - startIndex];

                        for (long i = startIndex; i < endIndex; i++)
                        {
                            result[(int)(i - startIndex)] = bytes[i];
                        }
                    }
                }
            }

            return result;
        }

        #region XML Extensions
        /// <summary>
        /// Convert an XML document to an LINQ XDocument
        /// </summary>
        public static XDocument ToXDocument(this XmlDocument document)
        {
            return ToXDocument(document, LoadOptions.None);
        }
        /// <summary>
        /// Convert an XML document to an LINQ XDocument with some load options
        /// </summary>
        public static XDocument ToXDocument(this XmlDocument document, LoadOptions options)
        {
            // The reader is disposed once XDocument.Load has copied the nodes.
            using (XmlNodeReader xmlReader = new XmlNodeReader(document))
                return XDocument.Load(xmlReader, options);
        }

        /// <summary>
        /// Convert an LINQ XDocument to an XML document
        /// </summary>
        public static XmlDocument ToXmlDocument(this XDocument xDocument)
        {
            XmlDocument xmlDocument = new XmlDocument();
            using (XmlReader xmlReader = xDocument.CreateReader())
                xmlDocument.Load(xmlReader);
            return xmlDocument;
        }

        /// <summary>
        /// Convert an LINQ XElement to an XML document
        /// </summary>
        public static XmlDocument ToXmlDocument(this XElement xElement)
        {
            XmlDocument xmlDocument = new XmlDocument();
            using (XmlReader xmlReader = xElement.CreateReader())
                xmlDocument.Load(xmlReader);
            return xmlDocument;
        }
        #endregion

        #endregion

    }

    public static class JanusGridExExtensionMethods
    {
        #region Extension methods for GridEx.
        /// <summary>
        /// Sort GridEx rows by specified column.
        /// </summary>
        /// <param name="grid">Target Janus GridEx control.</param>
        /// <param name="clearKeys">If sorting by a column txtKeys are located, clear approved and negative adjust keys?</param>
        /// <param name="columnKey">Datafield text of column to sort by.</param>
        /// <param name="sortOrder">Direct of sort, ascending or descending.</param>
        public static void SortByColumn(this GridEX grid, bool clearKeys, string columnKey, SortOrder sortOrder)
        {
            GridEx.SortByColumn(grid, clearKeys, columnKey, sortOrder);
        }

        public static void AddDropDown(this GridEX grid, string columnKey, DataView dataSource, string dataMember, string valueMember)
        {
            GridEx.AddDropDown(grid, columnKey, dataSource, dataMember, valueMember, false, string.Empty, false);
        }

        public static void AddDropDown(this GridEX grid, string columnKey, DataView dataSource, string dataMember, string valueMember, string statusColumn)
        {
            GridEx.AddDropDown(grid, columnKey, dataSource, dataMember, valueMember, false, statusColumn, false);
        }

        public static void AddComboBox(this GridEX grid, string columnKey, DataView dataSource, string dataMember, string valueMember, string statusColumn)
        {
            // Same as the AddDropDown overload with a status column, except that the last argument
            // is true.
            GridEx.AddDropDown(grid, columnKey, dataSource, dataMember, valueMember, false, statusColumn, true);
        }

        public static void AddDropDown(this GridEX grid, string columnKey, DataView dataSource, string dataMember, string valueMember, bool showColumnHeaders, string statusColumn, bool comboBox)
        {
            GridEx.AddDropDown(grid, columnKey, dataSource, dataMember, valueMember, showColumnHeaders, statusColumn, comboBox);
        }

        public static void GetLayout(this GridEX grid, string file, IEntityDisplayNames displayNames)
        {
            GridEx.GetLayout(grid, file, displayNames);
        }

        /// <summary>
        /// Enum.Parse on the number's string form also accepts numbers with no named member and
        /// returns them as undefined enum values.
        /// </summary>
        public static UDFObjectType GetCustomEditorType(this GridEX GridEx, int CustomEditorType)
        {
            // Because the Janus library is compiled for .NET 2.0, it doesn't "know" about the various types of editors available.
            // This function will return the editor type in the .NET 4.0 context.
            return (UDFObjectType)UDFObjectType.Parse(typeof(UDFObjectType), CustomEditorType.ToString());
        }
        public static System.Windows.Forms.Control GetCustomEditControl(this GridEX GridEx, GridExCustomEditorInfo EditorInfo)
        {
            // Use the local object to get the custom editor control
            System.Windows.Forms.Control control = EditorInfo.GetCustomEditor(GridEx);

            // Return it
            return control;
        }

        public static string GetCustomEditControlText(this GridEX GridEx, GridExCustomEditorInfo EditorInfo)
        {
            // Just a shortcut...
            return Convert.ToString(GetCustomEditControlValue(GridEx, EditorInfo));
        }

        public static string GetCustomEditControlText(this GridEX GridEx, GridExCustomEditorInfo EditorInfo, out DataRowView SelectedItem)
        {
            // Just a shortcut...
            return Convert.ToString(GetCustomEditControlValue(GridEx, EditorInfo, out SelectedItem));
        }

        public static string GetCustomEditControlText(this GridEX GridEx, GridExCustomEditorInfo EditorInfo, out object SelectedItem)
        {
            // Just a shortcut...
            return Convert.ToString(GetCustomEditControlValue(GridEx, EditorInfo, out SelectedItem));
        }

        /// <summary>
        /// GetNewValue must run first so that NewValue reflects the editor's current content.
        /// </summary>
        public static object GetCustomEditControlValue(this GridEX GridEx, GridExCustomEditorInfo EditorInfo)
        {
            // Use the Dropdown's normal method of getting the new value of the control
            EditorInfo.GetNewValue();

            // Return the updated value object
            return EditorInfo.NewValue;
        }

        public static object GetCustomEditControlValue(this GridEX GridEx, GridExCustomEditorInfo EditorInfo, out object SelectedItem)
        {
            // Use the Dropdown's normal method of getting the new value of the control
            EditorInfo.GetNewValue();

            // Gather the selected item object (related to the object's datasource)
            SelectedItem = EditorInfo.SelectedItem;

            // Return the updated value object
            return EditorInfo.NewValue;
        }

        /// <summary>
        /// The cast throws InvalidCastException if a data-bound editor's selected item is not a
        /// DataRowView. Without a data source the item is null.
        /// </summary>
        public static object GetCustomEditControlValue(this GridEX GridEx, GridExCustomEditorInfo EditorInfo, out DataRowView SelectedItem)
        {
            // Use the Dropdown's normal method of getting the new value of the control
            EditorInfo.GetNewValue();

            // Ensure the dropdown does, in fact, have a datasource
            // - or - Set the return value to null when there's no datasource
            SelectedItem = EditorInfo.HasDataSource ? (DataRowView)EditorInfo.SelectedItem : null;

            // Return the updated value object
            return EditorInfo.NewValue;
        }
        #endregion

    }
}
