/*
 * Reads addresses into typed AddressDataTable objects and writes a changed table back in one
 * adapter pass. Load sets the _AddressGUID field and then GetAddress sends it to usp_AddressGet,
 * so that field is state shared between the two calls. Update borrows the insert, update and
 * delete commands built by Address.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using garsaTra.Common;
using garsaTra.Logging;

namespace garsaTra.DataLayer
{
    public class Addresses
        : IDisposable
    {
        #region Constructors
        private string _Connection = "";
        /// <summary>
        /// Key sent by the next GetAddress call; Load() resets it to Guid.Empty and Load(Guid)
        /// stores the caller's value.
        /// </summary>
        private Guid _AddressGUID = Guid.Empty;

        public Addresses()
        {
            _Connection = Connections.CurrentConnection;
        }
        #endregion

        #region ReturnDataSets
        public static garsaTraDataSet.AddressDataTable NewDataTable()
        {
            return new garsaTraDataSet.AddressDataTable();
        }

        public garsaTraDataSet.AddressDataTable Load()
        {
            // The caller picks no key here; Guid.Empty is still sent in its string form, and the
            // procedure decides which rows that yields.
            _AddressGUID = Guid.Empty;
            return GetAddress();
        }

        public garsaTraDataSet.AddressDataTable Load(Guid AddressGUID)
        {
            _AddressGUID = AddressGUID;
            return GetAddress();
        }

        private garsaTraDataSet.AddressDataTable GetAddress()
        {
            garsaTraDataSet.AddressDataTable addresses = new garsaTraDataSet.AddressDataTable();
            SqlConnection conn = new SqlConnection(_Connection);
            SqlDataAdapter da = new SqlDataAdapter();

            try
            {
                da.SelectCommand = new SqlCommand("usp_AddressGet", conn);
                da.SelectCommand.CommandType = CommandType.StoredProcedure;
                da.SelectCommand.Parameters.Add("@AddressGUID", SqlDbType.VarChar, 36);
                da.SelectCommand.Parameters["@AddressGUID"].Value = _AddressGUID.ToString();

                // Fill opens the closed connection itself and closes it again afterwards, so no
                // explicit Open is needed.
                da.Fill(addresses);
            }
            catch (Exception Ex)
            {
                Log.Warning(Ex.Message);
                // On failure the partly filled table is disposed before the exception is rethrown,
                // so callers never receive it.
                addresses.Dispose();
                addresses = null;
                throw Ex;
            }
            finally
            {
                da.Dispose();
                da = null;

                conn.Dispose();
                conn = null;
            }
            return addresses;
        }
        #endregion

        #region Operations
        public void Update(garsaTraDataSet.AddressDataTable Addresses)
        {
            SqlConnection conn = new SqlConnection(_Connection);
            SqlDataAdapter da = new SqlDataAdapter();

            try
            {
                da.InsertCommand = Address.InsertCommand(conn);
                da.UpdateCommand = Address.UpdateCommand(conn);
                da.DeleteCommand = Address.DeleteCommand(conn);

                // The adapter picks a command for each row by RowState. Added rows go to
                // usp_AddressInsert, Modified rows to usp_AddressUpdate and Deleted rows to
                // usp_AddressDelete, with values taken from the mapped columns; unchanged rows are
                // skipped.
                da.Update(Addresses);
            }
            catch (Exception Ex)
            {
                Log.Warning(Ex.Message);
                throw Ex;
            }
            finally
            {
                da.Dispose();
                da = null;

                conn.Dispose();
                conn = null;
            }
        }
        #endregion
        #region Implementation of IDisposable
        // Public implementation of Dispose pattern callable by consumers.
        public void Dispose()
        {
        }
        #endregion
    }
}
