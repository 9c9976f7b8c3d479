/*
 * Files one new issue case through API and reports whether a case number came back. Both public
 * Send overloads forward to the internal one. It builds a Command, logs in and submits, then
 * copies the case number and server message into the caller's ref arguments, all within one API
 * instance that is disposed afterwards. Success is judged only by bugNumber being positive at the
 * end.
 */
using System;

namespace garsaTra.Common.IssueReporting.FogBugz
{
    public class Submit
    {
        /// <summary>
        /// The empty details string is ignored here, since a non-null exception selects the Command
        /// constructor that takes no title.
        /// </summary>
        public static bool Send(string serialNumber, string project, string version, string area, string email,
            string description, Exception exception, ref int bugNumber, ref string scoutMessage, string fileName, bool sendLogFiles, bool bug)
        {
            return Send(serialNumber, project, version, area, email, description, exception,
                string.Empty, ref bugNumber, ref scoutMessage, fileName, sendLogFiles, bug);
        }

        /// <summary>
        /// Passes a null exception, so description becomes the case title and details its body.
        /// </summary>
        public static bool Send(string serialNumber, string project, string version, string area, string email,
            string description, string details, ref int bugNumber, ref string scoutMessage, string fileName, bool sendLogFiles, bool bug)
        {
            return Send(serialNumber, project, version, area, email, description, null, 
                details, ref bugNumber, ref scoutMessage, fileName, sendLogFiles, bug);
        }

        internal static bool Send(string serialNumber, string project, string version, string area, string email,
            string description, Exception exception, string details, ref int bugNumber, ref string scoutMessage, string fileName, bool sendLogFiles, bool bug)
        {
            // If CheckAPI does not report Installed, nothing is sent, and bugNumber and
            // scoutMessage keep the caller's values, which then alone decide the result and the
            // log lines.
            bool result = false;

            using (API api = new API())
            {
                if (api.CheckAPI() == APIStatus.Installed)
                {
                    CommandCategory category = CommandCategory.Feature;
                    if (bug)
                        category = CommandCategory.Bug;

                    Command c = null;

                    // With an exception, description is the body text and the title is derived
                    // later from the exception; without one, description becomes the title and
                    // details the body.
                    if (exception != null)
                        c = new Command(CommandType.New, serialNumber, project, version, 
                            area, category, email, description, exception);
                    else
                        c = new Command(CommandType.New, serialNumber, project, version, area,
                            category, email, description, details);

                    // fileName is attached only when sendLogFiles is set; a path that does not
                    // exist is skipped when the request body is built.
                    if (sendLogFiles)
                    {
                        c.AddFile(fileName);
                    }

                    api.Login("Issue", "<password>");
                    bugNumber = api.Submit(c);
                    scoutMessage = api.ScoutMessage;
                }
            }

            if (bugNumber > 0)
            {
                result = true;
                Logging.Log.Warning("***\tFOGBUGZ Feedback/Bug Case Number: {0}", bugNumber);
                // scoutMessage must not be null here, even when no submit took place, because its
                // Length is read.
                if (scoutMessage.Length > 0)
                {
                    Logging.Log.Warning("***\tFOGBUGZ Server Response: {0}", scoutMessage);
                }
            }

            return result;
        }
    }
}
