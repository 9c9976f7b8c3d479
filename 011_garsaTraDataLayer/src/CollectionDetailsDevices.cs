/*
 * Fetches device rows from usp_CollectionDetailsDevices into a typed table, with an optional day
 * window and a name-order flag. Load only forwards to GetDevices, which creates and disposes its
 * own connection and adapter on each call.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using garsaTra.Logging;

namespace garsaTra.DataLayer
{
    public class CollectionDetailsDevices
        : IDisposable
    {
        #region Constructor
        private string _connection = string.Empty;

        public CollectionDetailsDevices()
        {
            _connection = Connections.CurrentConnection;
        }
        #endregion

        #region ReturnDataSets
        public static garsaTraDataSet.CollectionDetailsDevicesDataTable NewDataTable()
        {
            return new garsaTraDataSet.CollectionDetailsDevicesDataTable();
        }

        public garsaTraDataSet.CollectionDetailsDevicesDataTable Load(bool LastNameFirst, int? NumberOfDays)
        {
            return GetDevices(LastNameFirst, NumberOfDays);
        }

        private garsaTraDataSet.CollectionDetailsDevicesDataTable GetDevices(bool LastNameFirst, int? NumberOfDays)
        {
            garsaTraDataSet.CollectionDetailsDevicesDataTable devices = new garsaTraDataSet.CollectionDetailsDevicesDataTable();

            using (SqlConnection conn = new SqlConnection(_connection))
            {
                using(SqlDataAdapter adap = new SqlDataAdapter("usp_CollectionDetailsDevices", conn))
                {
                    adap.SelectCommand.CommandType = CommandType.StoredProcedure;
                    // Allows the procedure up to 180 seconds, six times the SqlCommand default of
                    // 30.
                    adap.SelectCommand.CommandTimeout = 180;

                    try
                    {
                        // When NumberOfDays is null the parameter is left off entirely, so the
                        // procedure is called without @LastXDays rather than with a null value.
                        if (NumberOfDays.HasValue)
                        {
                            adap.SelectCommand.Parameters.Add("@LastXDays", SqlDbType.SmallInt).Value = NumberOfDays.Value;
                        }

                        // The flag is sent as 1 or 0 for the Bit parameter.
                        adap.SelectCommand.Parameters.Add("@LastNameFirst", SqlDbType.Bit).Value = LastNameFirst ? 1 : 0;

                        adap.Fill(devices);
                    }
                    catch (Exception Ex)
                    {
                        // A failure is logged at Information level, the partial table is disposed,
                        // and the exception is rethrown. The using blocks still dispose the
                        // adapter and the connection.
                        Log.Information(Ex.Message);
                        devices.Dispose();
                        devices = null;
                        throw Ex;
                    }
                }
            }
            return devices;
        }
        #endregion
        #region Implementation of IDisposable
        public void Dispose()
        {
        }
        #endregion
    }
}
