using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;

namespace garsaTra.DataLayer
{
    public class EmployeeApplication : DataModifiable<garsaTraDataSet.EmployeeApplicationRow>
    {
        #region Constructors
        public EmployeeApplication(SqlConnection Connection)
        {
            SetSelectCommand("usp_EmployeeApplicationGet", GetCommandParameters(), Connection);
            SetInsertCommand("usp_EmployeeApplicationInsert", GetCommandParameters(), Connection);
            SetUpdateCommand("usp_EmployeeApplicationUpdate", GetCommandParameters(), Connection);
            SetDeleteCommand("usp_EmployeeApplicationDelete", GetCommandParameters(PrimaryKeyColumnOnly: true), Connection);
        }

        public EmployeeApplication()
            : this(null)
        {
        }
        #endregion


        #region Custom Methods
        /// <summary>
        /// Returns a total number of licenses in the system as well as a current usage
        /// </summary>
        /// <param name="Application">Untill we have users and groups, this will be "Mobile" for the app name.
        /// Later this will be the Group ID, which is fixed to "Mobile".  Versions and options will replace it.
        /// </param>
        /// <param name="Total">Total number of licenses for this request</param>
        /// <param name="InUse">Number of licesses currently checked out</param>
        public void GetUsage(string Application, out int Total, out int InUse)
        {
            // Both outputs stay 0 when the procedure returns no row, so an unknown application
            // reads as "no licences, none in use".
            Total = 0;
            InUse = 0;
            using (SqlConnection conn = new SqlConnection(Connections.CurrentConnection))
            {
                using (SqlCommand cmd = new SqlCommand("usp_EmployeeApplicationGetUsage", conn))
                {
                    conn.Open();
                    cmd.CommandType = System.Data.CommandType.StoredProcedure;
                    cmd.Parameters.Add("@Application", System.Data.SqlDbType.VarChar, 50).Value = Application;
                    using (SqlDataReader rdr = cmd.ExecuteReader(System.Data.CommandBehavior.SingleRow))
                    {
                        if (rdr.Read())
                        {
                            // Throws if either column is missing or holds NULL, because GetInt32
                            // does not accept DBNull.
                            Total = rdr.GetInt32(rdr.GetOrdinal("Total"));
                            InUse = rdr.GetInt32(rdr.GetOrdinal("InUse"));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Determines if a per employee license exists for the given employee
        /// </summary>
        /// <param name="EmployeeGUID">Employee to search for</param>
        /// <param name="Application">Untill we have users and groups, this will be "Mobile" for the app name.
        /// Later this will be the Group ID, which is fixed to "Mobile".  Versions and options will replace it.
        /// </param>
        /// <returns>True if exists, False otherwise.</returns>
        public bool Select(Guid EmployeeGUID, string Application)
        {
            // Opens its own connection rather than using SelectCommand; only whether a first row
            // exists matters, not its contents.
            bool Exists = false;
            using(SqlConnection conn = new SqlConnection(Connections.CurrentConnection))
            {
                using (SqlCommand cmd = new SqlCommand("usp_EmployeeApplicationGet", conn))
                {
                    conn.Open();
                    cmd.CommandType = System.Data.CommandType.StoredProcedure;
                    cmd.Parameters.Add("@EmployeeGUID", System.Data.SqlDbType.UniqueIdentifier).Value = EmployeeGUID;
                    cmd.Parameters.Add("@Application", System.Data.SqlDbType.VarChar, 50).Value = Application;
                    
                    using(SqlDataReader rdr = cmd.ExecuteReader(CommandBehavior.SingleRow))
                    {
                        if (rdr.Read())
                        {
                            Exists = true;
                        }
                    }
                }
                return Exists;
            }
        }

        /// <summary>
        /// Deletes an employee license given the Employee GUID
        /// </summary>
        /// <param name="EmployeeGUID">Employee to delete</param>
        /// <param name="Application">Untill we have users and groups, this will be "Mobile" for the app name.
        /// Later this will be the Group ID, which is fixed to "Mobile".  Versions and options will replace it.
        /// </param>
        public void Delete(Guid EmployeeGUID, string Application)
        {
            // @Application is set afresh on the shared DeleteCommand for each call. A null
            // Application throws here.
            if (DeleteCommand.Parameters.Contains("@Application"))
            {
                DeleteCommand.Parameters.RemoveAt("@Application");
            }
            if (Application.Trim().Length > 0)
            {
                DeleteCommand.Parameters.Add("@Application", SqlDbType.VarChar, 50).Value = Application;
            }
                
            // If @Application was not added, the delete is sent with @EmployeeGUID alone.
            Delete("@EmployeeGUID", EmployeeGUID);
        }

        #endregion

        internal override SqlParameter[] GetCommandParameters(bool PrimaryKeyColumnOnly = false)
        {
            List<SqlParameter> sps = new List<SqlParameter>();
            // EmployeeGUID is always included because it is the key used by Delete.
            sps.Add(new SqlParameter("@EmployeeGUID", System.Data.SqlDbType.UniqueIdentifier) { SourceColumn = "EmployeeGUID" });
            if (!PrimaryKeyColumnOnly)
            {
                sps.Add(new SqlParameter("@Application", System.Data.SqlDbType.VarChar, 50, "Application"));
            }

            return sps.ToArray();
        }

        internal override void UpdateCommandParameters(garsaTraDataSet.EmployeeApplicationRow DataRow, SqlCommand Cmd)
        {
            // Throws if the command lacks @Application, which the primary-key-only delete command
            // does.
            Cmd.Parameters["@EmployeeGUID"].Value = DataRow.EmployeeGUID;
            Cmd.Parameters["@Application"].Value = DataRow.Application;
        }
    }
}
