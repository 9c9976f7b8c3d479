/*
 * Loads all guesstimator rows and saves edits to them through usp_GuesstimatorUpsert, each call on
 * its own connection.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace garsaTra.DataLayer
{
    public class Guesstimator
    {
        public static garsaTraDataSet.GuesstimatorDataTable Load()
        {
            garsaTraDataSet.GuesstimatorDataTable DT = new garsaTraDataSet.GuesstimatorDataTable();

            using (SqlConnection Conn = new SqlConnection(Connections.CurrentConnection))
            {
                using (SqlDataAdapter DA = new SqlDataAdapter("usp_GuesstimatorGet", Conn))
                {
                    DA.SelectCommand.CommandType = CommandType.StoredProcedure;

                    DA.Fill(DT);
                }
            }
            return DT;
        }

        public static void Update(garsaTraDataSet.GuesstimatorDataTable dt)
        {
            using (SqlConnection Conn = new SqlConnection(Connections.CurrentConnection))
            {
                using (SqlDataAdapter DA = new SqlDataAdapter())
                {
                    // Only an update command is set, so just Modified rows can be saved. An Added
                    // or Deleted row makes DA.Update throw InvalidOperationException for the
                    // missing command.
                    DA.UpdateCommand = new SqlCommand("usp_GuesstimatorUpsert", Conn);
                    DA.UpdateCommand.CommandType = CommandType.StoredProcedure;
                    DA.UpdateCommand.Parameters.Add("@Multiplier", SqlDbType.Decimal).SourceColumn="Multiplier";
                    DA.UpdateCommand.Parameters.Add("@Burden", SqlDbType.Decimal).SourceColumn = "Burden";
                    // This Add overload takes the source column as its fourth argument, binding
                    // @Type to the Type column like the two parameters above.
                    DA.UpdateCommand.Parameters.Add("@Type", SqlDbType.VarChar, 50,"Type");

                    DA.Update(dt);
                }
            }
        }
    }
}
