/*
 * Saves and reads equipment types through stored procedures. EquipmentType builds insert, update
 * and delete commands from one parameter list, with delete taking only the key. EquipmentTypes
 * borrows those commands inside Update to push a changed table through a data adapter on one open
 * connection. Every Load overload first sets the shared _EquipmentTypeGUID field and then calls
 * GetEquipmentType, which passes that field with its own filter flags to usp_EquipmentTypeGet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;

using garsaTra.Common;
using garsaTra.Logging;

namespace garsaTra.DataLayer
{
    public class EquipmentType : DataModifiable<garsaTraDataSet.EquipmentTypeRow>
    {
        public EquipmentType(SqlConnection Connection)
            : base()
        {
            //Insert
            SetInsertCommand("usp_EquipmentTypeInsert",
                GetCommandParameters(), Connection);

            //Update
            SetUpdateCommand("usp_EquipmentTypeUpdate",
                GetCommandParameters(), Connection);

            //Delete
            SetDeleteCommand("usp_EquipmentTypeDelete",
                GetCommandParameters(true), Connection);
        }
        /// <summary>
        /// Chains to the connection constructor with a null connection.
        /// </summary>
        public EquipmentType()
            : this(null)
        {
        }

        /// <summary>
        /// Delete the record by guid
        /// </summary>
        /// <param name="EquipmentTypeGUID">Guid key for the record.</param>
        public void Delete(Guid EquipmentTypeGUID)
        {
            Delete("@EquipmentTypeGUID", EquipmentTypeGUID);
        }
        internal override SqlParameter[] GetCommandParameters(bool PrimaryKeyColumnOnly = false)
        {
            List<SqlParameter> Params = new List<SqlParameter>();

            Params.Add(new SqlParameter("@EquipmentTypeGUID", SqlDbType.UniqueIdentifier, 0, "EquipmentTypeGUID"));
            if (!PrimaryKeyColumnOnly)
            {
                Params.Add(new SqlParameter("@Description", SqlDbType.NVarChar, -1, "Description"));
                Params.Add(new SqlParameter("@Status", SqlDbType.SmallInt, 0, "Status"));
            }

            return Params.ToArray();
        }
        /// <summary>
        /// Cmd must hold all three parameters, so it has to come from the full list, not the
        /// key-only delete list. The key is read through the indexer, which passes DBNull on
        /// unchanged.
        /// </summary>
        internal override void UpdateCommandParameters(garsaTraDataSet.EquipmentTypeRow DataRow, SqlCommand Cmd)
        {
            Cmd.Parameters["@EquipmentTypeGUID"].Value = DataRow["EquipmentTypeGUID"];
            Cmd.Parameters["@Description"].Value = DataRow.Description;
            Cmd.Parameters["@Status"].Value = DataRow.Status;
        }
    }

    public class EquipmentTypes : IDisposable
    {
        public EquipmentTypes()
            : base()
        {
            // Only the connection string is captured; each query and update opens its own
            // SqlConnection from it.
            _Connection = Connections.CurrentConnection;
        }

        /// <summary>
        /// Creates a new, empty equipment type table.
        /// </summary>
        /// <returns></returns>
        public static garsaTraDataSet.EquipmentTypeDataTable NewDataTable()
        {
            return new garsaTraDataSet.EquipmentTypeDataTable();
        }

        public garsaTraDataSet.EquipmentTypeDataTable Load()
        {
            // Each Load overload sets _EquipmentTypeGUID before GetEquipmentType reads it.
            // Guid.Empty here clears a key left behind by an earlier Load(Guid) on this instance.
            _EquipmentTypeGUID = Guid.Empty;
            return GetEquipmentType(false, "", false, Guid.Empty);
        }

        public garsaTraDataSet.EquipmentTypeDataTable Load(Guid EquipmentTypeGUID)
        {
            _EquipmentTypeGUID = EquipmentTypeGUID;
            return GetEquipmentType(false, "", false, Guid.Empty);
        }

        public garsaTraDataSet.EquipmentTypeDataTable Load(string description)
        {
            _EquipmentTypeGUID = Guid.Empty;
            return GetEquipmentType(false, description, false, Guid.Empty);
        }

        public garsaTraDataSet.EquipmentTypeDataTable LoadSelectionList()
        {
            return LoadSelectionList(Guid.Empty);
        }

        public garsaTraDataSet.EquipmentTypeDataTable LoadSelectionList(Guid EquipmentGUID)
        {
            _EquipmentTypeGUID = Guid.Empty;
            // Worked case: LoadSelectionList(g) sends AddNone=1, ActiveOnly=1 and @EquipmentGUID=g
            // with an empty description. The parameterless overload sends the same values with
            // Guid.Empty.
            return GetEquipmentType(true, "", true, EquipmentGUID);
        }

        public garsaTraDataSet.EquipmentTypeDataTable LoadActiveOnly()
        {
            _EquipmentTypeGUID = Guid.Empty;
            return GetEquipmentType(false, "", true, Guid.Empty);
        }

        /// <summary>
        /// Sends all five filters on every call and raises the command timeout to 180 seconds. On
        /// any failure the message is logged as Information, the partly filled table is disposed,
        /// and the same exception is rethrown, so no table reaches the caller.
        /// </summary>
        private garsaTraDataSet.EquipmentTypeDataTable GetEquipmentType(bool AddNone, string Description, bool ActiveOnly, Guid EquipmentGUID)
        {
            garsaTraDataSet.EquipmentTypeDataTable MyTable = new garsaTraDataSet.EquipmentTypeDataTable();

            using (SqlConnection Conn = new SqlConnection(_Connection))
            {
                using (SqlDataAdapter DA = new SqlDataAdapter("usp_EquipmentTypeGet", Conn))
                {
                    DA.SelectCommand.CommandType = CommandType.StoredProcedure;
                    DA.SelectCommand.CommandTimeout = 180;
                    try
                    {
                        DA.SelectCommand.Parameters.Add("@EquipmentTypeGUID", SqlDbType.UniqueIdentifier).Value = _EquipmentTypeGUID;
                        DA.SelectCommand.Parameters.Add("@EquipmentGUID", SqlDbType.UniqueIdentifier).Value = EquipmentGUID;
                        DA.SelectCommand.Parameters.Add("@Description", SqlDbType.NVarChar, 200).Value = Description;
                        DA.SelectCommand.Parameters.Add("@ActiveOnly", SqlDbType.Bit).Value = ActiveOnly;
                        DA.SelectCommand.Parameters.Add("@AddNone", SqlDbType.Bit).Value = AddNone;

                        DA.Fill(MyTable);
                    }
                    catch (Exception E)
                    {
                        garsaTra.Logging.Log.Information(E.Message);
                        MyTable.Dispose();
                        MyTable = null;
                        throw E;
                    }
                }
            }

            return MyTable;
        }

        /// <summary>
        /// Update the equipment type table with changes from a dataset
        /// </summary>
        public void Update(garsaTraDataSet.EquipmentTypeDataTable EquipmentTypeTable, bool ContinueOnError)
        {
            // The connection is opened before the adapter runs, so the commands taken from Helper
            // execute on a connection that is already open.
            using (SqlConnection conn = new SqlConnection(_Connection))
            {
                conn.Open();

                using (SqlDataAdapter DA = new SqlDataAdapter())
                {
                    try
                    {
                        // Helper only supplies commands bound to conn. The adapter must finish
                        // Update before Helper is disposed at the end of this block.
                        using (EquipmentType Helper = new EquipmentType(conn))
                        {
                            // ContinueUpdateOnError is only ever switched on here. When it is set,
                            // a failing row gets its RowError and the remaining rows are still
                            // sent.
                            if (ContinueOnError) { DA.ContinueUpdateOnError = ContinueOnError; }

                            DA.InsertCommand = Helper.InsertCommand;
                            DA.UpdateCommand = Helper.UpdateCommand;
                            DA.DeleteCommand = Helper.DeleteCommand;

                            DA.Update(EquipmentTypeTable);
                        }
                    }
                    catch (SqlException E)
                    {
                        garsaTra.Logging.Log.Warning(E.Message);

                        // A unique-key violation, matched case-insensitively on the message text,
                        // becomes DuplicateRecordFound. Any other SqlException is rethrown after
                        // logging, and other exception types pass through unlogged.
                        if (E.Message.ToUpper().IndexOf("VIOLATION OF UNIQUE KEY CONSTRAINT") != -1)
                        {
                            throw new DuplicateRecordFound();
                        }
                        throw E;
                    }
                }
            }
        }

        /// <summary>
        /// Nothing is released, because the class holds only a connection string and a key.
        /// </summary>
        public void Dispose()
        {
        }

        #region "Private data"
        private string _Connection = String.Empty;
        /// <summary>
        /// Set by each Load overload and read by GetEquipmentType, so a key stays on the instance
        /// until the next Load replaces it.
        /// </summary>
        private Guid _EquipmentTypeGUID = Guid.Empty;
        #endregion
    }
}
