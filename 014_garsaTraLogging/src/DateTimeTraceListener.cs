/*
 * Appends trace output to one log file, opening it lazily on the first Write and keeping it open
 * until Close. One lock covers opening, writing and closing. WriteLine builds the whole stamped
 * line before a single Write, so lines from different threads never mix. Append mode keeps lines
 * from earlier runs.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace garsaTra.Logging
{
    /// <summary>
    /// Trace listener that writes each line with a time stamp into CommonApplicationData\MitaTo\Logs\[name].LOG.
    /// </summary>
    public class DateTimeTraceListener : TraceListener
    {
        private readonly string _fileName;
        private StreamWriter _writer;
        private readonly object _lock = new object();

        public DateTimeTraceListener(string name) : this(name, Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "MitaTo"), "Logs"))
        { }

        public DateTimeTraceListener(string name, string folder) : base(name)
        {
            _fileName = Path.Combine(folder, name + ".LOG");
        }

        public string FileName
        {
            get { return _fileName; }
        }

        public override void Write(string message)
        {
            lock (_lock)
            {
                try
                {
                    // If creating the folder or opening the file fails, _writer stays null and the
                    // next Write tries again; a failed write drops only that message.
                    if (_writer == null)
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(_fileName));
                        _writer = new StreamWriter(_fileName, true);
                        _writer.AutoFlush = true;
                    }
                    _writer.Write(message);
                }
                catch (IOException)
                {
                    // A log that can't be written must not stop the caller.
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }

        public override void WriteLine(string message)
        {
            // E.g. "Saved" becomes the local date, a space, the time down to milliseconds, a tab,
            // "Saved" and a newline.
            Write(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "\t" + message + Environment.NewLine);
        }

        public override void Close()
        {
            lock (_lock)
            {
                if (_writer != null)
                {
                    _writer.Close();
                    // Clearing the field lets a later Write reopen the file in append mode instead
                    // of using the closed writer.
                    _writer = null;
                }
            }
            base.Close();
        }
    }
}
