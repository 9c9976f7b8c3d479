/*
 * Maps user-defined field rows of the typed udfDataSet onto stored procedures for insert, update
 * and delete. The three static command builders each return a stored-procedure command whose
 * parameters carry SourceColumn mappings, so a SqlDataAdapter can fill them from DataRow columns.
 * The instance methods reuse the same builders but set each parameter value by hand from one typed
 * row, then run it on a connection they open and dispose themselves. SQL errors are logged, and
 * constraint-violation messages are turned into DuplicateRecordFound so callers can tell a
 * duplicate from other failures.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using garsaTra.Common;


namespace garsaTra.DataLayer
{
    public class UserDefinedField
    {
        /// <summary>
        /// Copied from Connections.CurrentConnection once, in the constructor; every Add, Update
        /// and Delete opens a new connection with this string, so a later change to the current
        /// connection is not seen by an existing instance.
        /// </summary>
        private string _Connection = "";
        
        public UserDefinedField()
        {
            _Connection = Connections.CurrentConnection;
        }
        /// <summary>
        /// The command is bound to conn but not opened or executed, and the caller owns its
        /// disposal. Values are left unset: a data adapter fills them through SourceColumn, while
        /// Add assigns them directly.
        /// </summary>
        public static SqlCommand InsertCommand(SqlConnection conn)
        {
            SqlCommand InsertCommand = new SqlCommand("usp_UDFInsert", conn);
            InsertCommand.CommandType = CommandType.StoredProcedure;
            
          


            InsertCommand.Parameters.Add("@UDFEntityTypeID", SqlDbType.Int).SourceColumn = "UDFEntityTypeID";
            InsertCommand.Parameters.Add("@DisplayName", SqlDbType.NVarChar, 400).SourceColumn = "DisplayName";
            InsertCommand.Parameters.Add("@Description", SqlDbType.NVarChar, 500).SourceColumn = "Description";
            InsertCommand.Parameters.Add("@UDFObjectTypeID", SqlDbType.Int).SourceColumn = "UDFObjectTypeID";
            InsertCommand.Parameters.Add("@UDFValidationTypeID", SqlDbType.Int).SourceColumn = "UDFValidationTypeID";
            InsertCommand.Parameters.Add("@RegExGUID", SqlDbType.UniqueIdentifier).SourceColumn = "RegExGUID";
            InsertCommand.Parameters.Add("@UDFGroupGUID", SqlDbType.UniqueIdentifier).SourceColumn = "UDFGroupGUID";
            InsertCommand.Parameters.Add("@Visible", SqlDbType.Bit).SourceColumn = "Visible";
            InsertCommand.Parameters.Add("@Display", SqlDbType.Bit).SourceColumn = "Display";
            InsertCommand.Parameters.Add("@DisplayOrder", SqlDbType.Int).SourceColumn = "DisplayOrder";
            // A size of -1 makes the parameter nvarchar(max), so DefaultData has no length cap on
            // this side.
            InsertCommand.Parameters.Add("@DefaultData", SqlDbType.NVarChar, -1).SourceColumn = "DefaultData";
            InsertCommand.Parameters.Add("@HeaderText", SqlDbType.NVarChar, 250).SourceColumn = "HeaderText";
            InsertCommand.Parameters.Add("@FooterText", SqlDbType.NVarChar, 250).SourceColumn = "FooterText";
            InsertCommand.Parameters.Add("@PivotName", SqlDbType.NVarChar, 500).SourceColumn = "PivotName";
            InsertCommand.Parameters.Add("@AlxRequired", SqlDbType.Bit).SourceColumn = "AlxRequired";
            // The key is supplied by the caller in the row; nothing here generates it.
            InsertCommand.Parameters.Add("@UDFGUID", SqlDbType.UniqueIdentifier).SourceColumn = "UDFGUID";

            return InsertCommand;
        }

        /// <summary>
        /// Only the key and six columns are sent, so edits to other columns, such as
        /// UDFEntityTypeID, Display, DefaultData, HeaderText, FooterText or AlxRequired, never
        /// reach the database through this command.
        /// </summary>
        public static SqlCommand UpdateCommand(SqlConnection conn)
        {
            SqlCommand UpdateCommand = new SqlCommand("usp_UDFUpdate", conn);
            UpdateCommand.CommandType = CommandType.StoredProcedure;
            UpdateCommand.Parameters.Add("@UDFGUID", SqlDbType.UniqueIdentifier).SourceColumn = "UDFGUID";
            // This Add overload takes the source column as its fourth argument, which gives the
            // same mapping as setting SourceColumn on the other lines.
            UpdateCommand.Parameters.Add("@DisplayName", SqlDbType.NVarChar, 400, "DisplayName");
            UpdateCommand.Parameters.Add("@Description", SqlDbType.NVarChar, 500, "Description");
            UpdateCommand.Parameters.Add("@UDFObjectTypeID", SqlDbType.Int).SourceColumn = "UDFObjectTypeID";
            UpdateCommand.Parameters.Add("@Visible", SqlDbType.Bit).SourceColumn = "Visible";
            UpdateCommand.Parameters.Add("@DisplayOrder", SqlDbType.Int).SourceColumn = "DisplayOrder";
            UpdateCommand.Parameters.Add("@PivotName", SqlDbType.NVarChar, 500, "PivotName");
            return UpdateCommand;
        }

        /// <summary>
        /// Deletion is keyed by UDFGUID alone.
        /// </summary>
        public static SqlCommand DeleteCommand(SqlConnection conn)
        {
            SqlCommand DeleteCommand = new SqlCommand("usp_UDFDelete", conn);
            DeleteCommand.CommandType = CommandType.StoredProcedure;
            DeleteCommand.Parameters.Add("@UDFGUID", SqlDbType.UniqueIdentifier).SourceColumn = "UDFGUID";
            return DeleteCommand;
        }

        /// <summary>
        /// Parameters are looked up by name, so the order of the assignments below does not need to
        /// match the order in which InsertCommand declares them.
        /// </summary>
        public void Add(udfDataSet.UDFRow dr)
        {
            SqlConnection Conn = new SqlConnection(this._Connection);
            SqlCommand Command = null;
            try
            {
                Conn.Open();
                Command = garsaTra.DataLayer.UserDefinedField.InsertCommand(Conn);
                Command.Parameters["@UDFEntityTypeID"].Value = dr.UDFEntityTypeID;
                Command.Parameters["@DisplayName"].Value = dr.DisplayName;
                Command.Parameters["@DisplayOrder"].Value = dr.DisplayOrder;
                Command.Parameters["@Description"].Value = dr.Description;
                Command.Parameters["@UDFObjectTypeID"].Value = dr.UDFObjectTypeID;
                Command.Parameters["@UDFValidationTypeID"].Value = dr.UDFValidationTypeID;
                
                // Only RegExGUID is checked before use: a null column and a value of Guid.Empty
                // are both sent as SQL NULL, while every other value goes in as read from the row.
                if (!dr.IsRegExGUIDNull() && dr.RegExGUID!=Guid.Empty)
                {
                    Command.Parameters["@RegExGUID"].Value = dr.RegExGUID;
                }
                else
                {
                    Command.Parameters["@RegExGUID"].Value = DBNull.Value;
                }
                
                Command.Parameters["@UDFGroupGUID"].Value = dr.UDFGroupGUID;
                Command.Parameters["@Visible"].Value = dr.Visible;
                Command.Parameters["@Display"].Value = dr.Display;
                Command.Parameters["@DefaultData"].Value = dr.DefaultData;
                Command.Parameters["@HeaderText"].Value = dr.HeaderText;
                Command.Parameters["@FooterText"].Value = dr.FooterText;
                Command.Parameters["@PivotName"].Value = dr.PivotName;
                Command.Parameters["@AlxRequired"].Value = dr.ALXRequired;
                Command.Parameters["@UDFGUID"].Value = dr.UDFGUID;
                Command.ExecuteNonQuery();
            }
            catch (SqlException ex)
            {
                garsaTra.Logging.Log.Warning(ex.Message);
                if (ex.Message.ToUpper().IndexOf("VIOLATION OF UNIQUE KEY CONSTRAINT") != -1)
                {
                    throw new DuplicateRecordFound();
                }
                else if (ex.Message.ToUpper().IndexOf("VIOLATION OF PRIMARY KEY CONSTRAINT") != -1)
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
                // Command is still null when Open or InsertCommand throws, so it is disposed only
                // if it was built; the connection is always disposed.
                if (Command != null)
                {
                    Command.Dispose(); Command = null;
                }
                Conn.Dispose(); Conn = null;
            }
        }

        /// <summary>
        /// Sends only the key and the six columns that UpdateCommand declares, taken from the typed
        /// row.
        /// </summary>
        public void Update(udfDataSet.UDFRow dr)
        {
            SqlConnection Conn = new SqlConnection(this._Connection);
            SqlCommand Command = null;

            try
            {
                Conn.Open();
                Command = garsaTra.DataLayer.UserDefinedField.UpdateCommand(Conn);
                Command.Parameters["@UDFGUID"].Value = dr.UDFGUID;
                Command.Parameters["@DisplayName"].Value = dr.DisplayName;
                Command.Parameters["@DisplayOrder"].Value = dr.DisplayOrder;
                Command.Parameters["@Description"].Value = dr.Description;
                Command.Parameters["@UDFObjectTypeID"].Value = dr.UDFObjectTypeID;
                Command.Parameters["@Visible"].Value = dr.Visible;
                Command.Parameters["@PivotName"].Value = dr.PivotName;
                Command.ExecuteNonQuery();
            }
            catch (SqlException ex)
            {
                garsaTra.Logging.Log.Warning(ex.Message);
                // Unlike Add, only unique-key violations are mapped to DuplicateRecordFound here;
                // a primary-key violation is rethrown as is.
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
        /// Any SqlException is logged and rethrown unchanged, with no mapping to
        /// DuplicateRecordFound.
        /// </summary>
        public void Delete(Guid UDFGUID)
        {
            SqlConnection Conn = new SqlConnection(this._Connection);
            SqlCommand Command = null;

            try
            {
                Conn.Open();
                Command = garsaTra.DataLayer.UserDefinedField.DeleteCommand(Conn);
                Command.Parameters["@UDFGUID"].Value = UDFGUID;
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
