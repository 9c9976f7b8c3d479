/*
 * Builds the stored-procedure commands that insert, update and delete a single group record, and
 * runs them for one row at a time. The three static factories bind each parameter to a DataTable
 * column name through SourceColumn. That lets VKDGroups.Update hand them to a data adapter for
 * batch saves, while Add and Update here set the values by hand. Each instance method opens its
 * own connection from Connections.CurrentConnection and disposes of it on exit.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DataSet = System.Data.DataSet;

namespace garsaTra.DataLayer
{
    public class VKDGroup
    {
        /// <summary>
        /// The returned command is not opened. SourceColumn lets an adapter copy each row's column
        /// into the parameter, and callers running it directly set Value instead.
        /// </summary>
        public static SqlCommand InsertCommand(SqlConnection conn)
        {
            var cmd = new SqlCommand("usp_VKDGroupInsert", conn)
            {
                CommandType = CommandType.StoredProcedure
            };

            cmd.Parameters.Add("@VKDGroupGUID", SqlDbType.UniqueIdentifier).SourceColumn = "VKDGroupGUID";
            // This overload sets the type, a size of 100 and the source column in a single call.
            cmd.Parameters.Add("@DisplayName", SqlDbType.NVarChar, 100, "DisplayName");

            return cmd;
        }

        public static SqlCommand UpdateCommand(SqlConnection conn)
        {
            var cmd = new SqlCommand("usp_VKDGroupUpdate", conn)
            {
                CommandType = CommandType.StoredProcedure
            };

            cmd.Parameters.Add("@VKDGroupGUID", SqlDbType.UniqueIdentifier).SourceColumn = "VKDGroupGUID";
            cmd.Parameters.Add("@DisplayName", SqlDbType.NVarChar, 100, "DisplayName");

            return cmd;
        }

        public static SqlCommand DeleteCommand(SqlConnection conn)
        {
            var cmd = new SqlCommand("usp_VKDGroupDelete", conn)
            {
                CommandType = CommandType.StoredProcedure
            };

            // Deleting needs only the key, so no DisplayName parameter is bound.
            cmd.Parameters.Add("@VKDGroupGUID", SqlDbType.UniqueIdentifier).SourceColumn = "VKDGroupGUID";

            return cmd;
        }

        public void Add(VKDDataSet.VKDGroupRow dr)
        {			
            using (var conn = new SqlConnection(Connections.CurrentConnection)) {
                try {
                    using (SqlCommand cmd = InsertCommand(conn)) {
                        // The connection opens inside the try, so a SqlException thrown while
                        // opening is also logged and goes through the duplicate-key check.
                        conn.Open();
						
                        cmd.Parameters["@VKDGroupGUID"].Value = dr.VKDGroupGUID;
                        cmd.Parameters["@DisplayName"].Value = dr.DisplayName;

                        cmd.ExecuteNonQuery();
                    }
                } catch (SqlException e) {
					Logging.Log.Warning(e.Message);
					// A duplicate key is recognised only by searching the server's message text,
					// ignoring case under the current culture. Every other SqlException is logged
					// and rethrown.
					if (e.Message.IndexOf("Cannot insert duplicate key", StringComparison.CurrentCultureIgnoreCase) != -1) {
						throw new garsaTra.Common.DuplicateRecordFound();
					}	else {
						throw e;
					}
                }
            }
        }

        public void Update(VKDDataSet.VKDGroupRow dr)
        {			
            using (var conn = new SqlConnection(Connections.CurrentConnection)) {
                try {
                    using (var cmd = UpdateCommand(conn)) {
                        conn.Open();
															
                        cmd.Parameters["@VKDGroupGUID"].Value = dr.VKDGroupGUID;
                        cmd.Parameters["@DisplayName"].Value = dr.DisplayName;

                        cmd.ExecuteNonQuery();
                    }					
                } catch (SqlException e) {
					Logging.Log.Warning(e.Message);
					// This uses the same mapping as Add, so a duplicate-key message from the
					// update procedure reaches callers as DuplicateRecordFound.
					if (e.Message.IndexOf("Cannot insert duplicate key", StringComparison.CurrentCultureIgnoreCase) != -1) {
						throw new garsaTra.Common.DuplicateRecordFound();
					}	else {
						throw e;
					}
                }	
            }			
        }

        public void Delete(Guid VKDGroupGUID)
        {
            using (var conn = new SqlConnection(Connections.CurrentConnection)) {
                // Unlike Add and Update, this method has no catch, so a SqlException reaches the
                // caller without being logged.
                using (var cmd = DeleteCommand(conn)) {
                    conn.Open();
                    cmd.Parameters["@VKDGroupGUID"].Value = VKDGroupGUID;
                    cmd.ExecuteNonQuery();
                }
            }
        }
    }
}
