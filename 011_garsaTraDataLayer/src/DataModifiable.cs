using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;

namespace garsaTra.DataLayer
{
    /// <summary>
    /// Abstarct CRUD mapper base class.
    /// </summary>
    /// <typeparam name="T">DataRow type for this Mapper</typeparam>
    public abstract class DataModifiable<T> : IDisposable where T : System.Data.DataRow
    {
        #region Fields
        /// <summary>
        /// Filled from Connections.CurrentConnection at construction; the mappers below read
        /// Connections.CurrentConnection again on every call, so this field is not what they
        /// connect with.
        /// </summary>
        protected string _connection;
        #endregion

        #region Constructors
        public DataModifiable()
        {
            _connection = Connections.CurrentConnection;
        }
        #endregion

        #region SqlCommand helpers
        /// <summary>
        /// Derived classes return fresh parameter objects on each call, because one SqlParameter
        /// can belong to only one command's collection at a time.
        /// </summary>
        internal abstract SqlParameter[] GetCommandParameters(bool PrimaryKeyColumnOnly = false);

        internal SqlCommand InsertCommand { get; private set; }
        internal SqlCommand UpdateCommand { get; private set; }
        internal SqlCommand DeleteCommand { get; private set; }
        internal SqlCommand SelectCommand { get; private set; }

        /// <summary>
        /// This helper method will setup the Inset SqlCommnad for the DataModifiable component.
        /// </summary>
        /// <param name="Command">Name of the command. I.E. usp_EquipmentInsert</param>
        /// <param name="Parameters">Array of SqlParameters that this insert needs.</param>
        /// <param name="Connection">An already opened SqlConnection for this mapper to use.</param>
        internal void SetInsertCommand(string Command, SqlParameter[] Parameters, SqlConnection Connection = null)
        {
            InsertCommand = SetCommand(Command, Parameters, Connection);
        }

        /// <summary>
        /// This helper method will setup the Update SqlCommnad for the DataModifiable component.
        /// </summary>
        /// <param name="Command">Name of the command. I.E. usp_EquipmentUpdate</param>
        /// <param name="Parameters">Array of SqlParameters that this update needs.</param>
        /// <param name="Connection">An already opened SqlConnection for this mapper to use.</param>
        internal void SetUpdateCommand(string Command, SqlParameter[] Parameters, SqlConnection Connection = null)
        {
            UpdateCommand = SetCommand(Command, Parameters, Connection);
        }

        /// <summary>
        /// This helper method will setup the Delete SqlCommnad for the DataModifiable component.
        /// </summary>
        /// <param name="Command">Name of the command. I.E. usp_EquipmentDelete</param>
        /// <param name="Parameters">Array of SqlParameters that this delete needs.</param>
        /// <param name="Connection">An already opened SqlConnection for this mapper to use.</param>
        internal void SetDeleteCommand(string Command, SqlParameter[] Parameters, SqlConnection Connection = null)
        {
            DeleteCommand = SetCommand(Command, Parameters, Connection);
        }

        /// <summary>
        /// This helper method will setup the Select SqlCommnad for the DataModifiable component.
        /// </summary>
        /// <param name="Command">Name of the command. I.E. usp_EquipmentGet</param>
        /// <param name="Parameters">Array of SqlParameters that this select needs.</param>
        /// <param name="Connection">An already opened SqlConnection for this mapper to use.</param>
        internal void SetSelectCommand(string Command, SqlParameter[] Parameters, SqlConnection Connection = null)
        {
            SelectCommand = SetCommand(Command, Parameters, Connection);
        }

        /// <summary>
        /// Connection may be null here; AddUpdate and Delete attach a newly opened connection just
        /// before running the command.
        /// </summary>
        private SqlCommand SetCommand(string Command, SqlParameter[] Parameters, SqlConnection Connection)
        {
            SqlCommand cmd = new SqlCommand(Command, Connection);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddRange(Parameters);
            return cmd;
        }
        #endregion
        
        #region Database Mappers
        /// <summary>
        /// This function adds a given DataRow to the Data Store with Relational Database rules.
        /// Business Rule Errors are handled.
        /// </summary>
        /// <param name="StronglyTypedDataRow"></param>
        public void Add(T StronglyTypedDataRow)
        {
            AddUpdate(StronglyTypedDataRow, InsertCommand);
        }

        /// <summary>
        /// This function updates a given DataRow to the Data Store with Relational Database rules.
        /// Business Rule Errors are handled.
        /// </summary>
        /// <param name="StronglyTypedDataRow"></param>
        public void Update(T StronglyTypedDataRow)
        {
            AddUpdate(StronglyTypedDataRow, UpdateCommand);
        }

        /// <summary>
        /// Cmd is the shared Insert or Update command, so its Connection and parameter values are
        /// overwritten on each call and stay set afterwards.
        /// </summary>
        private void AddUpdate(T StronglyTypedDataRow, SqlCommand Cmd)
        {
            using (SqlConnection conn = new SqlConnection(Connections.CurrentConnection))
            {
                try
                {
                    conn.Open();
                    // The connection from the using block is attached only for this call and is
                    // disposed when the block ends, while the command still refers to it.
                    Cmd.Connection = conn;

                    UpdateCommandParameters(StronglyTypedDataRow, Cmd);

                    Cmd.ExecuteNonQuery();
                }
                catch (SqlException e)
                {
                    garsaTra.Logging.Log.Warning(e.Message);
                    // A duplicate is recognised only by this text in the server message,
                    // case-insensitively, so a localised or reworded server message is rethrown as
                    // a plain SqlException.
                    if (e.Message.IndexOf("VIOLATION OF UNIQUE KEY CONSTRAINT", StringComparison.OrdinalIgnoreCase) != -1)
                    {
                        throw new garsaTra.Common.DuplicateRecordFound();
                    }
                    else
                    {
                        // This form of throw resets the stack trace to this method.
                        throw e;
                    }
                }
            }
        }

        /// <summary>
        /// This function deletes a given DataRow to the Data Store determined by the GUID
        /// </summary>
        /// <param name="SqlParamaterName">Primary Key Column name</param>
        /// <param name="GUID">Primary Key Column value</param>
        internal void Delete(string SqlParamaterName, Guid GUID)
        {
            // When the command has no parameter named SqlParamaterName, nothing runs and nothing
            // is reported; the connection is still opened and closed.
            using (SqlConnection conn = new SqlConnection(Connections.CurrentConnection))
            {
                conn.Open();
                SqlCommand cmd = DeleteCommand;
                cmd.Connection = conn;

                if (cmd.Parameters.Contains(SqlParamaterName))
                {
                    cmd.Parameters[SqlParamaterName].Value = GUID;
                    cmd.ExecuteNonQuery();
                }
            }
        }

        internal abstract void UpdateCommandParameters(T DataRow, SqlCommand Cmd);

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposes only the four commands; the mapper owns no connection of its own to release.
        /// </summary>
        public void Dispose()
        {
            if (InsertCommand != null)
            {
                InsertCommand.Dispose();
                InsertCommand = null;
            }

            if (UpdateCommand != null)
            {
                UpdateCommand.Dispose();
                UpdateCommand = null;
            }

            if (DeleteCommand != null)
            {
                DeleteCommand.Dispose();
                DeleteCommand = null;
            }

            if (SelectCommand != null)
            {
                SelectCommand.Dispose();
                SelectCommand = null;
            }
        }
        #endregion
    }
}
