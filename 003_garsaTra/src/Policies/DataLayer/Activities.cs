/*
 * Runs the usp_ActivitiesGet stored procedure and returns its results as a new DataTable named
 * Activity each time Items is read.
 */
using System.Data;
using System.Data.SqlClient;

namespace garsaTra.Policies.DataLayer
{
	public class Activities
	{
		public Activities()
		{
		}

		public DataTable Items
		{
			get
			{
				DataTable dt = new DataTable("Activity");
				using (SqlConnection conn = new SqlConnection( Connection.DefaultConnection ))
				{
					using (SqlCommand cmd = new SqlCommand("usp_ActivitiesGet", conn))
					{
						cmd.CommandType = CommandType.StoredProcedure;

						// Fixed filters: active activities only, with activity type ID 1.
						cmd.Parameters.Add("@ActiveOnly", SqlDbType.Bit).Value = 1;
						cmd.Parameters.Add("@ActivityTypeID", SqlDbType.Int).Value = 1;

						using (SqlDataAdapter sda = new SqlDataAdapter(cmd))
						{
							sda.Fill(dt);
						}
					}
				}

				return dt;
			}
		}
    }
}
