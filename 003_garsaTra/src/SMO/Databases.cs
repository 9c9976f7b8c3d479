using System;
using System.Collections.Generic;
using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Common;

namespace garsaTra.SMO
{
    /// <summary>
    /// Lists the user databases on a server through SMO.
    /// </summary>
    public class Databases
    {
        /// <summary>
        /// Connect to the server instance using the services of the SMO library. 
        /// Get the databases collection from the server and return a list of non-system
        /// databases.
        /// http://msdn.microsoft.com/en-us/library/ms162134.aspx
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="intigrated"></param>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public static List<string> GetList(string serverName,
            bool intigrated, string userName, string password)
        {
            // A null, empty or all-whitespace name is rejected before any connection is tried.
            if (serverName == null || serverName.Trim().Length == 0)
            {
                throw new System.Exception("Server name can't be blank or null.");
            }

            Server srvServer = new Server(serverName);
            List<string> dblist = null;
            
            try
            {    
                // if connection doesn't use server intigrated security
                srvServer.ConnectionContext.LoginSecure = intigrated;
                // Login, password and master as the initial catalog are set only for SQL
                // authentication. Integrated security uses the Windows identity.
                if (!intigrated)
                {
                    // Set the password and username using standard authentication
                    srvServer.ConnectionContext.Password = password;
                    srvServer.ConnectionContext.Login = userName;
                    // Set the initial catalog for the SQL Server connection
                    srvServer.ConnectionContext.DatabaseName = "master";
                }

                // Connect to the SQL Server instance
                srvServer.ConnectionContext.Connect();
  
                //get the database count
                dblist = new List<string>(srvServer.Databases.Count);

                // Reference the database.
                foreach (object obj in srvServer.Databases)
                {
                    Database db = (Database)obj;
                    // System databases such as master, model, msdb and tempdb are skipped, so the
                    // list may be empty.
                    if (!db.IsSystemObject)
                    {
                        dblist.Add(db.Name);
                    }
                }

                // Disconnect from the server
                srvServer.ConnectionContext.Disconnect();
            }
            catch (Microsoft.SqlServer.Management.Common.InvalidPropertyValueException sqlex)
            {
                // Only these two SMO exception types are rewrapped, keeping just the message. Any
                // other exception propagates unchanged.
                throw new System.Exception(sqlex.Message);
            }
            catch (Microsoft.SqlServer.Management.Common.ConnectionException sqlex)
            {
                throw new System.Exception(sqlex.Message);
            }
            finally
            {
                // This closes a connection left open by an exception. On success the explicit
                // Disconnect above has already run.
                if (srvServer.ConnectionContext.IsOpen)
                {
                    srvServer.ConnectionContext.Disconnect();
                }
            }
            return dblist;
        }
    }
}
