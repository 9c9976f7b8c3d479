/*
 * Responds to an unhandled exception with a modal error dialog that carries a support contact line
 * and uses the application name as its caption. Each Report overload passes only the application
 * name to DisplayContactMessage, and the dialog text includes none of the other arguments.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace garsaTra.Common
{
    public class UnhandledException
    {
        public static void Report(Icon icon, string application, string project, string version, Exception ex)
        {
            DisplayContactMessage(application);
        }

        public static void Report(Icon icon, string application, string project, string version, Exception ex, string serialNumber)
        {
            DisplayContactMessage(application);
        }

        public static void Report(Icon icon, string application, string project, string version, Exception ex, string serialNumber, string area)
        {
            DisplayContactMessage(application);
        }

        public static void DisplayContactMessage(string application)
        {
            MessageBox.Show("A serious error has occurred.  If this error continues to appear please call MitaTo Support at 555-010-0199", application, MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
    }
}
