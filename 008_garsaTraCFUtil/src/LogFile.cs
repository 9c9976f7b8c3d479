/*
 * Appends timestamped lines to AppLog.txt beside the executing assembly through one shared
 * instance created on first use of Instance. AddInfo, AddError and AddException all end in Write,
 * which echoes the message to the console, trims the file once it has grown past 200 KB, and then
 * appends the formatted line. Trimming reuses the public GetEndOfLog, which reaches the same file
 * through Instance. File errors are swallowed while trimming and reading, and IOException while
 * appending, so those failures don't reach callers.
 */
using System;
using System.IO;
using System.Text;
using System.Net;
using System.Data.SqlServerCe;
using System.Reflection;

namespace garsaTra.CF.Util
{
    /// <summary>
    /// a simple class to append to a log file on the device
    /// writes to AppLog.txt in the app's folder
    /// </summary>
    public sealed class LogFile
    {
        /// <summary>
        /// Implements the singleton pattern in a way that is thread safe
        /// </summary>
        class Nested
        {
            /// <summary>
            /// The empty static constructor keeps the runtime from initialising instance early, so
            /// the LogFile is built when Nested is first touched, and type initialisation runs only
            /// once even across threads.
            /// </summary>
            static Nested()
            {
            }

            internal static readonly LogFile instance = new LogFile();
        }

        private string _filePath;

        LogFile()
        {
            _filePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "AppLog.txt");

            // The file is created empty here so the size check in ShrinkLogIfNecessary, which
            // opens with FileMode.Open, finds it on the first write.
            if (!File.Exists(_filePath))
            {
                // just create - used to use append
                Stream stream = File.Create(_filePath);
                stream.Close();
            }
        }

        public static LogFile Instance
        {
            get
            {
                return Nested.instance;
            }
        }

        public bool Delete()
        {
            try
            {
                // After a delete the next write still works: ShrinkLogIfNecessary fails to open
                // the missing file and ignores it, and the FileMode.Append in WriteToFile creates
                // it again.
                File.Delete(_filePath);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        
        public string GetPath()
        {
            return _filePath;
        }

        public void AddInfo(string message)
        {
            Write(message, 'I');
        }

        public void AddError(string message)
        {
            Write(message, 'E');
        }

        public void AddException(Exception e)
        {
            AddException(e, null);
        }

        /// <summary>
        /// Create a detailed string including exception specific properties and log it
        /// </summary>
        /// <param name="e">the exception to log</param>
        public void AddException(Exception e, string comments)
        {
            // An empty prefix, so the entry begins directly with the exception type name.
            const string tab = "";

            StringBuilder sb = new StringBuilder();
            sb.Append(tab);
            sb.Append(e.GetType().ToString()).Append(";");

            if (comments != null)
            {
                // Comments are cut to their first 1000 characters to keep a single entry bounded.
                if (comments.Length > 1000)
                {
                    comments = comments.Substring(0, 1000);
                }
                sb.Append(comments).Append(";");
            }

            // Type-specific details go between the comments and the stack trace, each labelled and
            // ended with a semicolon.
            if (e is SqlCeException)
            {
                SqlCeException sqlCeEx = (SqlCeException)e;
                // HResult is printed in lowercase hex without a 0x prefix.
                sb.Append("HResult: ").Append(string.Format("{0:x}", sqlCeEx.HResult)).Append(";");
                sb.Append("NativeError: ").Append(sqlCeEx.NativeError).Append(";");
                sb.Append("Source: ").Append(sqlCeEx.Source).Append(";");
                sb.Append("StackTrace: ").Append(sqlCeEx.StackTrace).Append(";");
            }

            if (e is SAXParseException)
            {
                SAXParseException saxEx = (SAXParseException)e;
                sb.Append("Line: ").Append(saxEx.getLineNumber()).Append(";");
            }

            if (e is WebException)
            {
                WebException webEx = (WebException)e;
                sb.Append("Response: ").Append(webEx.Response).Append(";");
                sb.Append("Status: ").Append(webEx.Status).Append(";");

            }
            
            sb.Append(e.StackTrace).Append(";");

            if (e.InnerException != null)
            {
                // The inner exception is written through its ToString, followed by its stack
                // trace.
                sb.Append(string.Format("Inner:{0}:{1}",e.InnerException,e.InnerException.StackTrace));
            }

            AddError(sb.ToString());
        }

        private void Write(string message, char kind)
        {
            DateTime dt = DateTime.Now;
            // Each line reads year-month-day hour:minute:second, a tab, the kind letter in
            // brackets such as [E], another tab, then the message.
            string s = String.Format("{0:0000}-{1:00}-{2:00} {3:00}:{4:00}:{5:00}\t[{6}]\t{7}",dt.Year,dt.Month,dt.Day,dt.Hour,dt.Minute,dt.Second,kind,message);

            // Write the log to the console (if console application)
            Console.WriteLine(message);

            // The size check runs before the append, so the file can exceed 200 KB by one entry
            // until the next write trims it.
            ShrinkLogIfNecessary();

            // Write out log on file
            WriteToFile(s);
        }

        private void WriteToFile(string message)
        {
            FileStream stream = null;
            StreamWriter writer = null;

            try
            {
                // FileMode.Append creates the file if it is missing and positions at its end.
                stream = File.Open(_filePath, FileMode.Append);
                writer = new StreamWriter(stream);
                writer.WriteLine(message);
                writer.Close();
            }
            catch (IOException)
            {
                // This can occur on WM2003, probably due to permission errors because an installation has an msi
                // that is run by an XP service
            }
            finally
            {
                // These Close calls matter when WriteLine throws; after a normal Close inside the
                // try, closing again does nothing.
                if (writer != null)
                {
                    writer.Close();
                }
                if (stream != null)
                {
                    stream.Close();
                }
            }

        }

        private void ShrinkLogIfNecessary()
        {
            FileStream stream = null;

            try
            {
                // must be greater than this length for shrinking
                long maxLogSize = 200*1024;

                // how many bytes to keep
                int keepBytes = 10*1024;

                // open for reading just to get the size
                stream = File.Open(_filePath, FileMode.Open);
                // The stream is opened only for its length and closed again, because GetEndOfLog
                // and the rewrite below each open the file themselves.
                long size = stream.Length;
                stream.Close();
                stream = null;

                // if too big - shrink
                if (size > maxLogSize)
                {
                    // Above 204800 bytes, the last 10240 characters are read and the file is
                    // truncated and rewritten with just them; if GetEndOfLog returns null,
                    // end.Length throws and the catch leaves the file untouched.
                    char[] end = GetEndOfLog(keepBytes);

                    stream = File.Open(_filePath, FileMode.Create);

                    using (StreamWriter writer = new StreamWriter(stream))
                    {
                        writer.Write(end,0,end.Length);
                        writer.Close();
                    }
                    stream.Close();
                    stream = null;
                }
            }
            catch (Exception)
            {
            // ignore
            // i don't want this to get in the way of logging
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }
        /// <summary>
        /// Get the last characters in the log
        /// </summary>
        /// <param name="length">The maximum number of characters to get</param>
        /// <returns>The characters</returns>
        public static char[] GetEndOfLog(int length)
        {
            char[] cc = null;
            FileStream stream = null;

            try
            {
                string fileName = Instance.GetPath();

                if (!File.Exists(fileName))
                {
                    // A missing file yields the text "no file" rather than null; any exception
                    // yields null.
                    cc = "no file".ToCharArray();
                }
                else
                {

                    stream = File.Open(fileName, FileMode.Open);

                    using (StreamReader reader = new StreamReader(stream))
                    {

                        // begin is the number of characters to return, capped at the file length;
                        // for a 250000-byte file and length 10240, 239760 are skipped and the last
                        // 10240 kept. stream.Length counts bytes, so this matches characters only
                        // when each character takes one byte.
                        long begin = length;
                        long fileLen = stream.Length;
                        if (fileLen < begin)
                        {
                            begin = fileLen;
                        }

                        long skip = fileLen - begin;
                        long skipped = 0;
                        char[] buffer = new char[1024];
                        while (skipped < skip)
                        {
                            long todo = skip - skipped;
                            if (todo > buffer.Length)
                            {
                                todo = buffer.Length;
                            }
                            // Skipping reads through the file in chunks of up to 1024 characters;
                            // a zero count means end of file and ends the loop early.
                            int got = reader.Read(buffer, 0, (int)todo);
                            skipped += got;
                            if (got == 0)
                            {
                                break;
                            }
                        }

                        buffer = new char[begin];

                        long read = 0;
                        while (read < buffer.Length)
                        {
                            long todo = buffer.Length - read;
                            // If the file ends sooner than expected, the unfilled slots of buffer
                            // stay as NUL characters and the whole buffer is still returned.
                            int nChars = reader.Read(buffer, (int)read, (int)todo);
                            read += nChars;
                            if (nChars == 0)
                            {
                                break;
                            }
                        }

                        reader.Close();
                        cc = buffer;
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }

            return cc;
        }
    
    }
}
