/*
 * Asks the database for the next value of a named counter through usp_GetNextID and returns it as
 * an unsigned 64-bit number.
 */
using System;
using System.Data;
using System.Data.SqlClient;


namespace garsaTra.DataLayer

{
    public class NextID
    {
        public static UInt64 Get(GetNextID Name, int Increment = 1)
        {
            UInt64 id = 0;
            using (System.Data.SqlClient.SqlConnection conn = new SqlConnection(garsaTra.DataLayer.Connections.CurrentConnection))
            {
                using (SqlCommand cmd = new SqlCommand("usp_GetNextID", conn))
                {
                    conn.Open();
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("@Name", SqlDbType.VarChar, 50).Value = Name.ToString();
                    cmd.Parameters.Add("@Increment", System.Data.SqlDbType.BigInt).Value = Increment;
                    cmd.Parameters.Add("@RtnValue", System.Data.SqlDbType.BigInt).Direction = ParameterDirection.Output;
                    cmd.ExecuteNonQuery();
                    id = Convert.ToUInt64(cmd.Parameters["@RtnValue"].Value);
                }
            }
            return id;
        }

    }
}
