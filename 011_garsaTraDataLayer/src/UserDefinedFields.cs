/*
 * Loads user-defined field definitions into a typed UDFDataTable and saves whole tables back.
 * Loading uses one of three stored procedures: by key, by group, or by display name together with
 * entity type and group. Each read logs its failure and returns null instead of throwing. Update
 * gives the command builders of UserDefinedField to a SqlDataAdapter, which applies every Added,
 * Modified and Deleted row.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using garsaTra.Logging;
using garsaTra.Common;

namespace garsaTra.DataLayer
{
    public class UserDefinedFields
    {
        /// <summary>
        /// Taken from Connections.CurrentConnection in the constructor; each load and save opens
        /// its own connection from it.
        /// </summary>
        private string _Connection = string.Empty;

        public UserDefinedFields()
        {
            _Connection = Connections.CurrentConnection;
        }

       
        /// <summary>
        /// Returns an empty table with the typed schema, ready to be filled and passed to Update.
        /// </summary>
        public static udfDataSet.UDFDataTable NewDataTable()
        {
            return new udfDataSet.UDFDataTable();
        }

        /// <summary>
        /// Sends Guid.Empty for both the field key and the group key to usp_UserDefinedFieldGet.
        /// </summary>
        public udfDataSet.UDFDataTable Load()
        {
            return this.GetUserDefinedField(Guid.Empty, Guid.Empty);
        }

        public udfDataSet.UDFDataTable Load(Guid UDFGUID)
        {
            return this.GetUserDefinedField(UDFGUID, Guid.Empty);
        }

        /// <summary>
        /// Unlike the Load overloads, this goes through usp_UDFGet, which takes only the group key.
        /// </summary>
        public udfDataSet.UDFDataTable LoadByGroup(Guid UDFGroupGUID)
        {
            return this.GetUDF(UDFGroupGUID);
        }

        public udfDataSet.UDFDataTable LoadByDisplayName(String DisplayName,Int32 UDFEntityTypeID,Guid UDFGroupGUID)
        {
            udfDataSet.UDFDataTable ds = new udfDataSet.UDFDataTable();
            using (SqlConnection sqlConnection = new SqlConnection(_Connection))
            {
                using (SqlDataAdapter sqlDataAdapter = new SqlDataAdapter())
                {
                    try
                    {
                        sqlDataAdapter.SelectCommand = new SqlCommand("usp_UDFGetByDisplayName", sqlConnection);
                        sqlDataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                        sqlDataAdapter.SelectCommand.Parameters.Add("@UDFGroupGUID", SqlDbType.UniqueIdentifier).Value = UDFGroupGUID;
                        // AddWithValue sets the parameter type from the value, so the string is
                        // sent as NVarChar and the Int32 as Int.
                        sqlDataAdapter.SelectCommand.Parameters.AddWithValue("@DisplayName", DisplayName);
                        sqlDataAdapter.SelectCommand.Parameters.AddWithValue("@UDFEntityTypeID",UDFEntityTypeID);
                        sqlDataAdapter.Fill(ds);
                    }
                    catch (Exception ex)
                    {
                        Log.Warning(ex.Message);
                        ds.Dispose();
                        ds = null;
                    }
                    // The return sits inside both using blocks, so the adapter and the connection
                    // are disposed after ds is picked up; on failure ds is null.
                    return ds;
                }
            }
        }

        /// <summary>
        /// Errors are logged and reported as a null table, and the connection is disposed in every
        /// case.
        /// </summary>
        private udfDataSet.UDFDataTable GetUDF(Guid UDFGroupGuid)
        {
            SqlConnection sqlConnection = new SqlConnection(_Connection);
            SqlDataAdapter sqlDataAdapter = new SqlDataAdapter();
            udfDataSet.UDFDataTable ds = new udfDataSet.UDFDataTable();
            try
            {
                sqlDataAdapter.SelectCommand = new SqlCommand("usp_UDFGet", sqlConnection);
                sqlDataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                sqlDataAdapter.SelectCommand.Parameters.Add("@UDFGroupGUID", SqlDbType.UniqueIdentifier).Value = UDFGroupGuid;
                sqlDataAdapter.Fill(ds);
            }
            catch (Exception ex)
            {
                Log.Warning(ex.Message);
                ds.Dispose();
                ds = null;
            }
            finally
            {
                sqlConnection.Dispose();
                sqlConnection = null;
            }
            return ds;
        }

        /// <summary>
        /// The shown callers always pass Guid.Empty for UDFGroupGuid, so only the field key varies.
        /// </summary>
        private udfDataSet.UDFDataTable GetUserDefinedField(Guid UDFGuid, Guid UDFGroupGuid)
        {
            SqlConnection sqlConnection = new SqlConnection(_Connection);
            SqlDataAdapter sqlDataAdapter = new SqlDataAdapter();
            udfDataSet.UDFDataTable ds = new udfDataSet.UDFDataTable();
            try
            {
                sqlDataAdapter.SelectCommand = new SqlCommand("usp_UserDefinedFieldGet", sqlConnection);
                sqlDataAdapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                sqlDataAdapter.SelectCommand.Parameters.Add("@UserDefinedFieldGUID", SqlDbType.UniqueIdentifier).Value = UDFGuid;
                sqlDataAdapter.SelectCommand.Parameters.Add("@UserDefinedFieldGroupGUID", SqlDbType.UniqueIdentifier).Value = UDFGroupGuid;

                sqlDataAdapter.Fill(ds);
            }
            catch (Exception ex)
            {
                Log.Warning(ex.Message);
                ds.Dispose();
                ds = null;
            }
            finally
            {
                sqlConnection.Dispose();
                sqlConnection = null;
            }
            return ds;
        }


        /// <summary>
        /// The UpdateCommand used here sends only the key and six columns, so changes to other
        /// columns of modified rows are not saved. Only unique-key violations become
        /// DuplicateRecordFound; other SQL errors are logged and rethrown.
        /// </summary>
        public void Update(udfDataSet.UDFDataTable dt)
        {
            SqlConnection Conn = new SqlConnection(this._Connection);
            SqlDataAdapter Adapter = new SqlDataAdapter();

            try
            {
                Adapter.InsertCommand = garsaTra.DataLayer.UserDefinedField.InsertCommand(Conn);
                Adapter.UpdateCommand = garsaTra.DataLayer.UserDefinedField.UpdateCommand(Conn);
                Adapter.DeleteCommand = garsaTra.DataLayer.UserDefinedField.DeleteCommand(Conn);
                Adapter.Update(dt);
            }
            catch (SqlException ex)
            {
                garsaTra.Logging.Log.Warning(ex.Message);
                if (ex.Message.ToUpper().IndexOf("VIOLATION OF UNIQUE KEY CONSTRAINT") != -1)
                {
                    throw new DuplicateRecordFound();
                }
                else
                {
                    throw ex;
                }
            }
            finally
            {
                Adapter.Dispose(); Adapter = null;
                Conn.Dispose(); Conn = null;
            }
        }
    }
}
