/*
 * Runs a full SQL Server database backup through SMO on the connection inherited from
 * DataConnection, then tries to bring the resulting .DTB file to a requested local folder and
 * compress it. The constructors that take connection settings connect at once through
 * InitializeClass. BackupExecute then checks the connection, the database and the user's roles,
 * builds the SMO backup, names the file from the database name and a timestamp, and places it with
 * GetBackupDefaultLocation. After the backup, GetLocalFile picks the destination, a failed move
 * can fall back to BackupFileMoveDialog, and Zip replaces the file with a zip archive under the
 * same name. SMO percent, server messages and zip progress are forwarded as Progress and status
 * events, while fallbacks are shown in message boxes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;


using Ionic.Zip;
using garsaTra.Logging;


namespace garsaTra.SMO
{
    /// <summary>
    /// Backup of a SQL Server Database 
    /// </summary>
    public class Backup : DataConnection, IStatus
    {
        /// <summary>
        /// Requested name of the local copy; when empty, GetLocalFile keeps the name the file has
        /// on the server. BackupExecute rewrites it with the server version before it is used.
        /// </summary>
        private string _backupFileName = string.Empty;
        /// <summary>
        /// Local folder the backup is moved to; when empty, GetLocalFile returns the server
        /// location and no move is attempted.
        /// </summary>
        private string _backupFilePath = string.Empty;

        /// <summary>
        /// Constructor
        /// </summary>
        public Backup() : base()
        {

        }


        /// <summary>
        /// Constractor
        /// </summary>
        public Backup(string Application,string ServerName, bool ServerIntegratedSecurity, string ServerUserID, string UserPassword, string ServerDatabase, string BackupFilePath, string BackupFileName) : base(Application, ServerName, ServerIntegratedSecurity, ServerUserID, UserPassword, ServerDatabase)
        {

            _backupFilePath = BackupFilePath;
            _backupFileName = BackupFileName;

            // Connects during construction; a failed connection disconnects, disposes and throws,
            // so the caller never receives an instance from a failed connect.
            InitializeClass();

        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ServerName">Server connectio name</param>
        /// <param name="ServerIntegratedSecurity">Server integrated security</param>
        /// <param name="ServerUserID">Server user ID</param>
        /// <param name="UserPassword">User password</param>
        /// <param name="ServerDatabase">Server database</param>
        /// <param name="BackupFilePath">Backup file path</param>
        public Backup(string Application, string ServerName, bool ServerIntegratedSecurity, string ServerUserID, string UserPassword, string ServerDatabase, string BackupFilePath) : base(Application, ServerName, ServerIntegratedSecurity, ServerUserID, UserPassword, ServerDatabase)
        {

            _backupFilePath = BackupFilePath;
           
            // Same connection step as the other overload; the file name stays empty, so a moved
            // file keeps its server-side name.
            InitializeClass();
        }

        /// <summary>
        /// Backup File path
        /// </summary>
        public string BackupFilePath
        {
            get
            {
                return _backupFilePath;
            }
            set
            {
                // Read only when BackupExecute calls GetLocalFile, so a value set after
                // construction still applies to the next backup.
                _backupFilePath = value;
            }
        }

        /// <summary>
        /// Backup File Name
        /// </summary>
        public string BackupFileName
        {
            get
            {
                return _backupFileName;
            }
            set
            {
                // After BackupExecute runs with a non-empty name, the field holds the
                // version-suffixed name, which this property then returns.
                _backupFileName = value;
            }
        }


        /// <summary>
        /// Checks the user permission for backup operation
        /// </summary>
        /// <returns>True of user has permissions to perform backup operation, otherwise false</returns>
        private bool BackupUserPermissions()
        {          
            //'Determine if the user: has rights to perform a backup;
            //'db_owner or db_backupoperator on the Database.
            //'Check if sysadmin on the instance.                


            this.RaiseStatusEvent("User Permissions Check", "User Permissions Check started.");

            // Starts as denied; only a matching role below turns it on.
            bool permissionGranted = false;
            string userName = string.Empty;

            #region

            //
            // some server logins are able to perform a backup operation
            //
            if (base.Server.ConnectionContext.IsInFixedServerRole(FixedServerRoles.SysAdmin))
            {
                // A sysadmin login may back up any database, so the database user lookup is
                // skipped.
                permissionGranted = true;
            }
            else
            {

                //'Get UserName
                if (this.IntegratedSecurity)
                {
                    // Integrated security looks the user up by the Windows account name, SQL
                    // authentication by the login ID.
                    userName = this.WindowsUserID;
                }
                else
                {
                    userName = this.UserID;
                }

                //'Get Hard Permissions, Users have been Assigned To Db_Owner Or Db_BackupOperator
                try
                {
                    // Any exception while looking up the database user, its roles or the login
                    // lands in the catch, which leaves permission denied.
                    User sqlUser = this.Server.Databases[this.DatabaseName].Users[userName];

                    //'Show the Login has Db_Owner or Db_BackupOperator
                    if (sqlUser.IsMember("db_owner") || sqlUser.IsMember("db_backupoperator") || sqlUser.IsMember("sysadmin") || this.Server.Logins[userName].IsMember("sysadmin"))
                    {
                        // Membership in any one of the listed roles is enough; the || chain stops
                        // at the first true check.
                        permissionGranted = true;
                    }

                    userName = null;
                }
                catch
                {
                    // userName still holds the looked-up name here, since it is cleared only after
                    // the role checks complete.
                    RaiseStatusEvent("Backup Permission Check", string.Format("User: {0} does not have permissions to perform backup operations.", userName));
                }

            }

            #endregion


            RaiseStatusEvent("User Premissions Check", "User Permissions Check completed.");

            return permissionGranted;
        }



        /// <summary>
        /// Returns backup default destination
        /// </summary>
        /// <param name="fileName">backup file name extension .DTB</param>
        /// <returns>Backup file path and file name</returns>
        public string GetBackupDefaultLocation(string fileName)
        {
            string backupPath = string.Empty;

            RaiseStatusEvent("Get Backup Default location", "Get Backup Default location started.");

            try
            {

                RaiseStatusEvent("Server name", "Server name: {0}", this.ServerInstanceName);
               
                // Network servers use the backup folder beside the SQL Server data directory. 
                if (this.IsNetworkServer)
                {
                    // The whole master path is upper-cased, then \DATA becomes \BACKUP\; for
                    // example C:\SQL\MSSQL\DATA turns into C:\SQL\MSSQL\BACKUP\. The path is as
                    // the server sees it, which is why BackupExecute later rewrites it as an admin
                    // share path.
                    backupPath = this.Server.Information.MasterDBPath.ToString().ToUpper().Replace(@"\DATA", @"\BACKUP\");

                    backupPath = Path.Combine(backupPath, fileName);

                    RaiseStatusEvent("Network location", "Network location: {0}", backupPath);
                }
                else
                {
                    // A local server writes under CommonApplicationData\MitaTo on this machine.
                    backupPath = Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData), @"MitaTo");
                    backupPath = Path.Combine(backupPath, fileName);

                    RaiseStatusEvent("Local location", "local location: {0}", backupPath);
                }

            }
            catch
            {

                // Any exception above falls back to the server's root directory plus the file
                // name, for example D:\MSSQL with MyDb.DTB gives D:\MSSQL\MyDb.DTB.
                backupPath = this.Server.Information.RootDirectory.ToString();

                backupPath = Path.Combine(backupPath, fileName);

                RaiseStatusEvent("Catch location", "Catch location: {0}", backupPath);
            }

            RaiseStatusEvent("Get Backup Default location", "Get Backup Default location completed.");

            return backupPath;
        }


        /// <summary>
        /// Execute Full Backup
        /// </summary>
        /// <returns></returns>
        public string BackupExecute()
        {
            // Stays empty unless a branch below sets it, for example when a network backup is left
            // on the server or the file cannot be seen from this machine.
            string backupResult = string.Empty;
            string backupFileLocation = string.Empty;
            string backupFile = string.Empty;

            // Each precondition below disposes this instance before throwing, so a failed check
            // leaves it disposed.
            if (this.Server == null || this.Server.ConnectionContext.IsOpen == false)
            {
                this.Dispose();
                throw new Exception(string.Format("Connection to the server: {0} can not be establish or was lost, backup failed!", base.ServerName));
            }

            if (this.DatabaseExists == false)
            {
                this.Dispose();
                throw new Exception(string.Format("Database: {0} does not exists on server: {1}, backup failed!", base.Database, base.ServerName));
            }

            // Validate user permissions
            if (this.BackupUserPermissions() == false)
            {
                this.Dispose();
                throw new Exception(string.Format("User does not have sufficient permissions on server: {0} to perform backup operation.", base.ServerName));
            }
            else
            {

                // The SMO Backup type is fully qualified because this class is also named Backup.
                Microsoft.SqlServer.Management.Smo.Backup fullBackupObject = new Microsoft.SqlServer.Management.Smo.Backup();

                // Server messages arriving during the backup are forwarded as status events by
                // ConnectionContext_ServerMessage.
                this.Server.ConnectionContext.ServerMessage += new ServerMessageEventHandler(ConnectionContext_ServerMessage);

                this.RaiseStatusEvent("Backup settings", "Apply backup settings.");

                // A full database backup: Action is Database and Incremental is false; Checksum
                // asks the server to verify page checksums while writing.
                fullBackupObject.Action = Microsoft.SqlServer.Management.Smo.BackupActionType.Database;
                fullBackupObject.BackupSetDescription = string.Format("Full Backup of {0}.", Database);
                fullBackupObject.BackupSetName = string.Format("Backup_{0}", Database.ToString().Trim());
                fullBackupObject.Database = this.DatabaseName;
                fullBackupObject.Incremental = false;
                fullBackupObject.Checksum = true;
                fullBackupObject.LogTruncation = Microsoft.SqlServer.Management.Smo.BackupTruncateLogType.TruncateOnly;
                fullBackupObject.NoRecovery = true;

                string dbName = this.DatabaseName;

                // Builds the server-side file name: non-word characters are stripped, then an
                // underscore, a local timestamp in yyyyMMddTHHmm form and .DTB are appended, so
                // My-Db becomes MyDb_ followed by the timestamp and .DTB.
                dbName = System.Text.RegularExpressions.Regex.Replace(dbName, @"[^\w]", "") + "_" + System.DateTime.Now.ToString("yyyyMMddTHHmm") + ".DTB";


                // The ".DTB" extension is stripped and the server version appended. For example,
                // "Daily.DTB" on version "11.0.2100.60" becomes "Daily_11.0.2100.60.DTB". An
                // empty name stays empty, so GetLocalFile then uses the server file's name.
                if (!string.IsNullOrEmpty(_backupFileName))
                    _backupFileName = string.Format("{0}_{1}.DTB", _backupFileName.Replace(".DTB", ""), this.Server.VersionString);


                // The device path is the server's view of the location, not necessarily reachable
                // from this machine.
                backupFileLocation = GetBackupDefaultLocation(dbName);

                BackupDeviceItem _BackupFile = new BackupDeviceItem(backupFileLocation, DeviceType.File);
                // The device is removed again in the finally block, whatever the outcome.
                fullBackupObject.Devices.Add(_BackupFile);


                try
                {
                    //
                    //
                    // Start the backup progress logic
                    //
                    // *************************************************************
                    //
                    fullBackupObject.PercentComplete += new PercentCompleteEventHandler(_backup_PercentComplete);

                    //Start the Backup operation
                    this.RaiseStatusEvent("Backup Start", "Start Backup operation: {0}. ", this.Server);

                    // SqlBackup runs synchronously; PercentComplete events reach
                    // _backup_PercentComplete while it runs, and a failure is caught below as
                    // SmoException or Exception.
                    fullBackupObject.SqlBackup(this.Server);

                    // Without local power-user rights a network backup is not copied; only a
                    // status event reports where it is, and backupResult stays empty.
                    if (IsWindowsPowerUser() == false && this.IsNetworkServer)
                    {
                        RaiseStatusEvent("Backup", string.Format("The database was successfully backed up, but the application was unable to copy it locally. The backup is located here: {0}.", backupFileLocation));
                    }
                    else
                    {

                        //
                        //
                        // at this point we should have a .DTB backup generated on the server
                        //
                        // if database is located on the local machine we try to move the database to the expected location
                        // if However database is located on a network share the file is already at its expected location.
                        //
                        // If a user has insufficient right ( not having admin right on the local machine ) the 
                        // we end up with an exception. UI should be displayed to request a different location
                        // as this is where backup currently exists
                        //
                        //
                        // *************************************************************
                        //


                        // [UNC]{$}
                        if (IsNetworkServer)
                        {
                            // Turns the server's local path into an administrative share, for
                            // example server SRV with D:\SQL\BACKUP\MyDb.DTB becomes
                            // \\SRV\D$\SQL\BACKUP\MyDb.DTB.
                            backupFileLocation = string.Format(@"\\{0}\{1}", ServerInstanceName, backupFileLocation.Replace(":", "$"));
                        }


                        // If the file cannot be seen from here, nothing is moved or compressed and
                        // the method returns an empty result.
                        if (File.Exists(backupFileLocation))
                        {
                            RaiseStatusEvent("Backup File generated", "Backup File: {0} generated.", backupFileLocation);

                            // GetLocalFile picks the destination from BackupFilePath and
                            // BackupFileName; it returns the same path when no folder was
                            // requested.
                            backupFile = GetLocalFile(backupFileLocation);

                            bool BackupFileObtained = false;



                            // Equal paths mean no move was requested, so the file is used where it
                            // is.
                            if (backupFileLocation != backupFile)
                            {
                                try
                                {

                                    if (File.Exists(backupFile))
                                    {
                                        // backup already exists delete it before moving
                                        File.Delete(backupFile);
                                    }

                                    // File.Move throws if the destination exists, which is why any
                                    // earlier copy was deleted first; the move takes the file away
                                    // from the server location.
                                    File.Move(backupFileLocation, backupFile);

                                    BackupFileObtained = true;

                                    RaiseStatusEvent("Backup Requested file generated", "Backup Requested file generated: {0}.", backupFile);


                                }
                                catch (UnauthorizedAccessException ex)
                                {
                                    //
                                    // Show box and request new location 
                                    //
                                    RaiseStatusEvent("File move", string.Format("File move dialog display due to the error: {0}.", ex.Message));

                                    // The dialog starts with the server path in both boxes; the
                                    // user can browse to a copy of the backup reachable from this
                                    // machine.
                                    using (BackupFileMoveDialog movedialog = new BackupFileMoveDialog(ServerInstanceName, true, backupFileLocation))
                                    {
                                        if (movedialog.ShowDialog() == DialogResult.OK)
                                        {
                                            try
                                            {
                                                // Moves the picked file to the requested
                                                // destination; on failure the warning names the
                                                // server location instead.
                                                File.Move(movedialog.File, backupFile);
                                                BackupFileObtained = true;
                                            }
                                            catch
                                            {
                                                backupResult = backupFileLocation;

                                                System.Windows.Forms.MessageBox.Show(string.Format("The database was successfully backed up, but the application was unable to copy it locally. The backup is located here: {0}.", backupResult), "Backup Database", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                                            }


                                            // When the move failed but the picked file still
                                            // exists, that file itself becomes the backup to
                                            // compress, overriding the server path set in the
                                            // catch.
                                            if (File.Exists(movedialog.File))
                                            {
                                                backupFile = movedialog.File.ToString();
                                                BackupFileObtained = true;
                                                backupResult = movedialog.File;
                                            }

                                        }
                                    }

                                }
                                catch (Exception ex)
                                {
                                    // Any other move failure keeps the file on the server;
                                    // BackupFileObtained stays false, so the not-verified warning
                                    // below is shown as well.
                                    backupResult = backupFileLocation;

                                    System.Windows.Forms.MessageBox.Show(string.Format("The database was successfully backed up, but the application was unable to copy it locally due to:\r\n{0}.\r\n\r\nThe backup is located here:\r\n{1}.", ex.Message.Trim(), backupResult), "Backup Database", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                                    RaiseStatusEvent("Move file exception", string.Format("The database was successfully backed up, but the application was unable to copy it locally. The backup is located here: {0}.", backupResult));
                                }
                            }
                            else
                            {
                                // request is not to relocated file
                                BackupFileObtained = true;
                            }


                            // Compression runs only on a file that reached its destination or was
                            // left in place because no move was requested.
                            if (BackupFileObtained)
                            {

                                //
                                // Compression rountine
                                //

                                FileInfo bkFileInfo = new FileInfo(backupFile);

                                // allow the file to be compressed only if it does not exceed the compress limit
                                if (bkFileInfo.Length <= 3848290697216) //3.5 TB
                                {

                                    //Compression routine for the backup file
                                    string compressedFile = backupFile;

                                    // Zip runs inside this try, so an exception it throws is
                                    // handled by the compression catch blocks below.
                                    try
                                    {
                                        // Zip writes the archive beside the file, deletes the
                                        // original and renames the archive to the original name,
                                        // so the returned path equals backupFile but now holds a
                                        // zip archive.
                                        compressedFile = Zip(backupFile);

                                        // Zip returns an empty string only for an empty path, so
                                        // this length check is on the returned path, not the file
                                        // size.
                                        if (compressedFile.Length > 0)
                                        {

                                            RaiseStatusEvent("Compression", "Compression of: {0} successfully completed.", compressedFile);

                                            backupResult = compressedFile;

                                        }
                                        else
                                        {
                                            RaiseStatusEvent("Compression", "Compression of: {0} failed.", compressedFile);

                                            MessageBox.Show(string.Format("Database was successfully completed but compression of the file failed.\r\n\r\nUncompressed file location: {0}.", backupFile), "Backup Database", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                                            backupResult = backupFile;
                                        }

                                    }
                                    catch (Ionic.Zip.ZipException sx)
                                    {
                                        // Each compression failure falls back to reporting the
                                        // uncompressed backup file as the result.
                                        RaiseStatusEvent("Compression", "Compression of: {0} failed. {1}", compressedFile, sx.Message);
                                        MessageBox.Show(string.Format("Database was successfully completed but compression of the file failed.\r\n\r\nUncompressed file location: {0}.", backupFile), "Backup Database", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                                        backupResult = backupFile;

                                    }
                                    catch (Exception ex)
                                    {
                                        RaiseStatusEvent("Compression", "Compression of: {0} failed. {1}", compressedFile, ex.Message);
                                        MessageBox.Show(string.Format("Database was successfully completed but compression of the file failed.\r\n\r\nUncompressed file location: {0}.", backupFile), "Backup Database", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                                        backupResult = backupFile;

                                    }

                                }
                                else
                                {
                                    // The file is larger than 3.5 × 1024^4 bytes, so it is
                                    // returned uncompressed.
                                    RaiseStatusEvent("Compression", "Compression was not applied to: {0}. File exceeds 4GB size limit. {1}", backupFile);


                                    MessageBox.Show(string.Format("Database was successfully completed file was not compressed.\r\n\r\nUncompressed file location: {0}.", backupFile), "Backup Database", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                                    backupResult = backupFile;
                                }

                            }
                            else
                            {
                                // Nothing was obtained locally; the warning gives the server-side
                                // location where the backup should be.
                                fullBackupObject.Devices.Remove(_BackupFile);

                                RaiseStatusEvent("Backup", string.Format("There were no errors during the backup processes; however we are not able to verify the existence of the backup file on the server due to security.", this.Server));


                                MessageBox.Show(string.Format("There were no errors during the backup processes; however we are not able to verify the existence of the backup file on the server due to security.\r\n\r\nThe backup of database: {0} should be located on the server in this directory:\r\n{1}.", this.Database, backupFileLocation), "Backup Database", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                            }
                        }
                    }

                }
                catch (SmoException sx)
                {
                    // Abort asks SMO to stop the operation before this instance is disposed; the
                    // exception is rethrown wrapped with the SMO message.
                    fullBackupObject.Abort();
                    this.Dispose();

                    this.RaiseStatusEvent("Backup", string.Format("Backup for server: {0} failed.", this.Server));

                    throw new Exception(string.Format("Backup for server: {0} failed. {1}", this.Server, sx.Message));                    
                }
                catch (Exception ex)
                {
                    // Same handling for non-SMO failures, including any from the post-backup file
                    // handling that were not caught there.
                    fullBackupObject.Abort();
                    this.Dispose();

                    this.RaiseStatusEvent("Backup", string.Format("Backup for server: {0} failed.", this.Server));

                    throw new Exception(string.Format("Backup for server: {0} failed. {1}", this.Server,ex.Message));
                }
                finally
                {
                    // Runs on success and failure so the device item is not left attached to the
                    // SMO backup object.
                    fullBackupObject.Devices.Remove(_BackupFile);
                }

            }

            // Either the final local or compressed path, the server path after a failed move, the
            // picked file from the dialog, or empty.
            return backupResult;
        }




        /// <summary>
        /// Zip file
        /// </summary>
        /// <param name="file">File to be zipped</param>
        /// <returns>Returns the path of the zipped file, empty if no file was given</returns>
        string Zip(string file)
        {
            // Empty is returned when no path is given, which BackupExecute treats as a failed
            // compression.
            string result = string.Empty;

            if (file != null && file.Length > 0)
            {

                FileInfo fileInfo = new FileInfo(file);

                string cFile = fileInfo.Name.Trim();
                string sDir = fileInfo.DirectoryName;
                fileInfo = null;


                // A file without a directory part cannot get an archive beside it, so this throws
                // instead.
                if (sDir.Length == 0)
                {
                    throw new ArgumentException(
                      "You must specify a source folder from which files will be added to the zip file.", "sourceFolder");
                }

                // The temporary archive sits beside the source with .DTB replaced by .DTZ, for
                // example D:\B\MyDb_x.DTB gives D:\B\MyDb_x.DTZ.
                cFile = Path.Combine(sDir, cFile.Replace(".DTB", ".DTZ"));

                using (ZipFile zip = new ZipFile())
                {
                    // Entry errors go to the log through zip_ZipError, and add progress goes to
                    // Progress events through zip_AddProgress.
                    zip.ZipError += new EventHandler<ZipErrorEventArgs>(zip_ZipError);
                    zip.AddProgress += new EventHandler<AddProgressEventArgs>(zip_AddProgress);

                    zip.CompressionMethod = Ionic.Zip.CompressionMethod.Deflate;


                    // An empty archive directory puts the entry at the archive root under its own
                    // file name.
                    zip.AddFile(file, String.Empty);

                    zip.Save(cFile);
                }

                // cleanup
                File.Delete(file);
                // The archive takes the original name, so callers keep using the same path; the
                // result keeps the .DTB extension while holding zip data.
                File.Move(cFile, file);

                result = file;
            }

            RaiseStatusEvent("Compression", "Compression of file: {0} completed successfully.", result);

            return result;
        }


        void zip_AddProgress(object sender, AddProgressEventArgs e)
        {

            int percentage = 0;

            if (e.TotalBytesToTransfer != 0)
            {
                // Integer division of the byte counts already drops the fraction, so 150 of 400
                // bytes reports 37; a zero total reports 0 instead of dividing by zero.
                percentage = (int)decimal.Truncate((e.BytesTransferred * 100) / e.TotalBytesToTransfer);
            }

            RaiseProgressEvent(percentage, "Compressing.");
        }

        void zip_ZipError(object sender, ZipErrorEventArgs e)
        {
            // Errors are only logged here; nothing is reported through the status or progress
            // events.
            garsaTra.Logging.Log.Error(e.Exception);
        }





        /// <summary>
        /// Get a local file from network file
        /// </summary>
        /// <param name="file">A network file</param>
        /// <returns></returns>
        private string GetLocalFile(string file)
        {
            string local_file = string.Empty;


            FileInfo fileInfo = new FileInfo(file);

            string fileName = fileInfo.Name;
            fileInfo = null;

            // Folder and name both set: the name is used, for example E:\Backups with
            // Daily_11.0.2100.60.DTB gives E:\Backups\Daily_11.0.2100.60.DTB.
            if (_backupFileName != null && _backupFileName.Length > 0 && _backupFilePath != null && _backupFilePath.Length > 0)
            {
                local_file = Path.Combine(_backupFilePath, _backupFileName);
            }
            else if (_backupFilePath != null && _backupFilePath.Length > 0 && _backupFileName.Length == 0)
            {
                // Folder only: the server file keeps its own name in the requested folder.
                local_file = Path.Combine(_backupFilePath, fileName);
            }
            else
            {
                // No folder: the server path is returned unchanged, which BackupExecute reads as
                // no move requested.
                local_file = file;
            }

            return local_file;
        }




        /// <summary>
        /// Class initializer
        /// </summary>
        private void InitializeClass()
        {
            try
            {
                // Connect comes from DataConnection; on failure this instance is disconnected and
                // disposed before the wrapped exception leaves the constructor.
                this.Connect();

            }
            catch (Exception ex)
            {
                this.Disconnect();
                this.Dispose();

                throw new Exception(string.Format("Connection to the server failed. Backup failed. {0}", ex.Message));
            }
        }

        /// <summary>
        /// Server message event handler 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConnectionContext_ServerMessage(object sender, ServerMessageEventArgs e)
        {
            this.RaiseStatusEvent("Server Message:", e.Error.Message);
        }

        /// <summary>
        /// Information event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _backup_Information(object sender, ServerMessageEventArgs e)
        {
            this.RaiseStatusEvent("Server Information:", e.Error.Message);
        }







        /// <summary>
        /// Event Handler declaretion
        /// </summary>
        public event garsaTra.SMO.ProgressEventHandler Progress;


        /// <summary>
        /// Raises Progress Event (An event handler should be attached to receive events)
        /// </summary>
        /// <param name="percent"></param>
        private void RaiseProgressEvent(int percent, string message)
        {

            // Make a local copy of the event to be thread safe.
            ProgressEventHandler statusEvent = this.Progress;

            // With no subscribers nothing is raised and no event arguments are created.
            if (statusEvent != null) statusEvent(this, new ProgressEventArgs(percent,message));
        }

        /// <summary>
        /// Percent complete event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _backup_PercentComplete(object sender, PercentCompleteEventArgs e)
        {
            // SMO's percent is passed through unchanged, so the same Progress event carries both
            // backup and compression progress.
            RaiseProgressEvent(e.Percent, "Backup process.");
        }

        //
        // end of the backup progress logic
        //
        // *************************************************************
        //


    }
}
