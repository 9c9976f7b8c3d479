/*
 * Writes single clock device rows and answers per-serial-number questions about a clock's
 * assignment, each through its own stored procedure. Add, Update and Delete build their commands
 * from the static InsertCommand, UpdateCommand and DeleteCommand factories, which Clocks.Update
 * also hands to a data adapter, so the parameter names and source columns there serve both paths.
 * Each database method opens a fresh connection, disposes command and connection in finally, and
 * logs then rethrows on failure. When no matching result comes back, the query methods fall back
 * to false, Guid.Empty, an empty string, 0 or a zero-tick date.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using garsaTra.DataLayer;
using garsaTra.Logging;

namespace garsaTra.DataLayer
{
    public class Clock : IDevice
    {
        private string _Connection = "";

        /// <summary>
        /// The connection string is read once here and reused for every connection this instance
        /// opens.
        /// </summary>
        public Clock()
        {
            _Connection = garsaTra.DataLayer.Connections.CurrentConnection;
        }

        #region Properties
        /// <summary>
        /// A fixed label that does not depend on any row or on the database.
        /// </summary>
        public string Type
        {
            get { return "Clock"; }
        }

        #endregion Properties

        #region Methods

        #region Data Manipulation
        /// <summary>
        /// Copies the row's GUID, serial number, status and type into the insert command's
        /// parameters and runs it once. The command is built before the connection opens, so if
        /// Open fails the finally block still finds and disposes it.
        /// </summary>
        public void Add(garsaTraDataSet.DeviceRow drRow)
        {
            SqlConnection conn = new SqlConnection(_Connection);
            SqlCommand cmd = null;

            try
            {
                cmd = InsertCommand(conn);
                conn.Open();

                cmd.Parameters["@ClockGUID"].Value = drRow.GUID;
                cmd.Parameters["@SerialNumber"].Value = drRow.SerialNumber;
                cmd.Parameters["@Status"].Value = drRow.Status;
                cmd.Parameters["@TypeID"].Value = drRow.TypeID;
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Log.Warning(e.Message);
                throw e;
            }
            finally
            {
                // cmd is still null only when the factory call itself threw. The check keeps the
                // finally block from throwing a NullReferenceException over that original
                // exception.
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
        /// Same flow as Add, but against usp_ClockUpdate. The four values are bound by parameter
        /// name, so the different parameter order inside UpdateCommand has no effect here.
        /// </summary>
        public void Update(garsaTraDataSet.DeviceRow drRow)
        {
            SqlConnection conn = new SqlConnection(_Connection);
            SqlCommand cmd = null;

            try
            {
                cmd = UpdateCommand(conn);
                conn.Open();

                cmd.Parameters["@ClockGUID"].Value = drRow.GUID;
                cmd.Parameters["@SerialNumber"].Value = drRow.SerialNumber;
                cmd.Parameters["@Status"].Value = drRow.Status;
                cmd.Parameters["@TypeID"].Value = drRow.TypeID;
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Log.Warning(e.Message);
                throw e;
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
        /// The GUID is sent in the 36-character hyphenated form produced by Guid.ToString(), which
        /// matches the VarChar(36) size that DeleteCommand declares.
        /// </summary>
        public void Delete(Guid Guid)
        {
            SqlConnection conn = new SqlConnection(_Connection);
            SqlCommand cmd = null;

            try
            {
                cmd = DeleteCommand(conn);
                conn.Open();

                cmd.Parameters["@ClockGUID"].Value = Guid.ToString();
                cmd.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Log.Warning(e.Message);
                throw e;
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
        #endregion Data Manipulation

        #region Data Store
        /// <summary>
        /// The SourceColumn names Guid, SerialNumber, Status and TypeID let a SqlDataAdapter take
        /// values straight from DeviceDataTable rows, as Clocks.Update does. Add sets each Value by
        /// hand instead. These column names must exist in any table passed to that adapter.
        /// </summary>
        public static SqlCommand InsertCommand(SqlConnection conn)
        {
            SqlCommand insert = new SqlCommand("usp_ClockInsert", conn);
            insert.CommandType = CommandType.StoredProcedure;

            insert.Parameters.Add("@ClockGUID", SqlDbType.VarChar, 36).SourceColumn = "Guid";
            // The four-argument Add overload sets SourceColumn through its last argument, so it
            // has the same effect as the SourceColumn assignments on the neighbouring lines.
            insert.Parameters.Add("@SerialNumber", SqlDbType.NVarChar,50, "SerialNumber");
            insert.Parameters.Add("@Status", SqlDbType.SmallInt).SourceColumn = "Status";
            insert.Parameters.Add("@TypeID", SqlDbType.SmallInt).SourceColumn = "TypeID";

            return insert;
        }

        /// <summary>
        /// Stored procedure parameters are matched by name, so the order here can differ from
        /// InsertCommand without changing the call.
        /// </summary>
        public static SqlCommand UpdateCommand(SqlConnection conn)
        {
            SqlCommand update = new SqlCommand("usp_ClockUpdate", conn);
            update.CommandType = CommandType.StoredProcedure;

            update.Parameters.Add("@SerialNumber", SqlDbType.NVarChar, 50, "SerialNumber");
            update.Parameters.Add("@Status", SqlDbType.SmallInt).SourceColumn = "Status";
            update.Parameters.Add("@ClockGUID", SqlDbType.VarChar, 36).SourceColumn = "Guid";
            update.Parameters.Add("@TypeID", SqlDbType.SmallInt).SourceColumn = "TypeID";

            return update;
        }

        /// <summary>
        /// Used directly by Delete and as the adapter's delete command in Clocks.Update, where each
        /// deleted row supplies its values through these source columns.
        /// </summary>
        public static SqlCommand DeleteCommand(SqlConnection conn)
        {
            SqlCommand delete = new SqlCommand("usp_ClockDelete", conn);
            delete.CommandType = CommandType.StoredProcedure;

            delete.Parameters.Add("@ClockGUID", SqlDbType.VarChar, 36).SourceColumn = "Guid";
            delete.Parameters.Add("@SerialNumber", SqlDbType.NVarChar, 50, "SerialNumber");

            return delete;
        }

        #endregion Data Store

        /// <summary>
        /// Returns if the clock is assigned or not
        /// </summary>
        public bool IsAssigned(string SerialNumber)
        {
            bool retValue = false;
            SqlConnection conn = new SqlConnection(_Connection);
            SqlCommand cmd = new SqlCommand("usp_ClockIsAssigned", conn);

            try
            {
                conn.Open();
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@SerialNumber", SqlDbType.NVarChar, 50).Value = SerialNumber;

                // Only a scalar equal to exactly 1 gives true. A 0, a 2 or a null result all give
                // false, because Convert.ToInt32 turns null into 0.
                if (Convert.ToInt32(cmd.ExecuteScalar()) == 1)
                {
                    retValue = true;
                }
            }
            catch (Exception e)
            {
                Log.Warning(e.Message);
                throw e;
            }
            finally
            {
                cmd.Dispose();
                cmd = null;
                conn.Dispose();
                conn = null;
            }

            return retValue;
        }

        /// <summary>
        /// Follows the same exactly-equals-1 rule as IsAssigned, applied to the scalar from
        /// usp_ClockExists.
        /// </summary>
        public bool Exists(string SerialNumber)
        {
            bool retValue = false;
            SqlConnection conn = new SqlConnection(_Connection);
            SqlCommand cmd = new SqlCommand("usp_ClockExists", conn);

            try
            {
                conn.Open();
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@SerialNumber", SqlDbType.NVarChar, 50).Value = SerialNumber;

                if (Convert.ToInt32(cmd.ExecuteScalar()) == 1)
                {
                    retValue = true;
                }
            }
            catch (Exception e)
            {
                Log.Warning(e.Message);
                throw e;
            }
            finally
            {
                cmd.Dispose();
                cmd = null;
                conn.Dispose();
                conn = null;
            }

            return retValue;
        }

        /// <summary>
        /// Every out value starts at its empty default, so a serial number with no row yields
        /// Guid.Empty, an empty string, Guid.Empty and a zero-tick date. Only the first row is
        /// read, and its columns are taken by position (0 and 2 as GUIDs, 1 as a string, 3 as a
        /// date), so the procedure's column order must match.
        /// </summary>
        public Guid GetCurrentAssignmentInformation(string serialNumber, out string type, out Guid currentActivity, out DateTime issuedDate)
        {
            Guid retValue = Guid.Empty;
            type = string.Empty;
            currentActivity = Guid.Empty;
            issuedDate = new DateTime(0);
            SqlConnection conn = new SqlConnection(_Connection);
            SqlCommand cmd = new SqlCommand("usp_ClockGetCurrentAssignmentInformation", conn);
            SqlDataReader dr = null;

            try
            {
                conn.Open();
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@SerialNumber", SqlDbType.NVarChar, 50).Value = serialNumber;

                dr = cmd.ExecuteReader();
                if (dr.Read())
                {
                    retValue = dr.GetGuid(0);
                    type = dr.GetString(1);
                    currentActivity = dr.GetGuid(2);
                    issuedDate = dr.GetDateTime(3);
                }
            }
            catch (Exception e)
            {
                Log.Warning(e.Message);
                throw e;
            }
            finally
            {
                dr = null;
                cmd.Dispose();
                cmd = null;
                conn.Dispose();
                conn = null;
            }

            return retValue;
        }

        /// <summary>
        /// Reads the first row's GUID from column 0 and the holder type string from column 1. With
        /// no row it returns Guid.Empty and HolderType stays an empty string.
        /// </summary>
        public Guid GetCurrentHolder(string SerialNumber, out string HolderType)
        {
            Guid retValue = System.Guid.Empty;
            HolderType = "";
            SqlConnection conn = new SqlConnection(_Connection);
            SqlCommand cmd = new SqlCommand("usp_ClockGetCurrentHolder", conn);
            SqlDataReader dr = null;

            try
            {
                conn.Open();
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@SerialNumber", SqlDbType.NVarChar, 50).Value = SerialNumber;

                dr = cmd.ExecuteReader();
                if (dr.Read())
                {
                    retValue = dr.GetGuid(0);
                    HolderType = dr.GetString(1);
                }
            }
            catch (Exception e)
            {
                Log.Warning(e.Message);
                throw e;
            }
            finally
            {
                dr = null;
                cmd.Dispose();
                cmd = null;
                conn.Dispose();
                conn = null;
            }

            return retValue;
        }

        /// <summary>
        /// Returns column 0 of the first row as a GUID, or Guid.Empty when the procedure returns no
        /// row.
        /// </summary>
        public Guid GetCurrentActivity(string SerialNumber)
        {
            Guid retValue = Guid.Empty;
            SqlConnection conn = new SqlConnection(_Connection);
            SqlCommand cmd = new SqlCommand("usp_ClockGetCurrentActivity", conn);
            SqlDataReader dr = null;

            try
            {
                conn.Open();
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@SerialNumber", SqlDbType.NVarChar, 50).Value = SerialNumber;

                dr = cmd.ExecuteReader();
                if (dr.Read())
                {
                    retValue = dr.GetGuid(0);
                }
            }
            catch (Exception e)
            {
                Log.Warning(e.Message);
                throw e;
            }
            finally
            {
                dr = null;
                cmd.Dispose();
                cmd = null;
                conn.Dispose();
                conn = null;
            }

            return retValue;
        }

        /// <summary>
        /// Passes the procedure's scalar straight back as a short, and usp_ClockValidIssuedDate
        /// decides what the value means. A null scalar becomes 0 through Convert.ToInt16. Like
        /// CurrentIssuedDate and IsAssignedTo, this method logs failures with Log.Error rather than
        /// Log.Warning.
        /// </summary>
        public Int16 ValidIssuedDate(string SerialNumber, DateTime Issued)
        {
            SqlConnection conn = new SqlConnection(_Connection);
            SqlCommand cmd = new SqlCommand("usp_ClockValidIssuedDate", conn);
            Int16 retValue = 0;

            try
            {
                conn.Open();
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@SerialNumber", SqlDbType.NVarChar, 50).Value = SerialNumber;
                cmd.Parameters.Add("@IssuedDate", SqlDbType.DateTime).Value = Issued;

                retValue = Convert.ToInt16(cmd.ExecuteScalar());
            }
            catch (Exception e)
            {
                Log.Error(e.Message);
                throw e;
            }
            finally
            {
                cmd.Dispose();
                cmd = null;
                conn.Dispose();
                conn = null;
            }

            return retValue;
        }

        /// <summary>
        /// Returns the clock's issued date, or a zero-tick date when the scalar cannot be turned
        /// into a date.
        /// </summary>
        public DateTime CurrentIssuedDate(string SerialNumber)
        {
            SqlConnection conn = new SqlConnection(_Connection);
            SqlCommand cmd = new SqlCommand("usp_ClockCurrentIssuedDate", conn);
            DateTime retValue = new DateTime(0);

            try
            {
                conn.Open();
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@SerialNumber", SqlDbType.NVarChar, 50).Value = SerialNumber;

                // This inner catch absorbs any failure of ExecuteScalar or of the conversion,
                // including SQL errors from the procedure call. Because of that, only failures in
                // Open or in parameter setup reach the outer handler and get logged. A null scalar
                // ends the same way, since Convert.ToDateTime(null) gives DateTime.MinValue, which
                // has zero ticks.
                try
                {
                    retValue = Convert.ToDateTime(cmd.ExecuteScalar());
                }
                catch
                {
                    retValue = new DateTime(0);
                }
            }
            catch (Exception e)
            {
                Log.Error(e.Message);
                throw e;
            }
            finally
            {
                cmd.Dispose();
                cmd = null;
                conn.Dispose();
                conn = null;
            }

            return retValue;
        }

        /// <summary>
        /// The holder GUID is sent in its 36-character string form. The result is true only when
        /// the scalar equals exactly 1, so 0, 2 or null all give false.
        /// </summary>
        public bool IsAssignedTo(string SerialNumber, Guid HolderGUID)
        {
            SqlConnection conn = new SqlConnection(_Connection);
            SqlCommand cmd = new SqlCommand("usp_ClockIsAssignedTo", conn);
            bool retValue = false;

            try
            {
                conn.Open();
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@SerialNumber", SqlDbType.NVarChar, 50).Value = SerialNumber;
                cmd.Parameters.Add("@HolderGUID", SqlDbType.VarChar, 36).Value = HolderGUID.ToString();

                retValue = (Convert.ToInt32(cmd.ExecuteScalar()) == 1);
            }
            catch (Exception e)
            {
                Log.Error(e.Message);
                throw e;
            }
            finally
            {
                cmd.Dispose();
                cmd = null;
                conn.Dispose();
                conn = null;
            }

            return retValue;
        }

        #endregion Methods
    }
}
