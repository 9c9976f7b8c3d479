using System;

namespace garsaTra.Common
{
    /// <summary>
    /// Starts MapSummit or sibling programs from the working directory or PATH. Errors go to a
    /// message box and are not thrown.
    /// </summary>
    public class Mapping
    {
        /// <summary>
        /// Displays a TimeRecord on MapSummit.
        /// </summary>
        /// <param name="startDate">The TimeRecord format date to display.</param>
        /// <param name="siteGUID">The Site Identifier where the TimeRecord was collected.</param>
        public static void DisplayTimeRecord(DateTime startDate, Guid siteGUID)
        {
            try
            {
                // The date is passed as yyyy-MM-dd, so 2011-03-05 becomes -d"2011-03-05"; GUIDs
                // use the default D format.
                string commandLine = string.Format("-d\"{0:yyyy-MM-dd}\" -js\"{1}\"", startDate, siteGUID);
                System.Diagnostics.Process.Start("MapSummit.exe", commandLine);
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Error:\r\n" + ex.Message, "MapSummit", 
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Displays a TimeRecord on MapSummit.
        /// </summary>
        /// <param name="startDate">The TimeRecord format date to display.</param>
        /// <param name="siteGUID">The Site Identifier where the TimeRecord was collected.</param>
        /// <param name="employeeGUID">The Employee Identifier to display.</param>
        public static void DisplayTimeRecord(DateTime startDate, Guid siteGUID, Guid employeeGUID)
        {
            try
            {
                string commandLine = string.Format("-d\"{0:yyyy-MM-dd}\" -js\"{1}\" -e\"{2}\"", startDate, siteGUID, employeeGUID);
                System.Diagnostics.Process.Start("MapSummit.exe", commandLine);
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Error:\r\n" + ex.Message, "MapSummit",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Start an ET Application
        /// </summary>
        public static void DisplayTimeRecord(string title, string appName, DateTime workDate)
        {
            try
            {
                string parameters = string.Format("-d\"{0:yyyy-MM-dd}\"", workDate);
                System.Diagnostics.Process.Start(appName, parameters);
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Error:\r\n" + ex.Message, title,
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }

    }
}
