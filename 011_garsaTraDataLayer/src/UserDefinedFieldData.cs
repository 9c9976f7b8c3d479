/*
 * Moves user-defined field values between a typed UDF data table and SQL Server. The three static
 * builders create stored-procedure commands whose parameters are bound to row columns by
 * SourceColumn. Update hands these commands to a SqlDataAdapter, which picks one for each changed
 * row. Two Load methods fill a new table from different read procedures, and the connection string
 * is captured once in the constructor.
 */
using System;
using System.Data.SqlClient;
using garsaTra.Logging;

namespace garsaTra.DataLayer
{
    public class UserDefinedFieldData
    {
        #region Data Members
        /// <summary>
        /// Read from Connections.CurrentConnection when the object is built and used by every later
        /// call.
        /// </summary>
        private string	_connection	= string.Empty;
        #endregion

        #region Construction
        public UserDefinedFieldData()
        {
            _connection	= garsaTra.DataLayer.Connections.CurrentConnection;
        }
        #endregion
        #region Insert
        /// <summary>
        /// The command is returned unopened, and its parameters get no values here; the adapter
        /// copies them from each row's columns at update time.
        /// </summary>
        public static System.Data.SqlClient.SqlCommand InsertCommand(System.Data.SqlClient.SqlConnection conn)
        {
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("usp_UserDefinedFieldDataInsertByEntityType", conn);
            cmd.CommandType	= System.Data.CommandType.StoredProcedure;
            cmd.Parameters.Add("@EntityGUID",		System.Data.SqlDbType.UniqueIdentifier).SourceColumn	= "EntityGUID";
            cmd.Parameters.Add("@UDFGUID",			System.Data.SqlDbType.UniqueIdentifier).SourceColumn	= "UDFGUID";
            cmd.Parameters.Add("@UDFValuesGUID",	System.Data.SqlDbType.UniqueIdentifier).SourceColumn	= "UDFValuesGUID";
            cmd.Parameters.Add("@Data",				System.Data.SqlDbType.NVarChar).SourceColumn			= "Data";
            // The parameter and column names differ here: @EntityTypeID takes the row's
            // UDFEntityTypeID.
            cmd.Parameters.Add("@EntityTypeID",     System.Data.SqlDbType.Int).SourceColumn                 = "UDFEntityTypeID";
            return cmd;
        }
        #endregion
        #region Update
        public static System.Data.SqlClient.SqlCommand UpdateCommand(System.Data.SqlClient.SqlConnection conn)
        {
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("usp_UserDefinedFieldDataUpdateByEntityType", conn);
            cmd.CommandType	= System.Data.CommandType.StoredProcedure;
            cmd.Parameters.Add("@EntityGUID",		System.Data.SqlDbType.UniqueIdentifier).SourceColumn	= "EntityGUID";
            cmd.Parameters.Add("@UDFGUID",			System.Data.SqlDbType.UniqueIdentifier).SourceColumn	= "UDFGUID";
            cmd.Parameters.Add("@UDFValuesGUID",	System.Data.SqlDbType.UniqueIdentifier).SourceColumn	= "UDFValuesGUID";
            cmd.Parameters.Add("@Data",				System.Data.SqlDbType.NVarChar).SourceColumn			= "Data";
            cmd.Parameters.Add("@EntityTypeID",     System.Data.SqlDbType.Int).SourceColumn                 = "UDFEntityTypeID";
            return cmd;
        }
        #endregion
        #region Delete
        /// <summary>
        /// Sends only the two keys and the type; Data and UDFValuesGUID play no part in a delete.
        /// </summary>
        public static System.Data.SqlClient.SqlCommand DeleteCommand(System.Data.SqlClient.SqlConnection conn)
        {
            System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand("usp_UserDefinedFieldDataDeleteByEntityType", conn);
            cmd.CommandType	= System.Data.CommandType.StoredProcedure;
            cmd.Parameters.Add("@EntityGUID",		System.Data.SqlDbType.UniqueIdentifier).SourceColumn	= "EntityGUID";
            cmd.Parameters.Add("@UDFGUID",			System.Data.SqlDbType.UniqueIdentifier).SourceColumn	= "UDFGUID";
            cmd.Parameters.Add("@EntityTypeID",     System.Data.SqlDbType.Int).SourceColumn                 = "UDFEntityTypeID";
            return cmd;
        }
        #endregion
        /// <summary>
        /// The adapter runs InsertCommand for Added rows, UpdateCommand for Modified rows and
        /// DeleteCommand for Deleted rows, and skips Unchanged ones. It opens and closes conn
        /// itself.
        /// </summary>
        public void Update(udfDataSet.UDFDataDataTable dt)
        {
            using (SqlConnection conn = new SqlConnection(_connection))
            {
                using (SqlDataAdapter adapter = new SqlDataAdapter())
                {
                    try
                    {
                        // A row that fails gets its RowError set, and the adapter moves on to the
                        // next row instead of throwing, so failures show up in dt.HasErrors and in
                        // each row's RowError.
                        adapter.ContinueUpdateOnError = true;
                        adapter.InsertCommand = UserDefinedFieldData.InsertCommand(conn);
                        adapter.UpdateCommand = UserDefinedFieldData.UpdateCommand(conn);
                        adapter.DeleteCommand = UserDefinedFieldData.DeleteCommand(conn);
                        adapter.Update(dt);
                    }
                    catch (System.Data.SqlClient.SqlException)
                    {
                        throw;
                    }
                    catch (System.Exception)
                    {
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Returns a new table filled by usp_UserDefinedFieldDataGetByEntityType, which is empty,
        /// not null, when nothing matches.
        /// </summary>
        public udfDataSet.UDFDataDataTable Load(Guid	entityGUID, int entityTypeID)
        {
            udfDataSet.UDFDataDataTable lDataTable = new udfDataSet.UDFDataDataTable();

            using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(_connection))
            {
                using (SqlDataAdapter adapter = new SqlDataAdapter("usp_UserDefinedFieldDataGetByEntityType", conn))
                {
                    adapter.SelectCommand.CommandType	= System.Data.CommandType.StoredProcedure;
                    adapter.SelectCommand.Parameters.Add("@EntityGUID", System.Data.SqlDbType.UniqueIdentifier).Value	= entityGUID;
                    adapter.SelectCommand.Parameters.Add("@EntityTypeID", System.Data.SqlDbType.Int).Value				= entityTypeID;
                    adapter.Fill(lDataTable);
                }
            }

            return lDataTable;
        }

        /// <summary>
        /// Uses the same procedure as UDFEntityValues but also passes the entity GUID.
        /// </summary>
        public udfDataSet.UDFDataDataTable LoadByGroupAndEntityType(Guid EntityGUID, Guid UDFGroupGUID, int UDFEntityTypeID)
        {
            udfDataSet.UDFDataDataTable lDataTable = new udfDataSet.UDFDataDataTable();

            using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(_connection))
            {
                using (SqlDataAdapter adapter = new SqlDataAdapter("usp_UDFEntityDataGet", conn))
                {
                    adapter.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                    adapter.SelectCommand.Parameters.Add("@EntityGUID", System.Data.SqlDbType.UniqueIdentifier).Value = EntityGUID;
                    adapter.SelectCommand.Parameters.Add("@UDFGroupGUID", System.Data.SqlDbType.UniqueIdentifier).Value = UDFGroupGUID;
                    // AddWithValue infers the Int type from the int argument, matching the
                    // explicitly typed parameters above.
                    adapter.SelectCommand.Parameters.AddWithValue("@UDFEntityTypeID", UDFEntityTypeID);
                    adapter.Fill(lDataTable);
                }
            }

            return lDataTable;
        }
    }
}
