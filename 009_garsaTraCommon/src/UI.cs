/*
 * Shared Windows Forms helpers: a standard connection-failure dialog, required-field checking
 * through an ErrorProvider, the XML for an Active/Inactive/All filter menu, and a fixed colour
 * palette. The colour properties build their Color value on each read, and two of them return
 * NiceGray.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using garsaTra.Logging;

namespace garsaTra.Common
{
    public class UI
    {
        public static void ConnectionProblem(Exception ex)
        {
            Log.Error("Web Service Call Failed: " + ex.Message, false);
            MessageBox.Show("Unable to communicate with Cloud Service.\r\nPlease check your Internet connection.", "Connection Failed", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        public static bool RequiredTextBox(ErrorProvider ep, TextBox tb, string Message)
        {
            bool retval = false;
            // Whitespace-only text counts as empty. On success the error is set to an empty
            // string, which removes any earlier message. Returns true only when the box has text.
            if (tb.Text.Trim().Length == 0)
            {
                ep.SetError(tb, Message);
                retval = false;
            }
            else
            {
                ep.SetError(tb, "");
                retval = true;
            }
            return retval;
        }

        public static string BuildRadioMenu(string EntityType)
        {
            // Each shortcut element matches what XML.ShortcutKeys reads: ctrl="1" shift="1" with
            // the text A becomes Ctrl+Shift+A. Item values 0, 1 and 2 select Active, Inactive and
            // All.
            StringBuilder sb = new StringBuilder("<radioMenu name=\"Filter\"><items>");
            sb.Append("<item value=\"0\"><name>Active</name><shortcut ctrl=\"1\" shift=\"1\">A</shortcut></item>");
            sb.Append("<item value=\"1\"><name>Inactive</name><shortcut ctrl=\"1\" shift=\"1\">I</shortcut></item>");
            sb.Append("<item value=\"2\"><name>All</name><shortcut ctrl=\"1\" shift=\"1\">L</shortcut></item>");
            sb.Append("</items></radioMenu>");
            return sb.ToString();
        }

        public static Color HeaderForeColor
        {
            get { return SystemColors.HighlightText; }
        }

        public static Color HeaderBackgroundColor
        {
            // Only HeaderForeColor follows a system colour. Every other property returns a fixed
            // RGB value or named colour, whatever the Windows theme.
            get { return Color.FromArgb(74, 140, 247); }
        }

        public static Color MenuBackgroundColor
        {
            get { return NiceGray; }
        }

        public static Color ExplorerBarItemHighlightColor
        {
            get { return Color.FromArgb(137, 179, 247); }
        }

        public static Color GridHighlightBackColor
        {
            get { return NiceGray; }
        }

        public static Color GridHighlightForeColor
        {
            get { return Color.Black; }
        }

        public static Color NiceGray
        {
            get { return Color.FromArgb(239, 240, 242); }
        }

        public static Color ErrorPanelBackColor
        {
            get { return Color.FromArgb(202, 81, 0); }
        }

        public static Color ErrorPanelForeColor
        {
            get { return Color.White; }
        }
    }
}
