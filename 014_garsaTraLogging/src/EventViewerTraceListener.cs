/*
 * Routes trace messages into the Windows Application event log under a source named after the
 * listener. The first write creates the source if absent and reads a registry value that can
 * switch logging off. Each message's "[E]\t" or "[W]\t" prefix picks Error (id 300) or Warning (id
 * 200); anything else is Information (id 100).
 */
using System;
using System.Data.SqlTypes;
using System.Diagnostics;
using Microsoft.Win32;

namespace garsaTra.Logging
{
    public class EventViewerTraceListener:TraceListener
    {
        public EventViewerTraceListener(string name) :base(name)
        { }

        private bool _firstRun = true;
        private bool _isEnabled = true;

        #region "TraceLogOverrides"

        public override void Write(string message)
        {
            // Every Write fragment becomes its own event log entry.
            WriteLine(message);
        }

        public override void WriteLine(string message)
        {
            if (_firstRun)
            {
                // The flag is cleared before setup, so a failing CreateEventSource is never
                // retried.
                _firstRun = false;
                CreateEventSource();
            }

            if (_isEnabled)
            {
                 var type = EventLogEntryType.Information;
                 int eventId = 100;
                if (message.StartsWith("[E]\t"))
                {
                    type = EventLogEntryType.Error;
                    eventId =  300;
                }
                else if (message.StartsWith("[W]\t"))
                {
                    type = EventLogEntryType.Warning;
                    eventId = 200;
                }

                // Drops everything up to the first tab, e.g. "[W]\tDisk low" is logged as "Disk
                // low"; a tab at position 0 is kept.
                int pos = message.IndexOf("\t");
                if (pos > 0)
                {
                    message = message.Substring(pos + 1);
                }

                try
                {
                    EventLog.WriteEntry(Name, message, type, eventId);
                }
                catch
                {}
            }
        }

        #endregion

        private void CreateEventSource()
        {
            try
            {
                if (!EventLog.SourceExists(Name,"."))
                {
                    EventLog.CreateEventSource(Name, "Application");
                }
                
                // If source creation throws, this is skipped and logging stays enabled.
                _isEnabled = isEventListenerEnabled();
            }
            catch 
            {
            }
            
        }

        private bool isEventListenerEnabled()
        {
            bool _enabled = true;
            try
            {
                var rk = Registry.LocalMachine.OpenSubKey(@"Software\MitaTo\Trace");
                if (rk != null)
                {
                    // A missing value counts as "True"; an unparseable one throws and falls back
                    // to enabled.
                    _enabled = Convert.ToBoolean(rk.GetValue("EventLog", "True"));
                }
            }
            catch (Exception)
            {
                _enabled = true;
            }
           return _enabled;
        }
    }
}
