/*
 * Loads the report favorites and saves added or removed ones, each call on its own connection.
 */
using System.Data;
using System.Data.SqlClient;

namespace garsaTra.DataLayer
{
    public class ReportFavorites
    {
        public static garsaTraDataSet.ReportFavoritesDataTable Load()
        {
            garsaTraDataSet.ReportFavoritesDataTable dt = new garsaTraDataSet.ReportFavoritesDataTable();

            using (SqlConnection Conn = new SqlConnection(Connections.CurrentConnection))
            {
                using (SqlDataAdapter DA = new SqlDataAdapter("usp_ReportFavoriteGet", Conn))
                {
                    DA.SelectCommand.CommandType = CommandType.StoredProcedure;

                    // Fill opens and closes the connection itself.
                    DA.Fill(dt);
                }
            }
            return dt;
        }

        public static void Update(garsaTraDataSet.ReportFavoritesDataTable dt)
        {
            using (SqlConnection Conn = new SqlConnection(Connections.CurrentConnection))
            {
                using (SqlDataAdapter DA = new SqlDataAdapter())
                {
                    // Favorites are only inserted or deleted by ReportID. With no update command
                    // set, a Modified row makes DA.Update throw InvalidOperationException.
                    DA.InsertCommand = new SqlCommand("usp_ReportFavoriteInsert", Conn);
                    DA.InsertCommand.CommandType = CommandType.StoredProcedure;
                    DA.InsertCommand.Parameters.Add("@ReportID", SqlDbType.VarChar, 500, "ReportID");

                    DA.DeleteCommand = new SqlCommand("usp_ReportFavoriteDelete", Conn);
                    DA.DeleteCommand.CommandType = CommandType.StoredProcedure;
                    // Both commands take ReportID as their only parameter, so that column alone
                    // identifies a favorite to the procedures.
                    DA.DeleteCommand.Parameters.Add("@ReportID", SqlDbType.VarChar, 500, "ReportID");

                    DA.Update(dt);
                }
            }
        }
    }
}
