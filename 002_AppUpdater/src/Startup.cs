/*
 * Applies a pending zip update for one module, identified by a fixed GUID, when the program runs.
 * It looks for that zip in the shared Updates folder under CommonApplicationData and deletes the
 * App folder beside the executable. It then clears the shared Pipeline folder and extracts the
 * archive beside the executable, skipping native entries built for the other bitness. After that
 * it flattens the native folder into App, moves App\Pipeline into the shared Pipeline folder, and,
 * if no entry failed, sets the module's updateAvailable flag to false in ModuleInfoStore.xml. Once
 * found, the zip is deleted in a finally block whether or not the update succeeded, and every step
 * reports through WriteToLog.
 */
using Ionic.Zip;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace AppUpdater
{
    class Startup
    {
        /// <summary>
        /// Command-line arguments are ignored; the whole run is one call to ApplyUpdates.
        /// </summary>
        static void Main(string[] args)
        {
            ApplyUpdates();
        }

        private static void ApplyUpdates()
        {
            WriteToLog('I', "App Updater started");

            // The same CommonApplicationData root is rebuilt below for Pipeline,
            // ModuleInfoStore.xml and the log folder, so all of these paths must stay in step.
            String updatesDir = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "MitaTo",
                "SyncCenter",
                "Updates"
            );

            // The zip's file name is the same GUID that the XML step compares against each
            // module's guid attribute, so both values must change together.
            String updateFile = Path.Combine(updatesDir, "483F90BF-77D0-4E10-AFD1-826CE46B5DB3" + ".zip");            

            // With no zip present, the run only writes the start and completed log lines.
            if (File.Exists(updateFile))
            {
                WriteToLog('I', "Found update for App Core");
                // Set only when a single entry fails to extract; it decides whether
                // ModuleInfoStore.xml is updated.
                bool extractFailed = false;

                try
                {
                    /**** Delete the application folder first ****/
                    bool canUpdate = true;
                    // The App folder beside the executable is deleted recursively. Any exception
                    // here, including a missing folder, sets canUpdate to false, so nothing is
                    // extracted, yet the finally block still deletes the zip.
                    try
                    {
                        String appDirToDelete    = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "App");
                        WriteToLog('I', String.Format("Deleting: {0}", appDirToDelete));                        
                        Directory.Delete(appDirToDelete, true);                                                
                    }
                    catch (Exception ex)
                    {
                        canUpdate = false;
                        WriteToLog('W', ex.ToString());

                        // Access denial gets an extra warning line, but the outcome is the same as
                        // for any other failure.
                        if (ex is System.UnauthorizedAccessException)
                        {
                            // User denied elevated permissions. We are unable to update
                            WriteToLog('W', "Account elevation failed");
                        }
                        
                    }

                    if(canUpdate)
                    {
                        /**** Delete the pipeline folder contents ****/
                        try
                        {
                            // Only the contents are removed and the folder itself is kept, so
                            // App\Pipeline can be moved into it later. A failure is logged and the
                            // update goes on.
                            DeleteFolderContents(
                                Path.Combine(
                                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                    "MitaTo",
                                    "SyncCenter",
                                    "Pipeline"
                                )
                            );
                        }
                        catch (Exception ex)
                        {
                            WriteToLog('W', ex.ToString());
                        }

                        System.Threading.Thread.Sleep(1000);

                        /**** Extract the zip contents ****/
                        String currentWorkingDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                        /**** Delete all temporary files ****/
                        WriteToLog('I', "Deleting temporary files");
                        // Only top-level .tmp files are removed. A failure here is not caught
                        // locally, so it jumps to the outer catch and skips extraction.
                        Directory.GetFiles(currentWorkingDir, "*.tmp").ToList().ForEach(file => { File.Delete(file); });
                        

                        // Entries are extracted relative to the executable's directory, so an
                        // archive path such as App/Native64/x.dll lands in App\Native64.
                        ZipFile zip = new ZipFile(updateFile);
                        foreach (ZipEntry entry in zip.Entries)
                        {
                            // The test is a substring match anywhere in the entry path. On a
                            // 64-bit OS every path containing Native32 is skipped, and on a 32-bit
                            // OS every path containing Native64 is skipped.
                            if (entry.FileName.Contains("Native32") && Environment.Is64BitOperatingSystem)
                                continue;

                            if (entry.FileName.Contains("Native64") && !Environment.Is64BitOperatingSystem)
                                continue;

                            WriteToLog('I', "Extracting file " + entry);
                            try
                            {
                                entry.Extract(currentWorkingDir);
                            }
                            catch (Exception ex)
                            {
                                // One failed entry does not stop the loop; the remaining entries
                                // are still extracted, but the XML update will be skipped.
                                extractFailed = true;
                                WriteToLog('W', ex.ToString());
                            }
                        }
                        zip.Dispose();

                        /**** Move native files *****/
                        if (Directory.Exists(Path.Combine(currentWorkingDir, "App", "Native64")))
                        {
                            MoveFolderContents(
                                Path.Combine(currentWorkingDir, "App", "Native64"),
                                Path.Combine(currentWorkingDir, "App"),
                                true
                            );
                        }

                        if (Directory.Exists(Path.Combine(currentWorkingDir, "App", "Native32")))
                        {
                            MoveFolderContents(
                                Path.Combine(currentWorkingDir, "App", "Native32"),
                                Path.Combine(currentWorkingDir, "App"),
                                true
                            );
                        }

                        try
                        {
                            // App\Pipeline is moved into the shared Pipeline folder, which was
                            // emptied earlier. A missing source folder or a clash is only logged.
                            String appdataAppPipelineDir = Path.Combine(currentWorkingDir, "App", "Pipeline");
                            String systemAppPipelineDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "MitaTo", "SyncCenter", "Pipeline");
                            MoveFolderContents(appdataAppPipelineDir, systemAppPipelineDir, true);
                        }
                        catch (Exception ex)
                        {
                            WriteToLog('W', ex.ToString());
                        }

                        /**** Update ModuleInfoStore.xml ****/
                        if (!extractFailed)
                        try
                        {
                            String installedModulesFile = Path.Combine(
                                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), 
                                "MitaTo",
                                "SyncCenter",
                                "ModuleInfoStore.xml"
                            );

                            System.Xml.XmlDocument installedModulesXml = new System.Xml.XmlDocument();
                            // With no resolver, external DTDs and entities are not fetched while
                            // the file loads.
                            installedModulesXml.XmlResolver = null;
                            installedModulesXml.Load(installedModulesFile);

                            foreach (System.Xml.XmlElement module in installedModulesXml.SelectNodes("//modules//module"))
                            {
                                // Parsing both sides as Guid makes the match ignore letter case
                                // and formatting. A module lacking a guid or updateAvailable
                                // attribute throws, which is logged as an error, and the file is
                                // then not saved.
                                Guid moduleidentifier = new Guid(module.Attributes["guid"].Value);

                                if (moduleidentifier == new Guid("483F90BF-77D0-4E10-AFD1-826CE46B5DB3"))
                                {
                                    module.Attributes["updateAvailable"].Value = "false";
                                    // Only the first matching module is changed.
                                    break;
                                }
                            }

                            // The file is rewritten even when no module matched.
                            installedModulesXml.Save(installedModulesFile);
                        }
                        catch (Exception ex)
                        {
                            WriteToLog('E', ex.Message + ":" + ex.StackTrace);
                        }
                    }


                }                               
                catch (Exception ex)
                {
                    WriteToLog('E', ex.Message + ":" + ex.StackTrace);
                }
                finally
                {
                    try
                    {
                        // Deleting the zip means a failed update is not retried on the next run; a
                        // new zip must be supplied.
                        File.Delete(updateFile);
                    }
                    catch (Exception ex)
                    {
                        WriteToLog('E', ex.Message + ":" + ex.StackTrace);
                    }
                }
            }

            WriteToLog('I', "App Updater completed");
        }

        /// <summary>
        /// Subfolders are moved first and top-level files second, each keeping its name under
        /// toFolder. For example, App\Native64\lib\a.dll becomes App\lib\a.dll. Directory.Move and
        /// File.Move throw when the destination already exists, and the source folder is deleted
        /// only if every move succeeded.
        /// </summary>
        private static void MoveFolderContents(String fromFolder, String toFolder, bool deleteSourceFolder)
        {
            WriteToLog('I', String.Format("Moving folder contents from [{0}] to [{1}]", fromFolder, toFolder));

            // Move out all folders
            foreach (String innerFolder in Directory.GetDirectories(fromFolder))
            {
                WriteToLog('I', String.Format("Moving: {0}", innerFolder));
                // Make a new destination folder Path
                String newFolder = Path.Combine(toFolder, Path.GetFileName(innerFolder));
                Directory.Move(innerFolder, newFolder);
            }

            // Move out all files
            foreach (String content in Directory.GetFiles(fromFolder))
            {
                WriteToLog('I', String.Format("Moving: {0}", content));
                String destFileName = Path.Combine(toFolder, Path.GetFileName(content));
                File.Move(@content, destFileName);
            }

            if (deleteSourceFolder)
            {
                WriteToLog('I', String.Format("Deleting: {0}", fromFolder));
                Directory.Delete(fromFolder, true);
            }
        }

        /// <summary>
        /// Recursively deletes each subfolder and then each top-level file, leaving the folder
        /// itself. It throws if the folder does not exist.
        /// </summary>
        private static void DeleteFolderContents(String folderName)
        {
            WriteToLog('I', String.Format("Deleting folder contents: {0}", folderName));

            foreach (String innerFolder in Directory.GetDirectories(folderName))
            {
                WriteToLog('I', String.Format("Deleting: {0}", innerFolder));
                Directory.Delete(innerFolder, true);
            }

            foreach (String file in Directory.GetFiles(folderName))
            {
                WriteToLog('I', String.Format("Deleting: {0}", file));
                File.Delete(file);
            }
        }

        private static void WriteToLog(char kind, String mess)
        {
            try
            {
                // The log folder is created on every call so the first write cannot fail for a
                // missing directory.
                String logFileDir = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),                    
                    "MitaTo",
                    "Logs");

                Directory.CreateDirectory(logFileDir);

                DateTime now = DateTime.Now;
                // Each line holds a zero-padded local timestamp, a tab, the kind letter in
                // brackets, a tab, and the message prefixed with "Exe: ".
                String outMess = String.Format(
                    "{0:0000}-{1:00}-{2:00} {3:00}:{4:00}:{5:00}\t[{6}]\t{7}",
                    now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second, kind,
                    "Exe: " + mess
                );

                System.Console.WriteLine(outMess);

                // The log file is opened in append mode and closed on every call, so each line is
                // on disk before the next step runs.
                System.IO.StreamWriter file = new System.IO.StreamWriter(Path.Combine(logFileDir, "SyncCenter.log"), true);
                file.WriteLine(outMess);
                file.Flush();
                file.Close();

            }
            catch (Exception)
            {
            }
        }
    }
}
