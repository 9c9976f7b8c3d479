/*
 * Writes single address records to the database through three stored procedures. The static
 * InsertCommand, UpdateCommand and DeleteCommand build parameterised commands whose SourceColumn
 * mappings let a SqlDataAdapter fill them from AddressDataTable rows. The instance methods Add,
 * Update and Delete reuse the same builders but set each parameter value by hand from one row or
 * key. Each of those methods opens its own connection and executes once. It logs any exception as
 * a warning and rethrows it, and disposes the command and connection on every path.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using garsaTra.Common;
using garsaTra.Logging;

namespace garsaTra.DataLayer
{
    public class Address
    {
        #region Constructors
        /// <summary>
        /// Connection string captured once by the constructor; every later Add, Update or Delete
        /// opens a fresh connection from it.
        /// </summary>
        private string _Connection = "";

        public Address()
        {
            _Connection = Connections.CurrentConnection;
        }
        #endregion

        #region Command Routines
        public static SqlCommand InsertCommand(SqlConnection conn)
        {
            // The command is bound to conn but not opened here; the caller opens the connection
            // itself, or lets a data adapter do it.
            SqlCommand cmd = new SqlCommand("usp_AddressInsert", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            // The key travels as text: Guid.ToString() gives the 36-character form, 32 hex digits
            // plus four hyphens, hence size 36. SourceColumn ties the parameter to the AddressGUID
            // column so an adapter can read it from each row.
            cmd.Parameters.Add("@AddressGUID", SqlDbType.VarChar, 36).SourceColumn = "AddressGUID";
            cmd.Parameters.Add("@Address1", SqlDbType.NVarChar, 150, "Address1");
            cmd.Parameters.Add("@Address2", SqlDbType.NVarChar, 150, "Address2");
            cmd.Parameters.Add("@City", SqlDbType.NVarChar, 50, "City");
            cmd.Parameters.Add("@State", SqlDbType.NVarChar, 50, "State");
            cmd.Parameters.Add("@Zip", SqlDbType.NVarChar, 10, "Zip");
            cmd.Parameters.Add("@CountryID", SqlDbType.SmallInt).SourceColumn = "CountryID";
            cmd.Parameters.Add("@Latitude", SqlDbType.Decimal, 18).SourceColumn = "Latitude";
            cmd.Parameters.Add("@Longitude", SqlDbType.Decimal, 18).SourceColumn = "Longitude";
            cmd.Parameters.Add("@Radius", SqlDbType.Decimal, 9).SourceColumn = "Radius";
            return cmd;
        }

        public static SqlCommand UpdateCommand(SqlConnection conn)
        {
            SqlCommand cmd = new SqlCommand("usp_AddressUpdate", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            // The parameters are added in a different order than in InsertCommand.
            // Stored-procedure parameters are bound by name, so the order does not change which
            // value reaches which parameter.
            cmd.Parameters.Add("@Address1", SqlDbType.NVarChar, 150, "Address1");
            cmd.Parameters.Add("@Address2", SqlDbType.NVarChar, 150, "Address2");
            cmd.Parameters.Add("@City", SqlDbType.NVarChar, 50, "City");
            cmd.Parameters.Add("@State", SqlDbType.NVarChar, 50, "State");
            cmd.Parameters.Add("@Zip", SqlDbType.NVarChar, 10, "Zip");
            cmd.Parameters.Add("@CountryID", SqlDbType.SmallInt).SourceColumn = "CountryID";
            cmd.Parameters.Add("@Latitude", SqlDbType.Decimal, 18).SourceColumn = "Latitude";
            cmd.Parameters.Add("@Longitude", SqlDbType.Decimal, 18).SourceColumn = "Longitude";
            cmd.Parameters.Add("@AddressGUID", SqlDbType.VarChar, 36).SourceColumn = "AddressGUID";
            cmd.Parameters.Add("@Radius", SqlDbType.Decimal, 9).SourceColumn = "Radius";
            return cmd;
        }

        public static SqlCommand DeleteCommand(SqlConnection conn)
        {
            SqlCommand cmd = new SqlCommand("usp_AddressDelete", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            // Only the key is sent to the delete procedure.
            cmd.Parameters.Add("@AddressGUID", SqlDbType.VarChar, 36).SourceColumn = "AddressGUID";
            return cmd;
        }
        #endregion

        #region Operations
        public void Add(garsaTraDataSet.AddressRow drAddress)
        {
            // The connection is created outside the try so that finally can dispose it even when
            // building the command or opening fails.
            SqlConnection conn = new SqlConnection(_Connection);
            SqlCommand cmd = null;
            try
            {
                cmd = InsertCommand(conn);
                conn.Open();

                // Values are set directly rather than through SourceColumn, so this path does not
                // depend on the row's RowState. The row properties are read inside the try, so a
                // failure there is logged and rethrown like a database error.
                cmd.Parameters["@AddressGUID"].Value = drAddress.AddressGUID.ToString();
                cmd.Parameters["@Address1"].Value = drAddress.Address1;
                cmd.Parameters["@Address2"].Value = drAddress.Address2;
                cmd.Parameters["@City"].Value = drAddress.City;
                cmd.Parameters["@State"].Value = drAddress.State;
                cmd.Parameters["@Zip"].Value = drAddress.Zip;
                cmd.Parameters["@CountryID"].Value = drAddress.CountryID;
                cmd.Parameters["@Latitude"].Value = drAddress.Latitude;
                cmd.Parameters["@Longitude"].Value = drAddress.Longitude;
                cmd.Parameters["@Radius"].Value = drAddress.Radius;

                // The affected-row count from ExecuteNonQuery is discarded, so a call that matches
                // no row raises no error here.
                cmd.ExecuteNonQuery();
            }
            catch (Exception Ex)
            {
                Log.Warning(Ex.Message);
                throw Ex;
            }
            finally
            {
                // cmd stays null if InsertCommand threw, hence the check before disposing.
                if (cmd != null)
                {
                    cmd.Dispose();
                    cmd = null;
                }

                conn.Dispose();
                conn = null;
            }
        }

        /// <summary>
        /// Mirrors Add step for step; only the procedure differs, and the row to change is
        /// identified by the AddressGUID value sent with the other fields.
        /// </summary>
        public void Update(garsaTraDataSet.AddressRow drAddress)
        {
            SqlConnection conn = new SqlConnection(_Connection);
            SqlCommand cmd = null;
            try
            {
                cmd = UpdateCommand(conn);
                conn.Open();

                cmd.Parameters["@Address1"].Value = drAddress.Address1;
                cmd.Parameters["@Address2"].Value = drAddress.Address2;
                cmd.Parameters["@City"].Value = drAddress.City;
                cmd.Parameters["@State"].Value = drAddress.State;
                cmd.Parameters["@Zip"].Value = drAddress.Zip;
                cmd.Parameters["@CountryID"].Value = drAddress.CountryID;
                cmd.Parameters["@Latitude"].Value = drAddress.Latitude;
                cmd.Parameters["@Longitude"].Value = drAddress.Longitude;
                cmd.Parameters["@AddressGUID"].Value = drAddress.AddressGUID.ToString();
                cmd.Parameters["@Radius"].Value = drAddress.Radius;

                cmd.ExecuteNonQuery();
            }
            catch (Exception Ex)
            {
                Log.Warning(Ex.Message);
                throw Ex;
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                    cmd = null;
                }

                conn.Dispose();
                conn = null;
            }
        }

        /// <summary>
        /// Takes the key as a Guid rather than a row, so a caller can delete without loading the
        /// address first.
        /// </summary>
        public void Delete(Guid addressGuid)
        {
            SqlConnection conn = new SqlConnection(_Connection);
            SqlCommand cmd = null;
            try
            {
                cmd = DeleteCommand(conn);
                conn.Open();

                cmd.Parameters["@AddressGUID"].Value = addressGuid.ToString();

                cmd.ExecuteNonQuery();
            }
            catch (Exception Ex)
            {
                Log.Warning(Ex.Message);
                throw Ex;
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                }

                conn.Dispose();
            }
        }
        #endregion
    }
}
