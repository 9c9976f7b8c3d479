/*
 * Static helpers used around backup work: listing the user sessions connected to a database,
 * deleting a leftover backup file, and turning a SQL Server version string into a release name.
 * GetActiveConnections runs a session query through the given server's connection and copies
 * matching rows into a new table, optionally skipping this connection's own session and named
 * programs.
 */
using System;

using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;
using System.Data;
using System.IO;

namespace garsaTra.SMO
{
    /// <summary>
    /// Common useful tools
    /// </summary>
    public class Common
    {
        /// <summary>
        /// Get server active connections
        /// </summary>
        /// <param name="server">Server</param>
        /// <param name="databaseName">Database whose connections are returned</param>
        /// <param name="referrencedConnection">Exclude the connection of the server context</param>
        /// <param name="excludedPrograms">Programs whose connections are excluded</param>
        /// <returns></returns>
        public static DataTable GetActiveConnections(Microsoft.SqlServer.Management.Smo.Server server, string databaseName, bool referrencedConnection, string[] excludedPrograms)
        {
            bool exludedConneciton = false;
            bool connectionFound = false;
                        

            string _activeDatabase = string.Empty;
            string _activeProgram = string.Empty;
            string _activeSpid = string.Empty;
            string _activeHost = string.Empty;
            string _activeUser = string.Empty;




            DataTable result = new DataTable();
            result.Columns.Add("SpID", typeof(int));
            result.Columns.Add("Database", typeof(string));
            result.Columns.Add("Host", typeof(string));
            result.Columns.Add("User", typeof(string));
            result.Columns.Add("Program", typeof(string));

            // Only user sessions whose current database matches are returned; single quotes in the
            // name are doubled, so Sales'Db becomes 'Sales''Db' inside the literal.
            string query = string.Format(@"SELECT p.session_id AS [Spid], p.login_name AS [Login],
            p.host_name AS [Host], ISNULL(db_name(pr.dbid), N'') AS [Database],
            CAST(~p.is_user_process AS bit) AS [IsSystem], p.program_name AS [Program]
            FROM sys.dm_exec_sessions p INNER JOIN sys.sysprocesses pr ON pr.spid = p.session_id
            LEFT OUTER JOIN sys.dm_exec_requests r ON r.session_id = p.session_id WHERE (CAST(~p.is_user_process AS bit)=0)
			AND ISNULL(db_name(pr.dbid), N'')= '{0}'", (databaseName ?? string.Empty).Replace("'", "''"));

            // The first table of the result set is read and disposed when the loop ends.
            using (DataTable dt = server.ConnectionContext.ExecuteWithResults(query).Tables[0])
            {
                //
                // Build a DataTable representing Active Connections
                //
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Reset for each row so the exclusion of one session is not carried to the
                    // next.
                    exludedConneciton = false;

                    // reset database name to ensure any left over data wont be carried to the next iteration. 
                    _activeSpid = dt.Rows[i]["SpID"].ToString();
                    // DataTable column lookup ignores case, so these reads and the SpID read above
                    // find the query's Spid alias.
                    _activeDatabase = dt.Rows[i]["Database"].ToString();
                    _activeHost = dt.Rows[i]["Host"].ToString();
                    _activeUser = dt.Rows[i]["Login"].ToString();
                    _activeProgram = dt.Rows[i]["Program"].ToString();

                    // Compared after upper-casing, so names differing only in case match;
                    // databaseName must not be null here.
                    if (_activeDatabase.ToUpper() == databaseName.ToUpper())
                    {

                        // Once set, connectionFound stays true for every later row, so later rows
                        // are added unless excluded.
                        connectionFound = true;

                        // skip the connection used by this server context
                        if (referrencedConnection && Convert.ToInt32(_activeSpid) == server.ConnectionContext.ProcessID)
                        {

                            // The server context's own session is left out of the result.
                            exludedConneciton = true;
                            // Only this row is skipped; sessions listed after this one are still
                            // returned.
                            continue;

                        }
                        else if (excludedPrograms.Length > 0)
                        {
                            // Program names compare case-insensitively; excludedPrograms must not
                            // be null, and an empty array excludes nothing.
                            for (int k = 0; k < excludedPrograms.Length; k++)
                            {
                                if (_activeProgram.ToUpper() == excludedPrograms[k].ToUpper())
                                {
                                    exludedConneciton = true;
                                    break;
                                }
                            }
                        }
                    }

                    // build a list of active connections ( excluding referrenced connections )
                    if (connectionFound && !exludedConneciton)
                    {
                        DataRow row = result.NewRow();
                        row["Spid"] = _activeSpid;
                        row["Database"] = _activeDatabase;
                        row["Host"] = _activeHost;
                        row["User"] = _activeUser;
                        row["Program"] = _activeProgram;

                        result.Rows.Add(row);
                    }
                }
            }

            // An empty table means no session other than the excluded ones uses the database.
            return result;
        }


        /// <summary>
        /// Ensures backup file is removed from the drive
        /// </summary>
        /// <param name="file">File</param>
        public static bool FileCleanup(string file)
        {
            // Returns true when there was nothing to delete; false only when File.Delete throws.
            bool fileRemoved = true;

            if (file != null && file.Length > 0 && File.Exists(file))
            {
                try
                {
                    File.Delete(file);
                }
                catch
                {
                    fileRemoved = false;
                }
            }

            return fileRemoved;
        }

        /// <summary>
        /// Returns a more user friendly version of the SQL version
        /// </summary>
        /// <param name="VersionString">instance.VersionString</param>
        /// <returns>example: instance.VersionString: 11.0.2100.60 = SQL 2012</returns>
        public static string PrettySQLServerVersion(string VersionString, bool DisplayVersionDetails = false)
        {

            // Unlisted major versions return the input unchanged, for example 12.0.2000.8 stays as
            // given unless details are requested.
            string result = VersionString;

            // Split always yields at least one part, so the check below holds for any non-null
            // input.
            string[] versionParts = VersionString.Split('.');

            if (versionParts.Length > 0)
            {
                switch (versionParts[0])
                {

                    case "8":
                        result = "SQL 2000";
                        break;
                    case "9":
                        result = "SQL 2005";
                        break;
                    case "10":
                        result = "SQL 2008";

                        // 10.50.x gives SQL 2008 R2; any other minor, such as 10.0, keeps SQL
                        // 2008.
                        if (versionParts.Length > 1)
                        {
                            switch (versionParts[1])
                            {
                                case "00":
                                    result = "SQL 2008";
                                    break;
                                case "50":
                                    result = "SQL 2008 R2";
                                    break;
                            }
                        }
                        break;
                    case "11":
                        result = "SQL 2012";
                        break;
                }


                if (DisplayVersionDetails)
                {
                    // For example 11.0.2100.60 with details becomes SQL 2012 (11.0.2100.60).
                    result = string.Format("{0} ({1})", result, VersionString.ToString());
                }
            }

            return result;
        }
    }
}
