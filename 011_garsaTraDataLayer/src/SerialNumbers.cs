/*
 * Reads serial numbers, optionally filtered by application, and runs a stored procedure that
 * checks event-log entries against serial numbers. Each call opens and closes its own connection.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace garsaTra.DataLayer
{
	public class SerialNumbers
	{
		private string _Connection = string.Empty;

		public SerialNumbers()
		{
			_Connection = Connections.CurrentConnection;
		}

		public garsaTraDataSet.SerialNumbersDataTable Load()
		{
			// Passes an empty application name; how that filters is decided inside
			// usp_SerialNumberLoad.
			return Load(string.Empty);
		}

		public garsaTraDataSet.SerialNumbersDataTable Load(string application)
		{
			garsaTraDataSet.SerialNumbersDataTable dt = new garsaTraDataSet.SerialNumbersDataTable();

			using (SqlConnection conn = new SqlConnection(_Connection))
			{
				using (SqlDataAdapter da = new SqlDataAdapter("usp_SerialNumberLoad", conn))
				{
					da.SelectCommand.CommandType = CommandType.StoredProcedure;
					da.SelectCommand.Parameters.Add("@Application", SqlDbType.VarChar, 50).Value = application;
					da.Fill(dt);
				}
			}
			return dt;
		}

		/// <summary>
		/// Runs usp_EventLogVerifySerialNumbers once and returns no result; the effects happen in
		/// the database.
		/// </summary>
		public void VerifyImportantMessages(Guid byGUID, short deviceTypeID, string deviceName)
		{
			using (SqlConnection conn = new SqlConnection(_Connection))
			{
				using (SqlCommand cmd = new SqlCommand("usp_EventLogVerifySerialNumbers", conn))
				{
					conn.Open();
					cmd.CommandType = CommandType.StoredProcedure;
					// An empty GUID sends no @ByGUID parameter at all, so the procedure falls back
					// to its own default for it.
					if (byGUID != Guid.Empty)
					{
						cmd.Parameters.Add("@ByGUID", SqlDbType.UniqueIdentifier).Value = byGUID;
					}
					cmd.Parameters.Add("@DeviceTypeID", SqlDbType.SmallInt).Value = deviceTypeID;
					cmd.Parameters.Add("@DeviceName", SqlDbType.NVarChar, 255).Value = deviceName;
					cmd.ExecuteNonQuery();
				}
			}
		}
	}
}
