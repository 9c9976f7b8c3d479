/*
 * Records one clock touch for one employee in a single database transaction. A session is first
 * created by usp_PocketClockSessionInsert, which hands back its GUID in an output parameter. That
 * GUID goes with the employee, site, activity and touch time to usp_PocketClockRawEventsInsert,
 * and is then passed to usp_PocketClockSessionProcess. The three calls commit together or not at
 * all. The connection string is read once when an instance is built, and a static helper returns
 * empty EmployeesAndCrewsDataTable instances.
 */
using System;
using System.Data.SqlClient;

namespace garsaTra.DataLayer
{
    public class ClockPoint
    {
        string _connection = string.Empty;

        #region Constructors and Destructors
        public ClockPoint()
        {
            // Taken once here, so a later change to the current connection does not reach an
            // existing instance; create a new instance to pick it up.
            _connection = Connections.CurrentConnection;
        }
        #endregion

        #region Static Methods
        #region TableDefinitions

        public static dsClockPoint.EmployeesAndCrewsDataTable NewEmployeesAndCrewsDataTable()
        {
            return new dsClockPoint.EmployeesAndCrewsDataTable();
        }

        #endregion
        #endregion

        #region Public Methods
        public void Insert(string collectorID, short collectorType, DateTime collectorDate, string pcID, DateTime pcDate, string clockSerialNumber, short clockTypeID, string collectorAppVersion, Guid employeeGUID, Guid siteGUID, Guid activityGUID, DateTime touchDate)
        {
            using (SqlConnection connection = new SqlConnection(this._connection))
            {
                connection.Open();
                // All three procedures run under this transaction. ADO.NET refuses to run a
                // command on a connection with a pending transaction unless the command carries
                // that transaction, which is why it is passed to the SqlCommand constructor.
                using (SqlTransaction stx = connection.BeginTransaction())
                {
                    try
                    {
                        using (SqlCommand command = new SqlCommand("usp_PocketClockSessionInsert", connection, stx))
                        {
                            string sessionGUID = string.Empty;

                            command.CommandType = System.Data.CommandType.StoredProcedure;

                            command.Parameters.Add("@CollectorID", System.Data.SqlDbType.NVarChar, 50).Value = collectorID;
                            command.Parameters.Add("@CollectorType", System.Data.SqlDbType.SmallInt).Value = collectorType;
                            command.Parameters.Add("@CollectorDate", System.Data.SqlDbType.DateTime).Value = collectorDate;
                            command.Parameters.Add("@PCID", System.Data.SqlDbType.NVarChar, 50).Value = pcID;
                            command.Parameters.Add("@PCDATE", System.Data.SqlDbType.DateTime).Value = pcDate;
                            command.Parameters.Add("@ClockSerialNumber", System.Data.SqlDbType.NVarChar, 50).Value = clockSerialNumber;
                            command.Parameters.Add("@ClockTypeID", System.Data.SqlDbType.SmallInt).Value = clockTypeID;
                            command.Parameters.Add("@CollectorAppVersion", System.Data.SqlDbType.VarChar, 10).Value = collectorAppVersion;

                            // Filled by the procedure; 36 characters is the length of a GUID in
                            // its hyphenated text form.
                            command.Parameters.Add("@SessionGUID", System.Data.SqlDbType.VarChar, 36).Direction = System.Data.ParameterDirection.Output;

                            command.ExecuteNonQuery();

                            // Read only after the call returns. If the procedure leaves it NULL,
                            // the value is DBNull and ToString yields an empty string, which is
                            // then passed on as the session key.
                            sessionGUID = command.Parameters["@SessionGUID"].Value.ToString();

                            // The same command object is reused for the next procedure; without
                            // clearing, the session procedure's parameters would also be sent to
                            // it.
                            command.Parameters.Clear();

                            command.CommandText = "usp_PocketClockRawEventsInsert";

                            command.Parameters.Add("@SessionGUID", System.Data.SqlDbType.VarChar, 36).Value = sessionGUID;
                            command.Parameters.Add("@EmployeeGUID", System.Data.SqlDbType.VarChar, 36).Value = employeeGUID.ToString();

                            // An empty site GUID is stored as NULL rather than as its text form.
                            if (siteGUID == Guid.Empty)
                            {
                                command.Parameters.Add("@SiteGUID", System.Data.SqlDbType.VarChar, 36).Value = DBNull.Value;
                            }
                            else
                            {
                                command.Parameters.Add("@SiteGUID", System.Data.SqlDbType.VarChar, 36).Value = siteGUID.ToString();
                            }

                            command.Parameters.Add("@ActivityGUID", System.Data.SqlDbType.VarChar, 36).Value = activityGUID.ToString();
                            command.Parameters.Add("@TouchDate", System.Data.SqlDbType.DateTime).Value = touchDate;
                            command.Parameters.Add("@RawEventsTypeID", System.Data.SqlDbType.SmallInt).Value = 3;

                            command.ExecuteNonQuery();

                            command.Parameters.Clear();

                            command.CommandText = "usp_PocketClockSessionProcess";

                            command.Parameters.Add("@SessionGUID", System.Data.SqlDbType.VarChar, 36).Value = sessionGUID;

                            command.ExecuteNonQuery();

                            // Reached only when all three calls succeed.
                            stx.Commit();
                        }
                    }
                    catch (SqlException ex)
                    {
                        garsaTra.Logging.Log.Error("ClockPoint: " + ex.Message, null);
                        // Only SqlException is handled here. Any other exception leaves the using
                        // block, and disposing the uncommitted transaction rolls it back as well.
                        stx.Rollback();
                        throw ex;
                    }
                }
            }
        }

        #endregion
    }
}
