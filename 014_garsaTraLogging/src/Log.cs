/*
 * Formats a message, puts a level prefix in front and passes the line to Trace.WriteLine. The line
 * then reaches every listener registered with Trace, including any added before Init or without
 * it. Init stores the caller's identity and registers at most one DateTimeTraceListener per
 * application name.
 */
using System;
using System.Diagnostics;
using System.Globalization;

namespace garsaTra.Logging
{
    /// <summary>
    /// The logging front of every desktop part. Each line goes to System.Diagnostics.Trace with a level
    /// prefix and a tab ("[E]\t", "[W]\t", "[I]\t", "[V]\t"), the form that EventViewerTraceListener reads.
    /// </summary>
    public static class Log
    {
        public const string ErrorPrefix = "[E]\t";
        public const string WarningPrefix = "[W]\t";
        public const string InformationPrefix = "[I]\t";
        public const string VerbosePrefix = "[V]\t";

        /// <summary>
        /// Each Init call sets these four, even a repeated call that adds no listener; before Init
        /// they are null.
        /// </summary>
        public static string Company { get; private set; }
        public static string Application { get; private set; }
        public static string Version { get; private set; }
        public static string User { get; private set; }

        /// <summary>
        /// Names the application that logs and adds a DateTimeTraceListener that writes its lines into
        /// CommonApplicationData\MitaTo\Logs\[application].LOG (the folder that LogFiles collects).
        /// </summary>
        public static void Init(string company, string application, string version, string user)
        {
            Company = company;
            Application = application;
            Version = version;
            User = user;

            foreach (TraceListener listener in Trace.Listeners)
            {
                // A listener of this type with the same name means Init already ran. Returning
                // avoids writing every line twice into one file and also skips the startup line.
                if (listener is DateTimeTraceListener && listener.Name == application)
                {
                    return;
                }
            }
            Trace.Listeners.Add(new DateTimeTraceListener(application));
            Trace.AutoFlush = true;
            Information("{0} {1} started (company {2}, user {3})", application, version, company, user);
        }

        public static void Verbose(string format, params object[] args) { Write(VerbosePrefix, format, args); }
        public static void Verbose(Exception ex) { Write(VerbosePrefix, ex); }

        public static void Information(string format, params object[] args) { Write(InformationPrefix, format, args); }
        /// <summary>
        /// A lone bool after the format binds to this overload rather than to the params one.
        /// Information("{0}", true) therefore passes no arguments, and the format is written as is;
        /// Warning and Error behave the same way.
        /// </summary>
        public static void Information(string format, bool showMessage, params object[] args) { Write(InformationPrefix, format, args); }
        public static void Information(Exception ex) { Write(InformationPrefix, ex); }

        public static void Warning(string format, params object[] args) { Write(WarningPrefix, format, args); }
        public static void Warning(string format, bool showMessage, params object[] args) { Write(WarningPrefix, format, args); }
        public static void Warning(Exception ex) { Write(WarningPrefix, ex); }

        public static void Error(string format, params object[] args) { Write(ErrorPrefix, format, args); }
        public static void Error(string format, bool showMessage, params object[] args) { Write(ErrorPrefix, format, args); }
        public static void Error(Exception ex) { Write(ErrorPrefix, ex); }

        private static void Write(string prefix, Exception ex)
        {
            // The exception fills {0}, so the line holds its ToString: the type, the message and
            // the stack trace.
            Write(prefix, "{0}", new object[] { ex });
        }

        private static void Write(string prefix, string format, object[] args)
        {
            string message;
            try
            {
                // Without arguments the format is not parsed, so braces in a plain message stay as
                // typed. With arguments, invariant culture writes 1.5 as "1.5" on every machine.
                message = args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format ?? string.Empty, args);
                // The (message, exception) form names no placeholder: the exception follows the message.
                if (args != null && args.Length == 1 && args[0] is Exception && (format == null || !format.Contains("{0}")))
                {
                    // E.g. Error("Save failed", ex) first formats to just "Save failed"; this step
                    // then appends a space and the exception text.
                    message = format + " " + args[0];
                }
            }
            catch (FormatException)
            {
                // E.g. "Count {1}" with the single argument 5 throws FormatException and is
                // written as "Count {1} 5".
                message = format + " " + string.Join(" ", Array.ConvertAll(args, a => Convert.ToString(a, CultureInfo.InvariantCulture)));
            }
            Trace.WriteLine(prefix + message);
        }
    }
}
