using System;

using garsaTra.Logging;

namespace garsaTra.Common.IssueReporting
{
    /// <summary>
    /// Copies the logs to a temporary folder first, then zips them into one archive.
    /// </summary>
    class LogFiles
    {
        /// <summary>
        /// Creates a WinZip archive file (Zip file) with the log files.
        /// </summary>
        /// <param name="fileName">Filename of the Zip for the compressed files.</param>
        public static void CompressTo(string fileName)
        {
            // An old archive is removed if possible; a failed delete is ignored, and the new
            // entries then go into the existing archive.
            if (System.IO.File.Exists(fileName))
            {
                try
                {
                    System.IO.File.Delete(fileName);
                }
                catch { }
            }

            string logPath = System.IO.Path.Combine(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "MitaTo"), "Logs");
            string tempPath = System.IO.Path.Combine(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "MitaTo"), "Logs");
            System.IO.FileInfo fileInfo;

            try
            {
                if (!System.IO.Directory.Exists(tempPath))
                {
                    System.IO.Directory.CreateDirectory(tempPath);
                }

                foreach (string file in System.IO.Directory.GetFiles(logPath, "*.LOG"))
                {
                    fileInfo = new System.IO.FileInfo(file);
                    System.IO.File.Copy(file, System.IO.Path.Combine(tempPath, fileInfo.Name), true);
                }
            }
            catch (Exception)
            {
                // If the copy fails and the live log folder exists, the zip is built straight from
                // it, and that folder is never deleted.
                if (System.IO.Directory.Exists(logPath))
                {
                    tempPath = logPath;
                }
            }

            // This code will flush out the loggers.
            foreach (System.Diagnostics.TraceListener listener in System.Diagnostics.Trace.Listeners)
            {
                if (listener.GetType() == typeof(DateTimeTraceListener))
                {
                    ((DateTimeTraceListener)listener).Close();
                }
            }

            // Each log is added by its own name, as a wildcard pattern under the chosen folder.
            foreach (string file in System.IO.Directory.GetFiles(tempPath, "*.LOG"))
            {
                fileInfo = new System.IO.FileInfo(file);

                Compression.CompressWildcard(tempPath, fileName, fileInfo.Name);
            }

            // Look for some other log files that might be helpful...
            Compression.CompressWildcard(System.IO.Path.GetTempPath(), fileName, "TimeSummit Update Log.txt");
            Compression.CompressWildcard(System.IO.Path.GetTempPath(), fileName, "RemoteLinx Update Log.txt");
            Compression.CompressWildcard(System.IO.Path.GetTempPath(), fileName, "SQL2005Install*.log");
            // NON-ETAPP files
            Compression.CompressWildcard(System.IO.Path.GetTempPath(), fileName, "JCSInstall.log");

            try
            {
                if (tempPath != logPath)
                {
                    System.IO.Directory.Delete(tempPath, true);
                }
            }
            catch (Exception) { }
        }
    }
}
