/*
 * Reads group-activity rows through stored procedures and writes changed rows back. Get and
 * GetCurrentByEmployee each fill a new typed table from a select procedure, and the adapter opens
 * and closes the connection itself during Fill. Update sends every pending change in a table back
 * through three procedures, and each row's state decides which one runs. Each call creates and
 * disposes of its own connection.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DataSet = System.Data.DataSet;

namespace garsaTra.DataLayer
{
    public class VKDGroupActivities
    {
        public VKDDataSet.VKDGroupActivityDataTable Get(Guid VKDGroupGUID)
        {
            VKDDataSet.VKDGroupActivityDataTable dt = new VKDDataSet.VKDGroupActivityDataTable();
            using (var conn = new SqlConnection(Connections.CurrentConnection)) {
                using (var da = new SqlDataAdapter("usp_VKDGroupActivityGet", conn)) {
                    da.SelectCommand.CommandType = CommandType.StoredProcedure;
                    // The key is set as a fixed value rather than a source column, because the
                    // command is used only to select.
                    da.SelectCommand.Parameters.Add("@VKDGroupGUID", SqlDbType.UniqueIdentifier).Value = VKDGroupGUID;
                    da.Fill(dt);
                }
            }
            return dt;
        }

        public VKDDataSet.VKDGroupActivityDataTable GetCurrentByEmployee(Guid employeeGUID)
        {
            VKDDataSet.VKDGroupActivityDataTable dt = new VKDDataSet.VKDGroupActivityDataTable();
            using (var conn = new SqlConnection(Connections.CurrentConnection)) {
                using (var da = new SqlDataAdapter("usp_VKDCurrentActivitiesByHolderGUID", conn)) {
                    da.SelectCommand.CommandType = CommandType.StoredProcedure;
                    da.SelectCommand.Parameters.Add("@HolderGUID", SqlDbType.UniqueIdentifier).Value = employeeGUID;
                    // The holder type is always the one-character value "E" here, so callers
                    // supply only the GUID.
                    da.SelectCommand.Parameters.Add("@HolderType", SqlDbType.Char, 1).Value = "E";
                    da.Fill(dt);
                }
            }
            return dt;
        }

        /// <summary>
        /// Update returns nothing to the caller. The adapter reads its row count only to detect
        /// failures.
        /// </summary>
        public void Update(VKDDataSet.VKDGroupActivityDataTable dt)
        {
            using (var conn = new SqlConnection(Connections.CurrentConnection)) {
                using (var da = new SqlDataAdapter()) {
                    da.InsertCommand = new SqlCommand("usp_VKDGroupActivityInsert", conn);
                    da.InsertCommand.CommandType = CommandType.StoredProcedure;
                    da.InsertCommand.Parameters.Add("@VKDGroupGUID", SqlDbType.UniqueIdentifier).SourceColumn = "VKDGroupGUID";
                    // NChar is fixed-length, so Parent values shorter than 100 characters are
                    // padded when sent to the procedure.
                    da.InsertCommand.Parameters.Add("@Parent", SqlDbType.NChar, 100).SourceColumn = "Parent";
                    da.InsertCommand.Parameters.Add("@ActivityGUID", SqlDbType.UniqueIdentifier).SourceColumn = "ActivityGUID";
                    // DisplayOrder is sent as SmallInt, so a value outside -32768 to 32767 fails
                    // when the parameter is converted.
                    da.InsertCommand.Parameters.Add("@DisplayOrder", SqlDbType.SmallInt).SourceColumn = "DisplayOrder";

                    da.UpdateCommand = new SqlCommand("usp_VKDGroupActivityUpdate", conn);
                    da.UpdateCommand.CommandType = CommandType.StoredProcedure;
                    da.UpdateCommand.Parameters.Add("@VKDGroupGUID", SqlDbType.UniqueIdentifier).SourceColumn = "VKDGroupGUID";
                    da.UpdateCommand.Parameters.Add("@Parent", SqlDbType.NChar, 100).SourceColumn = "Parent";
                    da.UpdateCommand.Parameters.Add("@ActivityGUID", SqlDbType.UniqueIdentifier).SourceColumn = "ActivityGUID";
                    da.UpdateCommand.Parameters.Add("@DisplayOrder", SqlDbType.SmallInt).SourceColumn = "DisplayOrder";

                    da.DeleteCommand = new SqlCommand("usp_VKDGroupActivityDelete", conn);
                    da.DeleteCommand.CommandType = CommandType.StoredProcedure;
                    da.DeleteCommand.Parameters.Add("@VKDGroupGUID", SqlDbType.UniqueIdentifier).SourceColumn = "VKDGroupGUID";
                    da.DeleteCommand.Parameters.Add("@Parent", SqlDbType.NChar, 100).SourceColumn = "Parent";
                    // The delete procedure gets group, parent and activity but not DisplayOrder,
                    // so those three columns are what it receives to pick the row.
                    da.DeleteCommand.Parameters.Add("@ActivityGUID", SqlDbType.UniqueIdentifier).SourceColumn = "ActivityGUID";

                    // The adapter runs the insert command for Added rows, the update command for
                    // Modified rows and the delete command for Deleted rows, and skips Unchanged
                    // ones. It opens the shared connection itself and accepts each row's changes
                    // once that row is saved. By default, a failing row stops the batch with an
                    // exception.
                    da.Update(dt);
                }
            }
        }


    }
}
