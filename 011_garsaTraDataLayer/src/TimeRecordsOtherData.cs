/*
 * Reads extra data rows for time records from usp_TimeRecordOtherDataGet into a typed table. It
 * reads either for one record and data type, or for one employee across a date range. Both
 * overloads call the same procedure with different parameter sets and use the connection string
 * captured at construction. When the fill fails, both log a warning and return null instead of
 * throwing.
 */
using System;
using garsaTra.Logging;

namespace garsaTra.DataLayer
{
	public class TimeRecordsOtherData
	{
		private string _Connection = string.Empty;

		public TimeRecordsOtherData()
		{
			_Connection = Connections.CurrentConnection;
		}

		/// <summary>
		/// Keyed by one time record and a type ID sent as SmallInt; no employee or date parameters
		/// are supplied.
		/// </summary>
		public garsaTraDataSet.TimeRecordOtherDataDataTable Load(Guid timeRecordGUID, short timeRecordOtherDataTypeID)
		{
			garsaTraDataSet.TimeRecordOtherDataDataTable DataTable = new garsaTraDataSet.TimeRecordOtherDataDataTable();
			using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(_Connection))
			{
				using (System.Data.SqlClient.SqlDataAdapter Adapt = new System.Data.SqlClient.SqlDataAdapter("usp_TimeRecordOtherDataGet", conn))
				{
					try
					{
						Adapt.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
						Adapt.SelectCommand.CommandTimeout = 180;
						Adapt.SelectCommand.Parameters.Add("@TimeRecordGUID", System.Data.SqlDbType.UniqueIdentifier).Value = timeRecordGUID;
						Adapt.SelectCommand.Parameters.Add("@TimeRecordOtherDataTypeID", System.Data.SqlDbType.SmallInt).Value = timeRecordOtherDataTypeID;
						Adapt.Fill(DataTable);
					}
					catch (Exception ex)
					{
						// The failed table is disposed and dropped, so callers get null rather
						// than a partly filled table.
						Log.Warning(ex.Message);
						DataTable.Dispose();
						DataTable = null;
					}
				}
			}
			return (DataTable);
		}

		public garsaTraDataSet.TimeRecordOtherDataDataTable Load(Guid employeeGUID, DateTime startDate, DateTime endDate)
		{
			garsaTraDataSet.TimeRecordOtherDataDataTable DataTable = new garsaTraDataSet.TimeRecordOtherDataDataTable();
			using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(_Connection))
			{
				using (System.Data.SqlClient.SqlDataAdapter Adapt = new System.Data.SqlClient.SqlDataAdapter("usp_TimeRecordOtherDataGet", conn))
				{
					try
					{
						Adapt.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
						Adapt.SelectCommand.CommandTimeout = 180;
						Adapt.SelectCommand.Parameters.Add("@EmployeeGUID", System.Data.SqlDbType.UniqueIdentifier).Value = employeeGUID;
						Adapt.SelectCommand.Parameters.Add("@StartDate", System.Data.SqlDbType.DateTime).Value = startDate;
						Adapt.SelectCommand.Parameters.Add("@EndDate", System.Data.SqlDbType.DateTime).Value = endDate;
						Adapt.Fill(DataTable);
					}
					catch (Exception ex)
					{
						Log.Warning(ex.Message);
						DataTable.Dispose();
						DataTable = null;
					}
				}
			}
			return (DataTable);
		}


	}
}
