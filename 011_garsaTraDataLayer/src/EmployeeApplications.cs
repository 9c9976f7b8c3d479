/*
 * Loads employee-application rows into a typed table through the usp_EmployeeApplicationGet stored
 * procedure. Every Load overload ends in Load(Guid, string), which stores the employee GUID in a
 * field and then calls GetEmployeeApplication, which reads that field and takes the application
 * name as an argument. A filter the caller leaves out is sent as Guid.Empty or string.Empty. Each
 * query runs on its own connection, which is disposed when the query ends.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace garsaTra.DataLayer
{
    public class EmployeeApplications : IDisposable
    {
        string _connection = string.Empty;
        /// <summary>
        /// Written by Load(Guid, string) just before the query runs and read only by
        /// GetEmployeeApplication, so it always holds the GUID from the most recent Load call.
        /// </summary>
        private Guid _employeeGUID = Guid.Empty;

        public EmployeeApplications()
        {
            _connection = Connections.CurrentConnection;
        }

        public static garsaTraDataSet.EmployeeApplicationDataTable NewDataTable()
        {
            return new garsaTraDataSet.EmployeeApplicationDataTable();
        }

        public garsaTraDataSet.EmployeeApplicationDataTable Load()
        {
            return Load(Guid.Empty);
        }

        public garsaTraDataSet.EmployeeApplicationDataTable Load(Guid EmployeeGUID)
        {
            return Load(EmployeeGUID, string.Empty);
        }
        public garsaTraDataSet.EmployeeApplicationDataTable Load(string Application)
        {
            return Load(Guid.Empty, Application);
        }
        public garsaTraDataSet.EmployeeApplicationDataTable Load(Guid EmployeeGUID, string Application)
        {
            _employeeGUID = EmployeeGUID;
            return GetEmployeeApplication(Application);
        }

        private garsaTraDataSet.EmployeeApplicationDataTable GetEmployeeApplication(string Application)
        {
            garsaTraDataSet.EmployeeApplicationDataTable dt = new garsaTraDataSet.EmployeeApplicationDataTable();
            using (SqlConnection conn = new SqlConnection(_connection))
            {
                conn.Open();
                using (SqlDataAdapter da = new SqlDataAdapter("usp_EmployeeApplicationGet", conn))
                {
                    da.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                    // Allows the procedure 180 seconds, three minutes, before the command times
                    // out; the SqlCommand default is 30 seconds.
                    da.SelectCommand.CommandTimeout = 180;
                    try
                    {
                        da.SelectCommand.Parameters.Add("@EmployeeGUID", System.Data.SqlDbType.UniqueIdentifier).Value = _employeeGUID;
                        da.SelectCommand.Parameters.Add("@Application", System.Data.SqlDbType.VarChar, 50).Value = Application;
                        da.Fill(dt);
                    }
                    catch (Exception e)
                    {
                        // On any failure the message is logged at information level, the partly
                        // filled table is disposed and nulled, and the exception is rethrown, so a
                        // caller never receives a half-filled table.
                        garsaTra.Logging.Log.Information(e.Message);
                        dt.Dispose();
                        dt = null;
                        throw e;
                    }
                }
            }
            return dt;
        }

        #region IDisposable Members

        public void Dispose()
        {
        }
        #endregion
    }
}
