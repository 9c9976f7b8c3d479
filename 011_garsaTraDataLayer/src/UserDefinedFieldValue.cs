/*
 * Maps single value rows of a user-defined field onto stored procedures for insert, upsert, update
 * and delete. Each value is identified by a pair of keys, the owning field's UDFGUID and its own
 * UDFValuesGUID. The static builders return stored-procedure commands with SourceColumn mappings;
 * UserDefinedFieldValues hands InsertCommand, UpdateCommand and DeleteCommand to a SqlDataAdapter
 * for whole-table saves. The instance methods take one typed row, set the parameter values
 * directly, execute on a connection they open and dispose themselves, and map unique-key
 * violations to DuplicateRecordFound.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using garsaTra.Common;

namespace garsaTra.DataLayer
{
    public class UserDefinedFieldValue
    {
        /// <summary>
        /// Read from Connections.CurrentConnection when the instance is built; each method opens
        /// its own connection from it.
        /// </summary>
        private string _Connection = ""; 
        public UserDefinedFieldValue()
        {
            _Connection = Connections.CurrentConnection;
        }
        public static SqlCommand InsertCommand(SqlConnection conn)
        {
            SqlCommand InsertCommand = new SqlCommand("usp_UserDefinedFieldValuesInsert", conn);
            InsertCommand.CommandType = CommandType.StoredProcedure;

            InsertCommand.Parameters.Add("@UserDefinedFieldGUID", SqlDbType.UniqueIdentifier).SourceColumn = "UDFGUID";
            InsertCommand.Parameters.Add("@UDFValuesGUID", SqlDbType.UniqueIdentifier).SourceColumn = "UDFValuesGUID";
            // No size is given for @Data, so its size is taken from the value at execution time
            // rather than capped here.
            InsertCommand.Parameters.Add("@Data", SqlDbType.NVarChar).SourceColumn = "Data";
            // When used through a data adapter, @DisplayName is filled from the Description
            // column, not from a DisplayName column.
            InsertCommand.Parameters.Add("@DisplayName", SqlDbType.NVarChar, 250).SourceColumn = "Description";
            InsertCommand.Parameters.Add("@ValidationData", SqlDbType.NVarChar, 500).SourceColumn = "ValidationData";
            InsertCommand.Parameters.Add("@Visible", SqlDbType.Bit).SourceColumn = "Visible";


            return InsertCommand;
        }

        public static SqlCommand UpsertCommand(SqlConnection conn)
        {
            SqlCommand InsertCommand = new SqlCommand("usp_UserDefinedFieldValuesUpsert", conn);
            InsertCommand.CommandType = CommandType.StoredProcedure;

            InsertCommand.Parameters.Add("@UserDefinedFieldGUID", SqlDbType.UniqueIdentifier).SourceColumn = "UDFGUID";
            InsertCommand.Parameters.Add("@UDFValuesGUID", SqlDbType.UniqueIdentifier).SourceColumn = "UDFValuesGUID";
            InsertCommand.Parameters.Add("@Data", SqlDbType.NVarChar).SourceColumn = "Data";
            InsertCommand.Parameters.Add("@DisplayName", SqlDbType.NVarChar, 250).SourceColumn = "DisplayName";
            InsertCommand.Parameters.Add("@ValidationData", SqlDbType.NVarChar, 500).SourceColumn = "ValidationData";
            InsertCommand.Parameters.Add("@Visible", SqlDbType.Bit).SourceColumn = "Visible";
            return InsertCommand;
        }

        public static SqlCommand UpdateCommand(SqlConnection conn)
        {
            SqlCommand UpdateCommand = new SqlCommand("usp_UserDefinedFieldValuesUpdate", conn);
            UpdateCommand.CommandType = CommandType.StoredProcedure;
            UpdateCommand.Parameters.Add("@UserDefinedFieldGUID", SqlDbType.UniqueIdentifier).SourceColumn = "UDFGUID";
            UpdateCommand.Parameters.Add("@UDFValuesGUID", SqlDbType.UniqueIdentifier).SourceColumn = "UDFValuesGUID";
            UpdateCommand.Parameters.Add("@Data", SqlDbType.NVarChar).SourceColumn = "Data";
            UpdateCommand.Parameters.Add("@DisplayName", SqlDbType.NVarChar, 250).SourceColumn = "Description";
            UpdateCommand.Parameters.Add("@ValidationData", SqlDbType.NVarChar, 500).SourceColumn = "ValidationData";
            UpdateCommand.Parameters.Add("@Visible", SqlDbType.Bit).SourceColumn = "Visible";
            return UpdateCommand;
        }

        /// <summary>
        /// Both keys are needed to pick one value, since a single field owns many values.
        /// </summary>
        public static SqlCommand DeleteCommand(SqlConnection conn)
        {
            SqlCommand DeleteCommand = new SqlCommand("usp_UserDefinedFieldValuesDelete", conn);
            DeleteCommand.CommandType = CommandType.StoredProcedure;
            DeleteCommand.Parameters.Add("@UserDefinedFieldGUID", SqlDbType.UniqueIdentifier).SourceColumn = "UDFGUID";
            DeleteCommand.Parameters.Add("@UDFValuesGUID", SqlDbType.UniqueIdentifier).SourceColumn = "UDFValuesGUID";


            return DeleteCommand;
        }

        public void Add(udfDataSet.UDFValuesRow dr)
        {
            SqlConnection Conn = new SqlConnection(this._Connection);
            SqlCommand Command = null;

            try
            {
                Conn.Open();
                Command = UserDefinedFieldValue.InsertCommand(Conn);
                Command.Parameters["@UserDefinedFieldGUID"].Value = dr.UDFGUID;
                Command.Parameters["@Data"].Value = dr.Data;
                Command.Parameters["@UDFValuesGUID"].Value = dr.UDFValuesGUID;
                Command.Parameters["@DisplayName"].Value = dr.Description;
                Command.Parameters["@ValidationData"].Value = dr.ValidationData;
                Command.Parameters["@Visible"].Value = dr.Visible;
                Command.ExecuteNonQuery();
            }
            catch (SqlException ex)
            {
                garsaTra.Logging.Log.Warning(ex.Message);
                // Only unique-key violations become DuplicateRecordFound; every other SqlException
                // is logged and rethrown.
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
                if (Command != null)
                {
                    Command.Dispose(); Command = null;
                }
                // The command is disposed only if it was built; the connection is always disposed,
                // whether the call succeeded or threw.
                Conn.Dispose(); Conn = null;
            }
        }

        /// <summary>
        /// Follows the same steps as Add and sends the same values; the only difference is the
        /// stored procedure that UpsertCommand names.
        /// </summary>
        public void Upsert(udfDataSet.UDFValuesRow dr)
        {
            SqlConnection Conn = new SqlConnection(this._Connection);
            SqlCommand Command = null;

            try
            {
                Conn.Open();
                Command = UserDefinedFieldValue.UpsertCommand(Conn);
                Command.Parameters["@UserDefinedFieldGUID"].Value = dr.UDFGUID;
                Command.Parameters["@Data"].Value = dr.Data;
                Command.Parameters["@UDFValuesGUID"].Value = dr.UDFValuesGUID;
                Command.Parameters["@DisplayName"].Value = dr.Description;
                Command.Parameters["@ValidationData"].Value = dr.ValidationData;
                Command.Parameters["@Visible"].Value = dr.Visible;
                Command.ExecuteNonQuery();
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
                if (Command != null)
                {
                    Command.Dispose(); Command = null;
                }
                Conn.Dispose(); Conn = null;
            }
        }


        public void Update(udfDataSet.UDFValuesRow dr)
        {
            SqlConnection Conn = new SqlConnection(this._Connection);
            SqlCommand Command = null;

            try
            {
                Conn.Open();
                Command = UserDefinedFieldValue.UpdateCommand(Conn);
                Command.Parameters["@UserDefinedFieldGUID"].Value = dr.UDFGUID;
                Command.Parameters["@Data"].Value = dr.Data;
                Command.Parameters["@UDFValuesGUID"].Value = dr.UDFValuesGUID;
                Command.Parameters["@DisplayName"].Value = dr.Description;
                Command.Parameters["@ValidationData"].Value = dr.ValidationData;
                Command.Parameters["@Visible"].Value = dr.Visible;
                Command.ExecuteNonQuery();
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
                if (Command != null)
                {
                    Command.Dispose(); Command = null;
                }
                Conn.Dispose(); Conn = null;
            }
        }

        /// <summary>
        /// Both keys are passed straight through; any SqlException is logged and rethrown without
        /// mapping.
        /// </summary>
        public void Delete(Guid UDFGUID,Guid UDFValuesGUID)
        {
            SqlConnection Conn = new SqlConnection(this._Connection);
            SqlCommand Command = null;

            try
            {
                Conn.Open();
                Command = UserDefinedFieldValue.DeleteCommand(Conn);
                Command.Parameters["@UserDefinedFieldGUID"].Value = UDFGUID;
                Command.Parameters["@UDFValuesGUID"].Value = UDFValuesGUID;
                Command.ExecuteNonQuery();
            }
            catch (SqlException ex)
            {
                garsaTra.Logging.Log.Warning(ex.Message);
                throw ex;
            }
            finally
            {
                if (Command != null)
                {
                    Command.Dispose(); Command = null;
                }
                Conn.Dispose(); Conn = null;
            }
        }
    }
}
