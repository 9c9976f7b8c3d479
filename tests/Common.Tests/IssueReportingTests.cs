/*
 * Checks Submit.Send against a tracker reached over HTTP on a loopback port.
 * SystemSettings.FogBugzURL is pointed at a TrackerServer in the first test and at a port with
 * nothing listening in the second; a finally block restores it either way. The first test checks
 * that a new report becomes one case, with its title, project, category, customer email and event
 * text. A second report with the same title comes back with case number 1 and raises that case's
 * occurrence count to 2. The second test checks that a failed send returns false and keeps the bug
 * number.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using FogBugzServer;
using garsaTra.Common;
using garsaTra.Common.IssueReporting.FogBugz;
using Xunit;

namespace Common.Tests
{
    public class IssueReportingTests
    {
        private static string FreePrefix()
        {
            // Port 0 lets the OS pick a free loopback port. The probe is stopped at once so the
            // port can go to the server, or be left with no listener.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return string.Format("http://127.0.0.1:{0}/", port);
        }

        [Fact]
        public void Feedback_ReachesTheTrackerAsACase_AndARepeatJoinsIt()
        {
            // The URL is a process-wide setting, so it is saved here and put back in finally;
            // later tests then see their own value.
            string saved = SystemSettings.FogBugzURL;
            using (TrackerServer server = new TrackerServer(FreePrefix()) { ScoutMessage = "We are on it." })
            {
                server.Start();
                SystemSettings.FogBugzURL = server.Prefix;
                try
                {
                    int bugNumber = 0;
                    string scoutMessage = string.Empty;
                    // bugNumber and scoutMessage are ref outputs. On success Send fills them with
                    // the case number and the server's ScoutMessage.
                    bool sent = Submit.Send("SN-123", "TimeSummit", "5.2", "Exports", "", "Export hangs", "It stops at 90%.",
                        ref bugNumber, ref scoutMessage, null, false, true);

                    Assert.True(sent);
                    Assert.Equal(1, bugNumber);
                    Assert.Equal("We are on it.", scoutMessage);
                    TrackerCase reported = server.Cases.Single();
                    Assert.Equal("Export hangs", reported.Fields["sTitle"]);
                    Assert.Equal("TimeSummit", reported.Fields["sProject"]);
                    Assert.Equal("Bug", reported.Fields["sCategory"]);
                    // The email argument above was empty, yet the case still carries a customer
                    // email.
                    Assert.Equal("issue@vendor.example", reported.Fields["sCustomerEmail"]);
                    Assert.Contains("It stops at 90%.", reported.Fields["sEvent"]);

                    int again = 0;
                    string message = string.Empty;
                    // Same title, different email and text: the server keeps its single case,
                    // returns number 1 again and counts a second occurrence.
                    Assert.True(Submit.Send("SN-123", "TimeSummit", "5.2", "Exports", "a@b.example", "Export hangs", "Again.", ref again, ref message, null, false, false));
                    Assert.Equal(1, again);
                    Assert.Equal(2, server.Cases.Single().Occurrences);
                }
                finally
                {
                    SystemSettings.FogBugzURL = saved;
                }
            }
        }

        [Fact]
        public void Feedback_WithoutATracker_IsNotSentAndLeavesTheNumberAlone()
        {
            string saved = SystemSettings.FogBugzURL;
            try
            {
                // FreePrefix has already stopped its probe listener, so a connection to this URL
                // fails.
                SystemSettings.FogBugzURL = FreePrefix();   // nothing listens there
                int bugNumber = 0;
                string scoutMessage = string.Empty;
                // A failed send returns false and leaves the ref bug number at its starting 0.
                Assert.False(Submit.Send("", "TimeSummit", "5.2", "Exports", "", "Export hangs", "", ref bugNumber, ref scoutMessage, null, false, true));
                Assert.Equal(0, bugNumber);
            }
            finally
            {
                SystemSettings.FogBugzURL = saved;
            }
        }
    }
}
