/*
 * Loads clock device rows into typed DeviceDataTables and saves a whole edited table back. The
 * Load overloads store their filter in the two private fields and then call GetClock, which reads
 * those fields as its stored procedure parameters. The fields must therefore be set before each
 * GetClock call, and loads running at the same time on one instance share them. Update hands
 * Clock's static command factories to a SqlDataAdapter, which chooses insert, update or delete for
 * each row by its state.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using garsaTra.DataLayer;
using garsaTra.Logging;

namespace garsaTra.DataLayer
{
    public class Clocks : garsaTra.DataLayer.IDevices, IDisposable
    {
        /// <summary>
        /// Filter state for GetClock. Each Load overload overwrites both fields and resets the
        /// unused one to Guid.Empty or an empty string, so no filter carries over from an earlier
        /// call.
        /// </summary>
        private Guid _ClockGUID = Guid.Empty;
        private string m_strSerialNumber = "";

        private string _Connection = "";

        public Clocks()
        {
            _Connection = garsaTra.DataLayer.Connections.CurrentConnection;
        }

        #region Properties
        public string Type
        {
            get { return "Clock"; }
        }
        #endregion Properties

        #region Methods

        public static garsaTraDataSet.DeviceDataTable NewDataTable()
        {
            return new garsaTraDataSet.DeviceDataTable();
        }

        public garsaTraDataSet.DeviceDataTable Load()
        {
            _ClockGUID = System.Guid.Empty;
            m_strSerialNumber = "";
            return GetClock();
        }

        /// <summary>
        /// An explicit interface implementation, so this overload and the serial-number one can be
        /// called only through an IDevices reference, not through a Clocks variable.
        /// </summary>
        garsaTraDataSet.DeviceDataTable IDevices.Load(Guid Guid)
        {
            _ClockGUID = Guid;
            m_strSerialNumber = "";
            return GetClock();
        }

        garsaTraDataSet.DeviceDataTable IDevices.Load(string SerialNumber)
        {
            _ClockGUID = Guid.Empty;
            m_strSerialNumber = SerialNumber;
            return GetClock();
        }

        /// <summary>
        /// Returns the clocks that are assigned
        /// </summary>
        public garsaTraDataSet.DeviceDataTable LoadAreAssigned()
        {
            // Fills from usp_ClockAreAssigned with no parameters, so the filter fields are neither
            // read nor changed.
            garsaTraDataSet.DeviceDataTable dtClock = new garsaTraDataSet.DeviceDataTable();
            SqlConnection conn = new SqlConnection(_Connection);
            SqlDataAdapter adapter = new SqlDataAdapter();

            try
            {
                adapter.SelectCommand = new SqlCommand("usp_ClockAreAssigned", conn);
                adapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                adapter.Fill(dtClock);
            }
            catch (Exception e)
            {
                Log.Warning(e.Message);
                dtClock.Dispose();
                dtClock = null;
                throw e;
            }
            finally
            {
                adapter.Dispose();
                adapter = null;
                conn.Dispose();
                conn = null;
            }

            return dtClock;
        }

        /// <summary>
        /// Returns the clocks that have never been assigned
        /// </summary>
        public garsaTraDataSet.DeviceDataTable LoadNeverAssigned()
        {
            // Follows the same pattern as LoadAreAssigned, but against usp_ClockNeverAssigned, and
            // the filter fields are left untouched.
            garsaTraDataSet.DeviceDataTable dtClock = new garsaTraDataSet.DeviceDataTable();
            SqlConnection conn = new SqlConnection(_Connection);
            SqlDataAdapter adapter = new SqlDataAdapter();

            try
            {
                adapter.SelectCommand = new SqlCommand("usp_ClockNeverAssigned", conn);
                adapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                adapter.Fill(dtClock);
            }
            catch (Exception e)
            {
                Log.Warning(e.Message);
                dtClock.Dispose();
                dtClock = null;
                throw e;
            }
            finally
            {
                adapter.Dispose();
                adapter = null;
                conn.Dispose();
                conn = null;
            }

            return dtClock;
        }

        #region Private methods

        private garsaTraDataSet.DeviceDataTable GetClock()
        {
            garsaTraDataSet.DeviceDataTable dtClock = new garsaTraDataSet.DeviceDataTable();
            SqlConnection conn = new SqlConnection(_Connection);
            SqlDataAdapter adapter = new SqlDataAdapter();

            try
            {
                adapter.SelectCommand = new SqlCommand("usp_ClockGet", conn);
                adapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                // Both filters are always sent, whichever one the caller set: the GUID as a
                // 36-character string and the serial number as NVarChar(50).
                adapter.SelectCommand.Parameters.Add("@ClockGUID", SqlDbType.VarChar, 36).Value = _ClockGUID.ToString();
                adapter.SelectCommand.Parameters.Add("@SerialNumber", SqlDbType.NVarChar, 50).Value = m_strSerialNumber;
                adapter.Fill(dtClock);
            }
            catch (Exception e)
            {
                Log.Warning(e.Message);
                dtClock.Dispose();
                dtClock = null;
                throw e;
            }
            finally
            {
                adapter.Dispose();
                adapter = null;
                conn.Dispose();
                conn = null;
            }

            return dtClock;
        }
        #endregion Private methods

        /// <summary>
        /// SqlDataAdapter.Update runs the insert command for Added rows, the update command for
        /// Modified rows and the delete command for Deleted rows, pulling values through each
        /// parameter's SourceColumn, and it skips unchanged rows. The adapter opens the closed
        /// connection itself and closes it again. An error on one row stops the run, and rows
        /// processed before it have already been sent.
        /// </summary>
        public void Update(garsaTraDataSet.DeviceDataTable dt)
        {
            SqlConnection conn = new SqlConnection(_Connection);
            SqlDataAdapter adapter = new SqlDataAdapter();

            try
            {
                adapter.InsertCommand = Clock.InsertCommand(conn);
                adapter.UpdateCommand = Clock.UpdateCommand(conn);
                adapter.DeleteCommand = Clock.DeleteCommand(conn);
                adapter.Update(dt);
            }
            catch (Exception e)
            {
                Log.Warning(e.Message);
                throw e;
            }
            finally
            {
                adapter.Dispose();
                adapter = null;
                conn.Dispose();
                conn = null;
            }
        }

        /// <summary>
        /// Releases nothing; it exists so instances can be used in a using block.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion Methods
    }
}
