/*
 * Inserts a single session row from discrete values through usp_SessionInsert, with no typed
 * dataset involved. The connection string is read from Connections.CurrentConnection on every call
 * instead of being stored, so each insert uses whatever that value is at the time.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace garsaTra.DataLayer
{
	public class Session
	{
		/// <summary>
		/// Sends all 17 arguments as parameters in one call. Sessions.Update maps a smaller subset
		/// of these columns from a table.
		/// </summary>
		public void Add(Guid sessionGUID, string sessionGroupID, DateTime sessionDate, string collectorID, short collectorType,
			DateTime collectorDate, string PCID, DateTime PCDate, string clockSerialNumber, DateTime clockDateTime,
			byte clockVoltage, short clockTypeID, string collectorAppVersion, string clockFirmwareVersion, string clockModelNumber, string clockHardwareVersion, DateTime createdDate)
		{
			using (SqlConnection conn = new SqlConnection(Connections.CurrentConnection))
			{
				using (SqlCommand cmd = new SqlCommand("usp_SessionInsert", conn))
				{
					// The GUID goes in as a native UniqueIdentifier here, whereas Sessions.Update
					// sends it as a 36-character string.
					cmd.Parameters.Add("@SessionGUID", SqlDbType.UniqueIdentifier).Value = sessionGUID;
					cmd.Parameters.Add("@SessionGroupID", SqlDbType.VarChar, 50).Value = sessionGroupID;
					cmd.Parameters.Add("@SessionDate", SqlDbType.DateTime).Value = sessionDate;
					cmd.Parameters.Add("@CollectorID", SqlDbType.NVarChar, 50).Value = collectorID;
					cmd.Parameters.Add("@CollectorType", SqlDbType.SmallInt).Value = collectorType;
					cmd.Parameters.Add("@CollectorDate", SqlDbType.DateTime).Value = collectorDate;
					cmd.Parameters.Add("@PCID", SqlDbType.NVarChar, 50).Value = PCID;
					cmd.Parameters.Add("@PCDate", SqlDbType.DateTime).Value = PCDate;
					cmd.Parameters.Add("@ClockSerialNumber", SqlDbType.NVarChar, 50).Value = clockSerialNumber;
					cmd.Parameters.Add("@ClockDateTime", SqlDbType.DateTime).Value = clockDateTime;
					// The byte voltage (0 to 255) always fits in SmallInt.
					cmd.Parameters.Add("@ClockVoltage", SqlDbType.SmallInt).Value = clockVoltage;
					cmd.Parameters.Add("@ClockTypeID", SqlDbType.SmallInt).Value = clockTypeID;
					cmd.Parameters.Add("@CollectorAppVersion", SqlDbType.VarChar, 10).Value = collectorAppVersion;
					cmd.Parameters.Add("@ClockFirmwareVersion", SqlDbType.VarChar, 10).Value = clockFirmwareVersion;
					cmd.Parameters.Add("@ClockModelNumber", SqlDbType.VarChar, 50).Value = clockModelNumber;
					cmd.Parameters.Add("@ClockHardwareVersion", SqlDbType.VarChar, 50).Value = clockHardwareVersion;
					cmd.Parameters.Add("@CreatedDate", SqlDbType.DateTime).Value = createdDate;
					conn.Open();
					// CommandType only has to be set before ExecuteNonQuery, so setting it after
					// Open works.
					cmd.CommandType = CommandType.StoredProcedure;
					cmd.ExecuteNonQuery();
				}
			}
		}
	}
}
