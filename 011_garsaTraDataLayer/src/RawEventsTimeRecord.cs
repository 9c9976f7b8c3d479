/*
 * Records one raw event as a duplicate, linked to a time record, an activity and an import
 * session, by calling a stored procedure on the connection string captured at construction. The
 * raw event id is passed as given and the three GUIDs as strings. The call uses no transaction and
 * the default timeout, and any exception reaches the caller.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using garsaTra.DataLayer.garsaTraDataSetTableAdapters;

namespace garsaTra.DataLayer
{
	public class RawEventsTimeRecord
	{
		private string _Connection = string.Empty;

		public RawEventsTimeRecord()
		{
			_Connection = Connections.CurrentConnection;
		}

		public void InsertDuplicate(string RawEventsGUID, Guid TimeRecordGUID, Guid ActivityGUID, Guid ImportSessionGUID)
		{
			const string procedureName = "usp_RawEventsTimeRecordInsertDuplicate";
			using (SqlConnection cn = new SqlConnection(_Connection))
			{
				using (SqlCommand cm = new SqlCommand(procedureName, cn))
				{
					cn.Open();
					cm.CommandType = CommandType.StoredProcedure;
					cm.Parameters.Add("@RawEventsGUID", System.Data.SqlDbType.NVarChar, 38).Value = RawEventsGUID;
					cm.Parameters.Add("@TimeRecordGUID", System.Data.SqlDbType.VarChar, 36).Value = TimeRecordGUID.ToString();
					cm.Parameters.Add("@ActivityGUID", System.Data.SqlDbType.VarChar, 36).Value = ActivityGUID.ToString();
					cm.Parameters.Add("@ImportSessionGUID", System.Data.SqlDbType.VarChar, 36).Value = ImportSessionGUID.ToString();
					cm.ExecuteNonQuery();
				}
			}
		}
	}
}
