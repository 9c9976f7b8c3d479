/*
 * Checks a web service for a newer release of the running product and runs a separate downloader
 * to fetch and install it. Both methods identify the running build by the entry assembly's version
 * and the product by the numeric value of WebProductID. Both catch exceptions, log them and return
 * false.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Xml;
using garsaTra.Logging;

namespace garsaTra.Common
{
    public class Update
    {
        /// <summary>
        /// Check the web for a newer version of the product
        /// </summary>
        public static bool IsNewerVersion(WebProductID id)
        {
            bool retval = false;
            try
            {
                XmlDocument dom = new XmlDocument();
                string url = string.Format("http://support.mitato.example/downloadxml.aspx?prodid={0}&ver={1}", (int)id, Assembly.GetEntryAssembly().GetName().Version.ToString());
                Log.Verbose("IsNewerVersion XML URL: {0}", url);

                XmlReaderSettings readerSettings = new XmlReaderSettings();
                // DTD processing is prohibited, so a response that contains a document type
                // declaration throws and the method returns false.
                readerSettings.DtdProcessing = DtdProcessing.Prohibit;
                using (XmlReader reader = XmlReader.Create(url, readerSettings))
                {
                    dom.Load(reader);
                }

                XmlNode node = dom.SelectSingleNode("/DocumentElement/FileDetails/Version");
                if (node != null && Assembly.GetEntryAssembly().GetName().Version < new Version(node.InnerText))
                {
                    retval = true;
                }
            }
            catch (Exception ex)
            {
                Log.Warning("IsNewerVersion Error: {0}", ex.Message);
            }
            return retval;
        }

        /// <summary>
        /// Run the install downloader for the given product
        /// </summary>
        public static bool DownloadUpdate(WebProductID id, string dbVersion, InstallerArgs installerArg)
        {
            bool retval = false;
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "InstallDownloader.exe");
            try
            {
                if (File.Exists(exe))
                {
                    Log.Information("Found {0}", exe);

                    Process downloader = new Process();
                    downloader.StartInfo.FileName = exe;
                    downloader.StartInfo.WindowStyle = ProcessWindowStyle.Normal;

                    string arg = string.Empty;
                    switch (installerArg)
                    {
                        case InstallerArgs.Auto:
                            arg = "/auto";
                            break;
                        case InstallerArgs.Silent:
                            arg = "/noprompt";
                            break;
                    }

                    downloader.StartInfo.Arguments = string.Format("/ID={0} /A={1} /VER={2} /DB={3}", (int)id, arg, Assembly.GetEntryAssembly().GetName().Version.ToString(), dbVersion);
                    downloader.Start();
                    // Blocks until the downloader exits. Only exit code 0 returns true. A missing
                    // executable returns false without starting anything.
                    downloader.WaitForExit();
                    retval = downloader.ExitCode == 0;
                    Log.Information("Exit Code: {0}", downloader.ExitCode);
                }
                else
                {
                    Log.Information("{0} not found.", exe);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
            return retval;
        }
    }
}
