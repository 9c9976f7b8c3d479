namespace garsaTra.SMO
{
    #region Using Directives

    using System;
    using System.IO;
    using System.Text;
    using System.Data;
    using System.Data.SqlClient;
    using Microsoft.SqlServer.Management.Smo;
    using Microsoft.SqlServer.Management.Common;
    using System.Collections.Specialized;


    #endregion

    /// <summary>
    /// Detaches a named database, or copies a data file to where the server can read it and
    /// attaches it there. The server connection comes from the base class.
    /// </summary>
    public class DetachAttach : DataConnection, IStatus
    {
        // Create a private variables to contain the SMO server object
        private string _adDatabase = string.Empty;
        private string _adFile = string.Empty;

        private string _adFileLocation = string.Empty;
        private string _adFileName = string.Empty;
        private string _adFileExt = string.Empty;

        private ProgressEventHandler es = null;

        #region Constructor

        /// <summary>
        /// Create a new DetachAttach object
        /// </summary>
        /// <param name="ApplicationName"></param>
        /// <param name="ServerName"></param>
        /// <param name="ServerIntegratedSecurity"></param>
        /// <param name="ServerUserID"></param>
        /// <param name="UserPassword"></param>
        /// <param name="ADDatabase"></param>
        /// <param name="ADFile"></param>
        /// <returns>DetachAttach object</returns>
        public DetachAttach(string ApplicationName, string ServerName, bool ServerIntegratedSecurity,
            string ServerUserID, string UserPassword, string ADDatabase, string ADFile) :
                base(ApplicationName, ServerName, ServerIntegratedSecurity,
                ServerUserID, UserPassword, string.Empty)
        {
            _adDatabase = ADDatabase;
            _adFile = ADFile;

            // Connecting in the constructor means a caller never receives an unconnected instance;
            // on failure the object is disposed and an exception is thrown.
            InitializeClass();
        }

        /// <summary>
        /// Create new DetachAttach oject
        /// </summary>
        /// <param name="ApplicationName"></param>
        /// <param name="ServerName"></param>
        /// <param name="ServerIntegratedSecurity"></param>
        /// <param name="ServerUserID"></param>
        /// <param name="UserPassword"></param>
        /// <returns>DetachAttach object</returns>
        public DetachAttach(string ApplicationName, string ServerName, bool ServerIntegratedSecurity,
            string ServerUserID, string UserPassword) :
                base(ApplicationName, ServerName, ServerIntegratedSecurity,
                ServerUserID, UserPassword, string.Empty)
        {
            InitializeClass();
        }

        #endregion

        #region Public properties

        public string ADFile
        {
            get { return _adFile; }
            set
            {
                _adFile = value;
            }
        }
        public string ADDatabase
        {
            get { return _adDatabase; }
            set { _adDatabase = value; }
        }

        #endregion

        #region Private methods

        private void InitializeClass()
        {
            // Connect to the Microsoft SQL Server database
            try
            {
                Connect();
            }
            catch (Microsoft.SqlServer.Management.Smo.SmoException smoex)
            {
                // Disconnect and Dispose release whatever Connect opened before failing. Only the
                // message text of the cause is kept.
                Disconnect();
                Dispose();
                throw new System.Exception(string.Format("Connection to the server failed. {0}", smoex.Message));
            }
            catch (System.Exception ex)
            {
                Disconnect();
                Dispose();
                throw new System.Exception(string.Format("Connection to the server failed. {0}", ex.Message));
            }
        }
        /// <summary>
        /// Needs _adFileName and _adFileExt, which AttachDatabase sets first. Returns the copied
        /// file's path as seen from this machine and throws instead of returning an empty path.
        /// </summary>
        private string GetAttachFileLocation()
        {
            bool fileCopyInitSuccess = false;
            string sMasterDBpath = string.Empty;
            string sDBpath = string.Empty;

            // Read the local machine directory information out of the registry.
            // The server might be being run remotely, so we do this only for informational purposes.

            this.RaiseStatusEvent("Attach Server Location", "Server {0} location.", this.ServerInstanceName);

            if (this.IsNetworkServer)
            {
                //It doesn't actually provide a method to copy the data file from its source location 
                //to the server. The SQL Server must have the file moved locally for the AttachDatabase 
                //useful. The easiest way to do this is to copy the datafile to the Backup Folder using 
                //system.IO.File.Copy method from where the SQL serve can access it.

                sMasterDBpath = Path.Combine(Server.Information.MasterDBPath.ToString().ToUpper(), _adFileName);
                // Builds an administrative share path. Example: instance SRV, MasterDBPath
                // "D:\DATA", file "x.mdf" gives "D:\DATA\x.mdf", then "\\SRV\D$\DATA\x.mdf".
                sDBpath = @"\\" + this.ServerInstanceName + @"\" + sMasterDBpath.Replace(":", "$");
            }

            if (!IsNetworkServer)
            {
                // For a local server the file goes into the common application data folder.
                sMasterDBpath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                sDBpath = Path.Combine(sMasterDBpath, _adFileName);
            }

            try
            {
                this.RaiseStatusEvent("Copy file.", "Copy attach file to server location: {0} ", sDBpath);
                // If the source already is the target path (compared case-insensitively), nothing
                // is copied and the file is attached where it lies.
                if (sDBpath.ToUpper() != _adFile.ToUpper())
                {
                    // An existing target file is never overwritten. The overwrite flag below is
                    // reached only when the target is absent.
                    if (!File.Exists(sDBpath))
                    {
                        File.Copy(_adFile, sDBpath, true);
                        // Copy ldf log file
                        if (File.Exists(_adFile.Replace(_adFileExt, ".ldf")))
                        {
                            try
                            {
                                File.Copy(_adFile.Replace(_adFileExt, ".ldf"), sDBpath.Replace(_adFileExt, ".ldf"), true);
                            }
                            catch
                            {
                            }
                        }
                        fileCopyInitSuccess = true;
                    }
                    else
                    {
                        throw new System.Exception(string.Format("Database file already exists on server: {0}", Server.Name));
                    }
                }
                else
                {
                    fileCopyInitSuccess = true;
                }
            }
            catch (System.UnauthorizedAccessException)
            {
                //Copy File to server location failed. Attach failed. Access to the path '' is denied.
                if (IsNetworkServer)
                {
                    try
                    {
                        sDBpath = sDBpath.Substring(0, sDBpath.IndexOf("$")) + "$\\" + _adFile;
                        this.RaiseStatusEvent("Copy file.", "Copy file {0} to server location: {1} ", _adFile,
                            sDBpath);
                        if (sDBpath.ToUpper() != _adFile.ToUpper())
                        {
                            if (!File.Exists(sDBpath))
                            {
                                // Copy file to a temp network location
                                File.Copy(_adFile, sDBpath, true);
                            }
                        }
                    }
                    catch
                    {
                        sDBpath = string.Empty;
                        throw new System.Exception(string.Format("User does not have permissions to write files to the server: {0},", this.ServerInstanceName));
                    }
                }
            }
            catch (System.Exception ex)
            {
                // This also catches the "already exists" exception thrown above, so that message
                // arrives wrapped in the copy-failure text.
                sDBpath = string.Empty;
                throw new System.Exception(string.Format("Copy File to server location failed. Attach failed. {0}.", ex.Message));
            }

            //Check if the file successfully copied to the server
            if (File.Exists(sDBpath) && fileCopyInitSuccess != false)
            {
                this.RaiseStatusEvent("Get Server Location", "Get server location completed successfully. Location: {0}.", sDBpath);
            }
            else
            {
                sDBpath = string.Empty;
                throw new System.Exception(string.Format("Copy File to server Location failed. Attach failed. "));
            }
            return sDBpath;
        }

        #endregion

        #region Public functions

        /// <summary>
        /// Detach the database specified in the DetachAttach object from the MSSQL Server.
        /// </summary>
        /// <returns>A string containing data pertaining to the detached database.</returns>
        public string DetachDatabase()
        {
            //Create a local variable to trap errors..

            bool adErrors = false;

            //Create a string variable to hold the results of the 
            //DetachAttach procedure (DetachDatabase function in this case).

            string sDetachResults = string.Empty;
            // Every failed check appends its own message. Detach runs only if none failed.
            // Problems are returned as text rather than thrown, so the caller must read the
            // result.
            StringBuilder adMsg = new StringBuilder();

            if (!DatabaseExistsCheck(Server, _adDatabase))
            {
                return "Database does not exists!";
            }

            //detach database
            if (Server.Databases[_adDatabase].IsDatabaseSnapshotBase)
            {
                adMsg.Append("Database snapshot exists. Please remove all database snopshots before detaching it!");
                adErrors = true;
            }
            //check if database is a system database
            if (Server.Databases[_adDatabase].IsSystemObject)
            {
                adMsg.Append("Database is a system database and can not be detached!");
                adErrors = true;
            }
            //check if database is mirrored database
            if (Server.Databases[_adDatabase].IsMirroringEnabled)
            {
                adMsg.Append("Database is a mirrored database and can not be detached!");
                adErrors = true;
            }
            if (!adErrors && Server.Databases[_adDatabase].ActiveConnections > 0)
            {
                try
                {
                    // All connections to the database are ended here without asking.
                    Server.KillAllProcesses(_adDatabase);
                }
                catch (System.Exception ex)
                {
                    adMsg.Append(string.Format("Database Active Connections: unable to close active connections. {0}",
                        ex.Message));
                    adErrors = true;
                }
            }

            if (!DatabaseExistsCheck(Server, _adDatabase))
            {
                adMsg.Append(string.Format("Database does not exists!", _adDatabase));
                adErrors = true;
            }

            // Existence is checked again right before detaching, after connections were killed.
            if (!adErrors && DatabaseExistsCheck(Server, _adDatabase))
            {
                // DETACH DATABASE
                try
                {
                    // Single-user access with immediate rollback ends other sessions' transactions
                    // so they cannot block the detach.
                    Server.Databases[_adDatabase].DatabaseOptions.UserAccess = DatabaseUserAccess.Single;
                    Server.Databases[_adDatabase].Alter(TerminationClause.RollbackTransactionsImmediately);

                    //If you do not update the catalog, you can still reattach the database to the server
                    //without running the Remove_a_Database.VBS script in the TechNet scriptcenter 
                    //if you use the same database name and database file pathnames. 
                    //If you plan to reattach the database using another name or plan locations, you must 
                    //run one of the scripts to update the server catalog. If the description mentions 
                    //drop from cache, the spreadsheet listing is a second step on the appropriate batch file.

                    string dataFile = Server.Databases[_adDatabase].FileGroups[0].Files[0].FileName;
                    Server.DetachDatabase(_adDatabase, true, false);
                    DataTable dbinfo = Server.DetachedDatabaseInfo(dataFile);
                    // Each column of each info row is appended as a line "name: value".
                    foreach (DataRow row in dbinfo.Rows)
                    {
                        foreach (DataColumn column in dbinfo.Columns)
                        {
                            adMsg.Append(string.Format("\r\n {0}: {1} ", column.ColumnName, row[column.ColumnName.ToString()].ToString()));
                        }
                    }
                }
                catch (SqlServerManagementException exsm)
                {
                    // Detach errors go into the returned text and are not thrown.
                    adMsg.Append(string.Format("Detach Database Error: {0}!", exsm.Message));
                }
                catch (System.Exception ex)
                {
                    adMsg.Append(string.Format("Detach Database Error: {0}!", ex.Message));
                }
            }
            return adMsg.ToString();
        }

        /// <summary>
        /// Attach the database specified in the DetachAttach object to the MS SQL Server.
        /// </summary>
        public void AttachDatabase()
        {
            // Attach the database to the server.

            FileInfo adFileInfo = new FileInfo(_adFile);
            // These are stored before GetAttachFileLocation runs, because it builds paths from
            // them.
            _adFileLocation = adFileInfo.DirectoryName;
            _adFileName = adFileInfo.Name;
            _adFileExt = adFileInfo.Extension;

            // An existing database name stops the attach before any file is copied.
            if (Server.Databases.Contains(_adDatabase))
            {
                throw (new System.Exception(string.Format("Database: {0} already exists on server: {1}!", _adDatabase, Server.Name.ToString())));
            }

            string AttachFileLocation = GetAttachFileLocation();
            try
            {
                string tempLocation = AttachFileLocation;
                // If I have a UNC path I want to find the first $ and then go back one character and swap it 
                // if the $ index is less than the string length then 
                if (AttachFileLocation.IndexOf("$") > 0)
                {
                    // Turns the share path back into the server's local path. Example:
                    // "\\SRV\D$\DATA\x.mdf" starts one character before "$", giving
                    // "D$\DATA\x.mdf", then "D:\DATA\x.mdf". A local path has no "$" and passes
                    // through unchanged.
                    tempLocation = AttachFileLocation.Substring(AttachFileLocation.IndexOf("$", 0) - 1).Replace("$", ":");
                }
                StringCollection stringCol = new StringCollection();
                // The server needs its own local path (only differs for network copies)
                stringCol.Add(tempLocation);

                // file name, but change .mdf to .ldf
                string ldfFile = AttachFileLocation.Replace(adFileInfo.Extension, ".ldf");
                // Existence is checked on the path reachable from here, but the attach list takes
                // the server-local form.
                string tempLdfFile = tempLocation.Replace(adFileInfo.Extension, ".ldf");

                // If ldf exists and was copied, attempt to attach it to avoid dynamically generated
                // new ldf file that outgrows free space during recovery/startup and possible db corruption.  

                if (System.IO.File.Exists(ldfFile))
                {
                    stringCol.Add(tempLdfFile);
                }

                // The file list holds the data file first and, when present, the log file second.
                Server.AttachDatabase(_adDatabase, stringCol, AttachOptions.None);
            }
            catch (Microsoft.SqlServer.Management.Smo.SmoException smoex)
            {
                throw smoex;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region Private events

        private void ConnectionContext_ServerMessage(object sender, ServerMessageEventArgs e)
        {
            this.RaiseStatusEvent("Server Message:", e.ToString());
        }

        private void ConnectionContext_InfoMessage(object sender, SqlInfoMessageEventArgs e)
        {
            this.RaiseStatusEvent("Server Message:", e.Message.ToString());
        }

        private void _ad_Information(object sender, ServerMessageEventArgs e)
        {
            this.RaiseStatusEvent("Detach\\Atach Message:", e.ToString());
        }

        private void _ad_PercentComplete(object sender, PercentCompleteEventArgs e)
        {
            this.RaiseProgressEvent(e.Percent, "Detach\\Attach process");
        }

        #endregion

        #region Raise events

        /// <summary>
        /// Raised only when at least one handler is subscribed.
        /// </summary>
        private void RaiseProgressEvent(int percent, string message)
        {
            if (es != null)
            {
                ProgressEventArgs pea = new ProgressEventArgs(percent, message);
                es(this, pea);
            }
        }

        public event ProgressEventHandler Progress
        {
            // Explicit accessors keep every subscriber in the single delegate field es.
            add { es = (ProgressEventHandler)System.Delegate.Combine(es, value); }
            remove { es = (ProgressEventHandler)System.Delegate.Remove(es, value); }
        }

        #endregion
    }
}
