/*
 * Restores a SQL Server database through SMO from a backup file that may be wrapped in a zip
 * archive. The connection is opened during construction. RestoreExecute then runs the steps in
 * order: connection and permission checks, extracting the first .DTB entry into a sibling .DTZ
 * file, copying that file to a folder the server can read, verifying the backup and comparing its
 * version with the server's, ending sessions on the target database, relocating the data and log
 * files, and restoring. Failures found after the copy delete the working files before throwing.
 * Extraction and restore percentages go out through the Progress event.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Windows.Forms;
using Ionic.Zip;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using garsaTra.Logging;

namespace garsaTra.SMO
{
    public class Restore : DataConnection
    {
        /// <summary>
        /// Backing delegate for the Progress event, combined and removed by hand in the event
        /// accessors.
        /// </summary>
        private ProgressEventHandler _progressHandler;

        private string _restoreFrom = string.Empty;
        private string _restoreFromFileName = string.Empty;
        private string _restoreFromFileLocation = string.Empty;
        /// <summary>
        /// Name of the database to restore into. The base class is given an empty database name, so
        /// the connection is not tied to this database, which may not exist yet.
        /// </summary>
        private string _restoreDatabase = string.Empty;
        /// <summary>
        /// Extension of the backup path, including the dot. Unzip uses it to build the extracted
        /// file's name. The path must contain a dot, or LastIndexOf returns -1 and Substring
        /// throws.
        /// </summary>
        private string _restoreFromExt = string.Empty;


        /// <summary>
        /// Takes the full backup path and connects at once. A connection failure is thrown out of
        /// the constructor by InitializeClass.
        /// </summary>
        public Restore(string ApplicationName, string ServerName, bool ServerIntegratedSecurity,
            string ServerUserID, string UserPassword, string ServerDatabase, string RestoreFrom)
            : base(ApplicationName, ServerName, ServerIntegratedSecurity, ServerUserID, UserPassword, string.Empty)
        {
            _restoreDatabase = ServerDatabase;
            _restoreFrom = RestoreFrom;
            // Takes everything from the last dot to the end. For example, "D:\dumps\crm.zip" has
            // its last dot at index 12 and length 16, so Substring(12, 4) gives ".zip".
            _restoreFromExt = _restoreFrom.Substring(_restoreFrom.LastIndexOf("."), (_restoreFrom.Length - _restoreFrom.LastIndexOf(".")));

            InitializeClass();
        }

        /// <summary>
        /// Same as the other constructor, except the path is built from a folder and a file name.
        /// The extension is taken from the file name alone.
        /// </summary>
        public Restore(string ApplicationName, string ServerName, bool ServerIntegratedSecurity,
            string ServerUserID, string UserPassword, string ServerDatabase, string RestoreFromFileName,
            string RestoreFromFileLocation)
            : base(ApplicationName, ServerName, ServerIntegratedSecurity, ServerUserID, UserPassword, string.Empty)
        {
            _restoreDatabase = ServerDatabase;
            _restoreFromFileLocation = RestoreFromFileLocation;
            _restoreFromFileName = RestoreFromFileName;
            // RestoreExecute reads only this combined path. The folder and file-name fields are
            // kept just for the properties below.
            _restoreFrom = Path.Combine(_restoreFromFileLocation, _restoreFromFileName);
            _restoreFromExt = _restoreFromFileName.Substring(_restoreFromFileName.LastIndexOf("."),
                                                             (_restoreFromFileName.Length -
                                                              _restoreFromFileName.LastIndexOf(".")));

            InitializeClass();
        }
        #region Methods to retrieve arguments data

        /// <summary>
        /// Setting this after construction does not update the stored extension, which still comes
        /// from the constructor's argument.
        /// </summary>
        public string RestoreFrom
        {
            get { return _restoreFrom; }
            set { _restoreFrom = value; }
        }

        /// <summary>
        /// Changing the folder or the file name does not rebuild RestoreFrom. Set RestoreFrom
        /// itself to change what gets restored.
        /// </summary>
        public string RestoreFromFileLocation
        {
            get { return _restoreFromFileLocation; }
            set { _restoreFromFileLocation = value; }
        }

        public string RestoreFromFileName
        {
            get { return _restoreFromFileName; }
            set { _restoreFromFileName = value; }
        }

        #endregion

        /// <summary>
        /// A login in the sysadmin fixed server role passes at once. Any other login is looked up
        /// as a user of the target database under its Windows or SQL login name. It passes only
        /// with db_owner, db_backupoperator or sysadmin membership there, or server-level sysadmin.
        /// If the target database does not exist yet, a non-sysadmin login is denied.
        /// </summary>
        private bool RestoreUserPermissions()
        {
            RaiseStatusEvent("User Permissions Check", "User Permissions Check started. ");

            bool permission = false;
            string user = string.Empty;
            if (Server.ConnectionContext.IsInFixedServerRole(FixedServerRoles.SysAdmin))
            {
                permission = true;
            }
            else
            {
                if (IntegratedSecurity)
                {
                    user = WindowsUserID;
                }
                else
                {
                    user = UserID;
                }

                // For a non-sysadmin login there are no database roles to check until the database
                // exists.
                if (DatabaseExistsCheck(Server, _restoreDatabase))
                {
                    try
                    {
                        // If the lookup or any membership check throws, the catch only reports a
                        // status and the method returns false.
                        User u = Server.Databases[_restoreDatabase].Users[user];

                        if (u.IsMember("db_owner")
                            || u.IsMember("db_backupoperator")
                            || u.IsMember("sysadmin")
                            || Server.Logins[user].IsMember("sysadmin"))
                            permission = true;
                    }
                    catch
                    {
                        RaiseStatusEvent("Backup Permission Check",
                                 "User does not have permissions to execute database restore processes.");
                    }
                }
            }

            RaiseStatusEvent("User Permissions Check", "User Permissions Check completed.");

            return permission;
        }

        /// <summary>
        /// Copies the backup file to where the SQL Server service can open it and returns that path
        /// as the client sees it. For a network server this is a UNC path on the server's drive
        /// share. For a local server it is the common application data folder. The returned file is
        /// deleted by RestoreExecute once the restore is done or has failed.
        /// </summary>
        private string GetRestoreLocation(string localFile)
        {
            string runtimeBackupPath = string.Empty;
            string runtimeFile = string.Empty;

            RaiseStatusEvent("Get Restore Location", "Get Default Restore Location on server: {0}.", ServerInstanceName);

            // Only the bare file name is kept. The target folder is worked out below.
            FileInfo fi = new FileInfo(localFile);
            string fileName = fi.Name.ToString();
            fi = null;

            if (IsNetworkServer)
            {
                // The server's BACKUP folder is derived from master's DATA path. For example,
                // "C:\SQL\MSSQL\DATA" becomes "C:\SQL\MSSQL\BACKUP\", and with "crm.DTZ" appended
                // gives "C:\SQL\MSSQL\BACKUP\crm.DTZ". The whole path is upper-cased.
                runtimeBackupPath = Path.Combine(Server.Information.MasterDBPath.ToString().ToUpper().Replace("\\DATA", "\\BACKUP\\"), fileName);
                // Turns the server-local drive path into its administrative share. For example,
                // with instance name SRV the path above becomes
                // "\\SRV\C$\SQL\MSSQL\BACKUP\crm.DTZ".
                runtimeFile = @"\\" + ServerInstanceName + @"\" + runtimeBackupPath.Replace(":", "$");
            }
            else
            {
                runtimeBackupPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                runtimeFile = Path.Combine(runtimeBackupPath, fileName);
            }

            try
            {
                RaiseStatusEvent("Copy file.", "Copy restore file to restore location: {0} ", runtimeFile);
                // The copy is skipped when the source already is the target. A file with that
                // name that is already there is overwritten.
                if (runtimeFile.ToUpper() != localFile.ToUpper())
                    File.Copy(localFile, runtimeFile, true);
            }
            catch (UnauthorizedAccessException)
            {
                // If writing to the BACKUP folder is refused on a network server, the copy is
                // retried at the root of the same drive share. For a local server the denial is
                // swallowed here, and the File.Exists check below throws instead.
                if (IsNetworkServer)
                {
                    try
                    {
                        // Keeps everything up to the first "$" and adds the file name. For
                        // example, "\\SRV\C$\SQL\MSSQL\BACKUP\crm.DTZ" becomes "\\SRV\C$\crm.DTZ".
                        runtimeFile = runtimeFile.Substring(0, runtimeFile.IndexOf("$")) + "$\\" + fileName;

                        RaiseStatusEvent("Copy file.", "Copy restore file {0} to default restore location: {1} ", localFile, runtimeFile);
                        if (runtimeFile.ToUpper() != localFile.ToUpper())
                            File.Copy(localFile, runtimeFile, true);
                    }
                    catch
                    {
                        runtimeFile = string.Empty;
                        throw new Exception(String.Format("User does not have permissions to write files to the server: {0},",
                                                          ServerInstanceName));
                    }
                }
            }
            catch (Exception e)
            {
                // Any other copy failure is rethrown with the original message appended.
                runtimeFile = string.Empty;
                throw new Exception(string.Format("Copy Restore File to Default Restore Location failed. Restore failed. {0}.", e.Message));
            }

            // Confirms the file is really at the target. This also covers the case where the copy
            // was skipped because the source and target were the same path.
            if (File.Exists(runtimeFile))
            {
                RaiseStatusEvent("Get Restore Location", "Get Default Restore Location completed successfully. Location: {0}.",
                                 runtimeFile);
            }
            else
            {
                runtimeFile = string.Empty;
                throw new Exception(string.Format("Copy Restore File to Default Restore Location failed. Restore failed. "));
            }

            return runtimeFile;
        }

        /// <summary>
        /// Runs the whole restore and reports failure only by throwing. It must be called on an
        /// instance whose constructor succeeded. It can show a blocking Yes/No message box when the
        /// backup comes from an older server version.
        /// </summary>
        public void RestoreExecute()
        {
            bool runRestore = true;
            bool filecheck = false;
            string runtimeLocation = string.Empty;

            // The connection is checked first because every later step queries the server through
            // it.
            if ((Server == null) || (!Server.ConnectionContext.IsOpen))
            {
                Dispose();
                throw new Exception(String.Format("Connection to the server: {0} was lost or can not be established. Restore failed!", ServerName));
            }

            if (!RestoreUserPermissions())
            {
                Dispose();
                throw new Exception(String.Format("User does not have sufficient permissions on server: {0} to perform restore operation.", ServerName));
            }

            // Fully qualified, because this class is itself named Restore.
            Microsoft.SqlServer.Management.Smo.Restore restoreObject = new Microsoft.SqlServer.Management.Smo.Restore();
            BackupDeviceItem sqlBkupDevice = new BackupDeviceItem();

            // Unzip returns one of three things: the extracted .DTZ path, the original path when
            // the file is not a zip archive, or an empty string when the path is empty.
            string runtimeFile = Unzip(_restoreFrom);

            // If nothing was extracted or the file is missing, no copy happens. The empty location
            // then stops the restore below.
            if ((runtimeFile.Length > 0) && File.Exists(runtimeFile))
            {
                runtimeLocation = GetRestoreLocation(runtimeFile);
            }

            if (runtimeLocation.Length == 0)
            {
                runRestore = false;
                RaiseStatusEvent("File Copy", "Restore File Copy failed. Restore stopped.");
            }
            else
            {
                if (!(File.Exists(runtimeLocation)))
                    runRestore = false;
            }

            if (runRestore)
            {
                string locationBackupTemp = runtimeLocation;
                if (IsNetworkServer)
                {
                    // Turns the UNC path back into the path the server sees. For example,
                    // "\\SRV\C$\crm.DTZ" becomes "C:\crm.DTZ", because the server reads the device
                    // from its own disk.
                    locationBackupTemp = runtimeLocation.Replace(@"\\" + ServerInstanceName + @"\", "").Replace(@"$", ":");
                }

                RaiseStatusEvent("Settings", "Apply Restore Settings.");
                // With recovery on, the database is usable as soon as the restore ends.
                restoreObject.NoRecovery = false;
                restoreObject.Database = _restoreDatabase;
                restoreObject.Action = RestoreActionType.Database;

                //Set Replace database to override existing database with
                //new restored database
                restoreObject.ReplaceDatabase = true;

                //Set the device for the restore operation
                sqlBkupDevice.DeviceType = DeviceType.File;
                sqlBkupDevice.Name = locationBackupTemp;
                restoreObject.Devices.Add(sqlBkupDevice);

                // A missing target database is created empty first. The active-connection check
                // later reads Server.Databases by this name, so the database is present there by
                // then.
                if (!(DatabaseExistsCheck(Server, _restoreDatabase)))
                {
                    RaiseStatusEvent("Create new db", "Create database: {0} on the server: {1} ", _restoreDatabase, Server.ToString());
                    Database db;

                    db = new Database(Server, _restoreDatabase);

                    try
                    {
                        db.Create();
                    }
                    catch (Exception ex)
                    {
                        // The inner exception's message is preferred because it usually carries
                        // the server's own error text.
                        string errorMsg = ex.Message;
                        if (ex.InnerException != null)
                            errorMsg = ex.InnerException.Message;

                        WorkingFilesCleanup(runtimeLocation, runtimeFile);
                        throw new Exception(String.Format("Create database: {0} failed. {1}.", _restoreDatabase, errorMsg));
                    }
                    finally { db = null; }
                }

                RaiseStatusEvent("Backup file check", "Backup device integrity check.");
                string vMsg = string.Empty;

                // Checks that the server can read the backup device. Any verify failure is
                // reported with the same newer-version message.
                filecheck = restoreObject.SqlVerify(Server, out vMsg);

                string strMsg = "";
                if (!(filecheck))
                {
                    strMsg = string.Format(
                        "The database backup you selected is from a newer version of SQL Server.\nYou can not continue.");

                    WorkingFilesCleanup(runtimeLocation, runtimeFile);
                    throw new Exception(strMsg);
                }

                // Reads the backup header. Only the first row's version columns are used.
                DataTable dt = restoreObject.ReadBackupHeader(Server);

                string DatabaseVersion = String.Format("{0}.{1}.{2}",
                                                dt.Rows[0]["SoftwareVersionMajor"].ToString(),
                                                dt.Rows[0]["SoftwareVersionMinor"].ToString(),
                                                dt.Rows[0]["SoftwareVersionBuild"].ToString());

                Log.Verbose("Backup File Database Version: {0}", DatabaseVersion);

                // Compares major versions. An equal version goes on without asking. A newer or
                // missing version throws. An older one, for example backup 10 on server 11, asks
                // the user, and any answer but Yes cleans up and throws "Restore Canceled".
                if (dt.Rows[0]["SoftwareVersionMajor"].ToString() == "" ||
                    Convert.ToInt32(dt.Rows[0]["SoftwareVersionMajor"].ToString()) != Server.VersionMajor)
                {
                    if (dt.Rows[0]["SoftwareVersionMajor"].ToString() == "" ||
                        Convert.ToInt32(dt.Rows[0]["SoftwareVersionMajor"].ToString()) > Server.VersionMajor)
                    {
                        strMsg =
                            string.Format(
                                "The database backup you selected is from a newer version of SQL Server.\nYou can not continue.");

                        WorkingFilesCleanup(runtimeLocation, runtimeFile);
                        throw new Exception(strMsg);
                    }
                    
                    // The message warns that the database cannot be taken back to the older server
                    // afterwards, because the restore upgrades it to the server's version.
                    strMsg = string.Format(
                        "You are about to restore a {0} database to a {1} server.\nYou will not be able to backup this database and restore it to a {0} server after this operation!\nDo you wish to continue?",
                        garsaTra.SMO.Common.PrettySQLServerVersion(DatabaseVersion, false),
                        garsaTra.SMO.Common.PrettySQLServerVersion(Server.VersionString, false));


                    if (MessageBox.Show(strMsg, "Restore Database",
                              MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
                    {
                        WorkingFilesCleanup(runtimeLocation, runtimeFile);
                        throw new Exception("Restore Canceled");
                    }
                }
            }

            if (runRestore)
            {
                restoreObject.Information += new ServerMessageEventHandler(_restore_Information);

                // RESTORE needs exclusive use of the database, so any open sessions on it are
                // ended first.
                if (Server.Databases[_restoreDatabase].ActiveConnections > 0)
                {
                    try
                    {
                        Server.KillAllProcesses(_restoreDatabase);
                    }
                    catch (Exception ex)
                    {
                        runRestore = false;

                        WorkingFilesCleanup(runtimeLocation, runtimeFile);
                        throw new Exception(String.Format("Database Active Connections: unable to close active connections. {0}", ex.Message));
                    }
                }
            }

            if (runRestore)
            {
                restoreObject.PercentComplete += new PercentCompleteEventHandler(_restore_PercentComplete);
                
                // The backup's file list, read by column position: column 0 is the logical name
                // and column 2 is the type, "D" for data and "L" for log. If there are several
                // files of a type, only the last one is kept, so only one data file and one log
                // file are relocated.
                DataTable dtFiles = restoreObject.ReadFileList(Server);
                string LogicalMDF = string.Empty;
                string LogicalLDF = string.Empty;

                for (int i = 0; i <= dtFiles.Rows.Count - 1; i++)
                {
                    switch (dtFiles.Rows[i][2].ToString())
                    {
                        case "D":
                            LogicalMDF = dtFiles.Rows[i][0].ToString();
                            break;
                        case "L":
                            LogicalLDF = dtFiles.Rows[i][0].ToString();
                            break;
                    }
                }
                dtFiles.Dispose();
                dtFiles = null;


                // The data file goes next to master's primary file, named after the target
                // database. The database name is appended straight to what GetPrimaryFile returns.
                string PhysicalMDF = GetPrimaryFile("master") + _restoreDatabase + ".mdf";
                // Swaps the last four characters. For example, "...\DATA\crm.mdf" becomes
                // "...\DATA\crm.ldf".
                string PhysicalLDF = PhysicalMDF.Substring(0, PhysicalMDF.Length - 4) + ".ldf";

                restoreObject.RelocateFiles.Add(new RelocateFile(LogicalMDF, PhysicalMDF));
                restoreObject.RelocateFiles.Add(new RelocateFile(LogicalLDF, PhysicalLDF));

                RaiseStatusEvent("Restore begin", "Restore Process started.");
                try
                {
                    // Runs synchronously. The PercentComplete and Information handlers attached
                    // above fire during this call.
                    restoreObject.SqlRestore(Server);

                    RaiseStatusEvent("Restore Completed", "Restore completed successfully.");
                }
                catch (SmoException ex)
                {
                    // Only SmoException is wrapped here. Other exceptions pass through unchanged,
                    // and the finally block still runs for both.
                    WorkingFilesCleanup(runtimeLocation, runtimeFile);
                    throw new Exception(string.Format("Restore database: {0} failed. {1}", _restoreDatabase, ex.Message));
                }
                finally
                {
                    // Runs whether the restore succeeded or failed, so the copied backup never
                    // stays behind. After an SmoException, these deletions repeat what
                    // WorkingFilesCleanup already did.
                    if (garsaTra.SMO.Common.FileCleanup(runtimeLocation))
                        RaiseStatusEvent("Delete Temporary File", "Delete Temporary Restore file successful.");
                    else
                        RaiseStatusEvent("Delete Temporary File", "Delete Temporary Restore file failed.");

                    // The extracted file is deleted only when it differs from the user's source.
                    // When Unzip returned the original path for a file that is not a zip, that
                    // file is kept.
                    if (((runtimeFile != null) && (runtimeFile.Length > 0)) && (runtimeFile != _restoreFrom))
                        if (garsaTra.SMO.Common.FileCleanup(runtimeFile))
                            RaiseStatusEvent("Delete Extract File", "Delete extract file successful.");
                        else
                            RaiseStatusEvent("Delete Extract File", "Delete extract file failed.");
                }
            }
            else
            {
                // Reached when the copy failed or the copied file is missing.
                WorkingFilesCleanup(runtimeLocation, runtimeFile);

                RaiseStatusEvent("Restore Database", "Restore Database failed.");
                throw new Exception(string.Format("Restore database: {0} failed.", _restoreDatabase));
            }

            sqlBkupDevice = null;
        }

        /// <summary>
        /// Deletes the copied backup and the extracted file. The same source-path check as the
        /// finally block keeps the user's original file.
        /// </summary>
        private void WorkingFilesCleanup(string RestoreLocation, string UnzipFile)
        {
            garsaTra.SMO.Common.FileCleanup(RestoreLocation);

            if (((UnzipFile != null) && (UnzipFile.Length > 0)) && (UnzipFile != _restoreFrom))
                garsaTra.SMO.Common.FileCleanup(UnzipFile);
        }

        /// <summary>
        /// Extracts the first entry ending in .DTB, ignoring case, into a sibling file with a .DTZ
        /// extension, and returns that file's path. For example, "D:\dumps\crm.zip" gives
        /// "D:\dumps\crm.DTZ". If the input is not a zip archive, ZipFile.Read throws ZipException
        /// and the input path is returned unchanged, so it is treated as a plain backup.
        /// </summary>
        private string Unzip(string file)
        {
            string response = string.Empty;

            if ((file != null) && (file.Length > 0))
            {
                FileInfo fi = new FileInfo(file);
                string fileName = fi.Name.Trim();
                string fileLocation = fi.DirectoryName;
                string unZipFile = Path.Combine(fileLocation, fileName.Replace(_restoreFromExt, ".DTZ"));

                try
                {
                    using (ZipFile zip = ZipFile.Read(file))
                    {
                        zip.ZipError += new EventHandler<ZipErrorEventArgs>(zip_ZipError);
                        zip.ExtractProgress += new EventHandler<ExtractProgressEventArgs>(zip_ExtractProgress);

                        // The target file is created before the entries are scanned. If the
                        // archive has no .DTB entry, the file stays empty and its path is still
                        // returned. SqlVerify then rejects it later.
                        using (FileStream s = new FileStream(unZipFile, FileMode.Create, FileAccess.Write, FileShare.None))
                        {
                            foreach (ZipEntry zEntry in zip)
                            {
                                if (zEntry.FileName.EndsWith(".DTB", StringComparison.CurrentCultureIgnoreCase))
                                {
                                    zEntry.Extract(s);
                                    // Only one entry is written into the stream, so later .DTB
                                    // entries are ignored.
                                    break;
                                }
                            }
                        }
                    }
                    response = unZipFile;
                }
                catch (ZipException)
                {
                    response = file;
                }
                catch (Exception ex)
                {
                    response = string.Empty;
                    throw new Exception(string.Format("Extract .DTB file from: {0} failed. {1}", file, ex.Message));
                }
            }

            return response;
        }

        /// <summary>
        /// Turns extraction byte counts into a percentage. For example, 512 of 2048 bytes gives
        /// 51200 / 2048 = 25. The zero-total check avoids dividing by zero.
        /// </summary>
        void zip_ExtractProgress(object sender, ExtractProgressEventArgs e)
        {
            int percentComplete = 0;

            if (e.TotalBytesToTransfer != 0)
                percentComplete = (int) Decimal.Truncate((e.BytesTransferred*100)/e.TotalBytesToTransfer);

            RaiseProgressEvent(percentComplete, "Extracting");
        }

        /// <summary>
        /// Zip errors are logged only. What happens next is decided by the exception handling in
        /// Unzip.
        /// </summary>
        void zip_ZipError(object sender, ZipErrorEventArgs e)
        {
            Log.Error(e.Exception);
        }

        /// <summary>
        /// Opens the connection. If that fails, the connection is closed and the instance disposed,
        /// then a plain Exception is thrown with the cause's message. The constructor therefore
        /// fails and no instance is handed back.
        /// </summary>
        private void InitializeClass()
        {
            try
            {
                Connect();
            }
            catch (SmoException ex)
            {
                Disconnect();
                Dispose();

                throw new Exception(String.Format("Connection to the server failed. Restore failed. {0}", ex.Message));
            }
            catch (Exception ex)
            {
                Disconnect();
                Dispose();

                throw new Exception(String.Format("Connection to the server failed. Restore failed. {0}", ex.Message));
            }
        }

        #region Server publisher Events

        private void ConnectionContext_ServerMessage(object sender, ServerMessageEventArgs e)
        {
            RaiseStatusEvent("Server Message:", e.ToString());
        }

        private void ConnectionContext_InfoMessage(object sender, SqlInfoMessageEventArgs e)
        {
            RaiseStatusEvent("Server Message:", e.Message.ToString());
        }

        /// <summary>
        /// Attached to the SMO restore object only after all checks pass, so server messages from
        /// the restore itself show up as status messages.
        /// </summary>
        private void _restore_Information(object sender, ServerMessageEventArgs e)
        {
            RaiseStatusEvent("Restore Message:", e.ToString());
        }

        private void _restore_PercentComplete(object sender, PercentCompleteEventArgs e)
        {
            RaiseProgressEvent(e.Percent, "Restore process");
        }

        #endregion

        #region Event code

        /// <summary>
        /// Calls subscribers synchronously on the thread doing the extraction or restore. When
        /// there are no subscribers, the event args are built and then dropped.
        /// </summary>
        private void RaiseProgressEvent(int percent, string message)
        {
            ProgressEventArgs evt = new ProgressEventArgs(percent, message);
            if (_progressHandler != null)
                _progressHandler(this, evt);
        }

        /// <summary>
        /// Explicit accessors, so subscriptions are stored in _progressHandler, which
        /// RaiseProgressEvent invokes.
        /// </summary>
        public event ProgressEventHandler Progress
        {
            add
            {
                _progressHandler = (ProgressEventHandler)System.Delegate.Combine(_progressHandler, value);
            }
            remove
            {
                _progressHandler = (ProgressEventHandler)System.Delegate.Remove(_progressHandler, value);
            }
        }

        #endregion
    }
}
