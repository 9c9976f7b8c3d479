/*
 * Wraps an SQL Server Management Objects (SMO) server connection and raises progress and server
 * messages through the Status event. The constructors or properties take the server, credentials
 * and optional database name. Connect then opens the server and, if that database exists, binds a
 * Database object to it. Execute, GetPrimaryFile and the server-derived properties need a
 * successful Connect first, because they read the Server object it creates. Disconnect and Dispose
 * call each other and clear the same fields, so each ends the connection at most once and the
 * object returns to its unconnected state.
 */
using System;
using System.Data;
using System.Security.Principal;
using System.Threading;
using System.IO;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using garsaTra.Logging;
namespace garsaTra.SMO
{
    public abstract class DataConnection : IDisposable
    {
        private string _server = string.Empty;
        private string _userID = string.Empty;
        private string _password = string.Empty;
        private string _database = string.Empty;
        private string _application = string.Empty;
        private bool _integratedSecurity = false;
        private string _ServerRootDirectory = string.Empty;
        private string _PrimaryFileLocation = string.Empty;
        private string _windowsUser = string.Empty;
        private ServerConnection _ServerConnection = null;
        /// <summary>
        /// Created by Connect and cleared by Dispose, so it is null before a connect and after a
        /// disconnect or failed connect.
        /// </summary>
        private Microsoft.SqlServer.Management.Smo.Server _Server = null;
        /// <summary>
        /// Set only when Connect finds the configured database on the server; Execute uses null
        /// here to run SQL in the server connection's default context.
        /// </summary>
        private Microsoft.SqlServer.Management.Smo.Database _Database = null;
        /// <summary>
        /// Reported by DatabaseExists; set only by Connect and never reset, so it keeps its value
        /// after Dispose.
        /// </summary>
        private bool _DatabaseExits = false;

        /// <summary>
        /// Every progress, failure and server message in this class goes through this event; with
        /// no subscribers they are dropped.
        /// </summary>
        public event StatusEventHandler Status;

        public DataConnection()
        {
        }


        public DataConnection(string ApplicationName, string Server, bool ServerIntegratedSecurity, string ServerUserID, string UserPassword, string ServerDatabase)
        {
            this.Application = ApplicationName;
            this.ServerName = Server;
            this.IntegratedSecurity = ServerIntegratedSecurity;
            this.UserID = ServerUserID;
            this.DatabaseName = ServerDatabase;
            this.Password = UserPassword;
        }


        /// <summary>
        /// Leaves the database empty, so Connect binds no Database and Execute runs against the
        /// server connection.
        /// </summary>
        public DataConnection(string ApplicationName, string Server, bool ServerIntegratedSecurity, string ServerUserID, string UserPassword)
        {
            this.Application = ApplicationName;
            this.ServerName = Server;
            this.IntegratedSecurity = ServerIntegratedSecurity;
            this.UserID = ServerUserID;
            this.DatabaseName = string.Empty;
            this.Password = UserPassword;
        }


        public string Application
        {
            get { return _application; }
            set { _application = value; }
        }


        public string ServerName
        {
            get { return _server; }
            set { _server = value; }
        }


        public bool IntegratedSecurity
        {
            get { return _integratedSecurity; }
            set { _integratedSecurity = value; }
        }


        public string UserID
        {
            get { return _userID; }
            set { _userID = value; }
        }


        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }


        public string DatabaseName
        {
            get { return _database; }
            set { _database = value; }
        }

        public Microsoft.SqlServer.Management.Smo.Server Server
        {
            get { return _Server; }
        }


        public Microsoft.SqlServer.Management.Smo.Database Database
        {
            get { return _Database; }
        }


        public string WindowsUserID
        {
            get { return _windowsUser; }
        }


        public string ServerInstanceName
        {
            get { return GetServerInstanceName(); }
        }


        public string ServerRootDirectory
        {
            get { return _ServerRootDirectory; }
        }


        public bool DatabaseExists
        {
            get { return _DatabaseExits; }
        }


        public string HostName
        {
            get { return System.Environment.MachineName; }
        }


        public bool IsNetworkServer
        {
            get { return GetIsNetworkServer(); }
        }


        /// <summary>
        /// Returns the folder of the named database's primary data file, ending with its separator.
        /// For example "C:\Data\Sales.mdf" (17 characters) minus the name "Sales.mdf" (9) gives
        /// "C:\Data\". A null or empty name returns an empty string and raises no events. A
        /// database with no primary file also returns an empty string.
        /// </summary>
        public string GetPrimaryFile(string DatabaseName)
        {
            string result = string.Empty;

            if (DatabaseName != null && DatabaseName.Length > 0)
            {
                RaiseStatusEvent("Get Primary File", "Get Primary File started.");

                int iFileGroup = 0;
                int iFile = 0;

                for (iFileGroup = 0; iFileGroup < _Server.Databases[DatabaseName].FileGroups.Count; iFileGroup++)
                {
                    for (iFile = 0; iFile < _Server.Databases[DatabaseName].FileGroups[iFileGroup].Files.Count; iFile++)
                    {
                        if (_Server.Databases[DatabaseName].FileGroups[iFileGroup].Files[iFile].IsPrimaryFile)
                        {
                            result = _Server.Databases[DatabaseName].FileGroups[iFileGroup].Files[iFile].FileName;
                            // The break leaves only the file loop; the check below leaves the
                            // filegroup loop once a file is found.
                            break;
                        }
                    }

                    if (result.Length > 0) { break; }
                }

                RaiseStatusEvent("Get Primary File", "Get Primary File completed.");
            }

            if (result.Length > 0)
            {
                FileInfo fi = new System.IO.FileInfo(result);
                // The name is cut from the end of the full path by length rather than rebuilt, so
                // the result keeps the path's original form and trailing separator.
                result = result.Substring(0, result.Length - fi.Name.Length);
                fi = null;
            }

            return result;
        }
        

        /// <summary>
        /// Opens the server and then checks for the database; any failure disposes this object and
        /// rethrows a plain Exception with the server name and the original message.
        /// </summary>
        public void Connect()
        {
            RaiseStatusEvent("Connect", "Connect to the server: {0} started.", this._server);

            _ServerConnection = new Microsoft.SqlServer.Management.Common.ServerConnection();

            try
            {
                _ServerConnection.ApplicationName = this._application;
                _ServerConnection.LoginSecure = this._integratedSecurity;
                // Timeout in seconds, set again on the Server's context below.
                _ServerConnection.ConnectTimeout = 20;
                _ServerConnection.NonPooledConnection = true;
                

                // With integrated security no login is sent; the Windows account name of the
                // current thread is only recorded for WindowsUserID.
                if (_integratedSecurity == true)
                {
                    // Sets the app-domain principal policy so that Thread.CurrentPrincipal can be
                    // read as a WindowsPrincipal.
                    AppDomain.CurrentDomain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);
                    WindowsPrincipal objPrincipal = (WindowsPrincipal)Thread.CurrentPrincipal;
                    IIdentity objIdentity = objPrincipal.Identity;
                    _windowsUser = objIdentity.Name;                    
                }
                else
                {
                    _ServerConnection.Login = _userID;
                    _ServerConnection.Password = _password;
                }

                _ServerConnection.ServerInstance = this._server;
                _Server = new Microsoft.SqlServer.Management.Smo.Server(_ServerConnection);
                _Server.ConnectionContext.ConnectTimeout = 20;
                _Server.ConnectionContext.Connect();
                // Read after Connect so ServerRootDirectory is filled only on success.
                _ServerRootDirectory = _Server.Information.RootDirectory.ToString();

                // An empty database name never matches, so a server-only connection leaves
                // _Database null.
                if (DatabaseExistsCheck(_Server, _database))
                {
                    _DatabaseExits = true;
                    _Database = new Database(_Server, _database);
                }

                RaiseStatusEvent("Connect", "Connect to the server: {0} successful.", this._server);
            }
            catch (Microsoft.SqlServer.Management.Common.ConnectionException Ex)
            {
                // Dispose runs Disconnect, whose own errors are swallowed, so the caller sees only
                // the wrapped connect error.
                this.Dispose();

                throw new System.Exception(string.Format("Connection to the: {0} server can not be established: {1}.", _server, Ex.Message.ToString()));
            }
            catch (System.Exception Ex)
            {
                this.Dispose();

                throw new System.Exception(string.Format("Connection to the: {0} server can not be established: {1}.", _server, Ex.Message.ToString()));
            }
        }


        /// <summary>
        /// Errors while closing are ignored. _ServerConnection is cleared before Dispose runs, so
        /// Dispose does not call Disconnect again and the two methods do not recurse.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                try
                {
                    _Server.ConnectionContext.Disconnect();
                    _ServerConnection.Disconnect();
                }
                catch
                { /* do nothing */ }
            }
            finally
            {
                _ServerConnection = null;
                this.Dispose();
            }
        }


        /// <summary>
        /// Execute SQL: DDL, DML
        /// </summary>
        public void Execute(string sql)
        {
            RaiseStatusEvent("SQL Execute", "SQL Execute command started.");

            try
            {
                Log.Verbose("Execute script: " + sql.Trim() + ".");

                if (_Database != null)
                {
                    this._Server.ConnectionContext.InfoMessage +=new Microsoft.Data.SqlClient.SqlInfoMessageEventHandler(ConnectionContext_InfoMessage);
                    this._Server.ConnectionContext.ServerMessage += new ServerMessageEventHandler(ConnectionContext_ServerMessage);
                    _Database.ExecuteNonQuery(sql);
                }
                else
                {
                    this._Server.ConnectionContext.InfoMessage += new Microsoft.Data.SqlClient.SqlInfoMessageEventHandler(ConnectionContext_InfoMessage);
                    this._Server.ConnectionContext.ServerMessage += new ServerMessageEventHandler(ConnectionContext_ServerMessage);
                    _Server.ConnectionContext.ExecuteNonQuery(sql);
                }

                RaiseStatusEvent("SQL Execute", "SQL Execute command completed successfully.");
            }
            catch (Microsoft.SqlServer.Management.Common.ConnectionException Ex)
            {
                RaiseStatusEvent("SQL Execute", "SQL Execute command failed.");

                throw new System.Exception("Connection with database can't be established. Error: " + Ex.InnerException.Message);
            }
            catch (System.Exception Ex)
            {
                RaiseStatusEvent("SQL Execute", "SQL Execute command failed.");

                // Reports the innermost message up to two levels deep. An SMO error wrapping a
                // failed-execution error wrapping a SqlException yields the SqlException's text.
                if (Ex.InnerException != null)
                {
                    if (Ex.InnerException.InnerException != null)
                    {
                        throw new System.Exception("Error: " + Ex.InnerException.InnerException.Message);
                    }
                    else
                    {
                        throw new System.Exception("Error: " + Ex.InnerException.Message);
                    }
                }
                else 
                {
                    throw new System.Exception("Error: " + Ex.Message);
                }
            }
        }


        private void ConnectionContext_InfoMessage(object sender, Microsoft.Data.SqlClient.SqlInfoMessageEventArgs e)
        {
            RaiseStatusEvent("Server Message", e.Message);
        }


        private void ConnectionContext_ServerMessage(object sender, ServerMessageEventArgs e)
        {
            RaiseStatusEvent("Server Message", e.Error.Message);
        }


        public void RaiseStatusEvent(string status,string description)
        {
            if (Status != null)
            {
                Status(this, new StatusEventArgs(status, description));
            }
        }


        /// <summary>
        /// Arguments go through string.Format, so callers pass variable text such as exception
        /// messages as args rather than in the format itself; braces in those args then need no
        /// escaping.
        /// </summary>
        public void RaiseStatusEvent(string status, string format, params Object[] args)
        {
            if (Status != null)
            {
                Status(this, new StatusEventArgs(status, string.Format(format, args)));
            }
        }


        /// <summary>
        /// Compares names case-insensitively by upper-casing both, so "sales" matches "SALES". A
        /// null or empty name returns false. An error while listing databases is reported through
        /// Status and also returns false, and the completed event is raised in every case.
        /// </summary>
        public bool DatabaseExistsCheck(Microsoft.SqlServer.Management.Smo.Server server, string Database)
        {
            RaiseStatusEvent("Database Exists Check", "Database Exists Check started.");

            bool result = false;

            try
            {
                if (Database != null && Database.Length > 0)
                {
                    foreach (Database DB in server.Databases)
                    {
                        if (DB.Name.ToUpper() == Database.ToUpper())
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                RaiseStatusEvent("Database Exists Check", "Database Exists Check failed: {0} ", Ex.Message);
            }

            RaiseStatusEvent("Database Exists Check", "Database Exists Check completed.");

            return result;
        }


        /// <summary>
        /// Finds the client host of this connection by listing server processes for the
        /// connection's own process ID and taking the first row with a non-empty Host value; it
        /// returns an empty string if none has one.
        /// </summary>
        private string GetHostName()
        {
            string hostName = string.Empty;
            int serverPID = _Server.ConnectionContext.ProcessID;
            System.Data.DataTable table = _Server.EnumProcesses(serverPID);

            foreach (System.Data.DataRow row in table.Rows)
            {
                hostName = row["Host"].ToString();
                if (hostName.Length > 0) { break; }
            }

            // The table is disposed before returning because only the host string is kept.
            table.Dispose();

            return hostName;
        }


        /// <summary>
        /// Treats the server as remote when its NetBIOS name differs from the local machine name,
        /// ignoring case. NetName "DBHOST" against MachineName "dbhost" is local; "DB01" against
        /// "WS12" is remote.
        /// </summary>
        private bool GetIsNetworkServer()
        {
            bool result = false;

            if (this.ServerInstanceName.ToUpper() != this.HostName.ToUpper())
            {
                result = true;
            }

            return result;
        }


        private string GetServerInstanceName()
        {
            string result = string.Empty;

            result = _Server.Information.NetName.ToString();

            return result;
        }


        /// <summary>
        /// True when the current Windows principal is in the built-in Administrators or Power Users
        /// group; it sets the same principal policy as Connect so the cast succeeds.
        /// </summary>
        public bool IsWindowsPowerUser()
        {
            AppDomain.CurrentDomain.SetPrincipalPolicy(PrincipalPolicy.WindowsPrincipal);
            WindowsPrincipal objPrincipal = (WindowsPrincipal)Thread.CurrentPrincipal;

            return objPrincipal.IsInRole(WindowsBuiltInRole.Administrator)
				|| objPrincipal.IsInRole(WindowsBuiltInRole.PowerUser);
        }


        /// <summary>
        /// Safe to call more than once: after the first call _ServerConnection is null, so
        /// Disconnect is skipped and the remaining fields are simply cleared.
        /// </summary>
        public void Dispose()
        {
            if (_ServerConnection != null)
            {
                try
                {
                    // Disconnect calls Dispose again, but by then _ServerConnection is null, so
                    // that inner call only clears _Server and _Database.
                    Disconnect();
                }
                catch { }
                finally { _ServerConnection = null; }
            }

            if (_Server != null) { _Server = null; }
            if (_Database != null) { _Database = null; }
        }
    }

}
