/*
 * Reads and saves the per-language descriptions and notes of one activity in an
 * ActivityLanguageDataTable through stored procedures. Rows are identified by ActivityGUID
 * together with LanguageID. There is no try/catch, so database errors reach the caller, while the
 * using blocks dispose the connection and adapter.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace garsaTra.DataLayer
{
	public class ActivityLanguages
	{
		/// <summary>
		/// Returns a new table holding the language rows of the given activity; the GUID is sent as
		/// a typed UniqueIdentifier.
		/// </summary>
		public garsaTraDataSet.ActivityLanguageDataTable Load(Guid activityGUID)
		{
			garsaTraDataSet.ActivityLanguageDataTable dt = new garsaTraDataSet.ActivityLanguageDataTable();
			using (SqlConnection conn = new SqlConnection(Connections.CurrentConnection))
            using (SqlDataAdapter adapter = new SqlDataAdapter("usp_ActivityLanguageGet", conn))
			{
                adapter.SelectCommand.CommandType = CommandType.StoredProcedure;
                adapter.SelectCommand.Parameters.Add("@ActivityGUID", SqlDbType.UniqueIdentifier).Value = activityGUID;
                adapter.Fill(dt);
            }
            return dt;
		}

        /// <summary>
        /// Saves all pending changes in dt. The adapter calls the insert, update or delete
        /// procedure for each row according to its RowState, taking parameter values from the
        /// columns named in SourceColumn.
        /// </summary>
        public void Update(garsaTraDataSet.ActivityLanguageDataTable dt)
        {
			using (SqlConnection conn = new SqlConnection(Connections.CurrentConnection))
            using (SqlDataAdapter adapter = new SqlDataAdapter())
			{
                adapter.InsertCommand = new SqlCommand("usp_ActivityLanguageInsert", conn);
                adapter.InsertCommand.CommandType = CommandType.StoredProcedure;
                adapter.InsertCommand.Parameters.Add("@ActivityGUID", SqlDbType.UniqueIdentifier).SourceColumn = "ActivityGUID";
                adapter.InsertCommand.Parameters.Add("@LanguageID", SqlDbType.SmallInt).SourceColumn = "LanguageID";
                adapter.InsertCommand.Parameters.Add("@Description", SqlDbType.NVarChar, 100, "Description");
                adapter.InsertCommand.Parameters.Add("@Notes", SqlDbType.NText).SourceColumn = "Notes";

                adapter.UpdateCommand = new SqlCommand("usp_ActivityLanguageUpdate", conn);
                adapter.UpdateCommand.CommandType = CommandType.StoredProcedure;
                adapter.UpdateCommand.Parameters.Add("@ActivityGUID", SqlDbType.UniqueIdentifier).SourceColumn = "ActivityGUID";
                adapter.UpdateCommand.Parameters.Add("@LanguageID", SqlDbType.SmallInt).SourceColumn = "LanguageID";
                adapter.UpdateCommand.Parameters.Add("@Description", SqlDbType.NVarChar, 100, "Description");
                adapter.UpdateCommand.Parameters.Add("@Notes", SqlDbType.NText).SourceColumn = "Notes";

                // The delete procedure needs only the two key columns.
                adapter.DeleteCommand = new SqlCommand("usp_ActivityLanguageDelete", conn);
                adapter.DeleteCommand.CommandType = CommandType.StoredProcedure;
                adapter.DeleteCommand.Parameters.Add("@ActivityGUID", SqlDbType.UniqueIdentifier).SourceColumn = "ActivityGUID";
                adapter.DeleteCommand.Parameters.Add("@LanguageID", SqlDbType.SmallInt).SourceColumn = "LanguageID";
                adapter.Update(dt);
            }
        }
    }
}
