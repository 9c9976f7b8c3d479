/*
 * Shows an issue-reporting dialog modally and disposes it once it closes; the two static overloads
 * differ only in whether a serial number is passed to the dialog's constructor.
 */
using System.Net.NetworkInformation;
using System.IO.Ports;
using System.Windows.Forms;
using System.Drawing;

namespace garsaTra.Common
{
    public class Feedback
    {
        public Feedback()
        { }

        public static void Report(Icon icon, string application, string project, string version)
        {
            // The full namespace is needed because inside this class the bare name Feedback refers
            // to the class itself, not the form.
            using (garsaTra.Common.IssueReporting.Feedback form = new garsaTra.Common.IssueReporting.Feedback(icon, application, project, version))
            {
                form.ShowDialog();
            }
        }

        public static void Report(Icon icon, string application, string project, string version , string serialNumber)
        {
            using (garsaTra.Common.IssueReporting.Feedback form = new garsaTra.Common.IssueReporting.Feedback(icon, application, project, version, serialNumber))
            {
                form.ShowDialog();
            }
        }

    } // Feedback
} // garsaTra.Common
