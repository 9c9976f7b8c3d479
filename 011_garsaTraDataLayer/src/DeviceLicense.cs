/*
 * Fills a typed device-license table from the usp_DeviceLicense stored procedure on a connection
 * created for this call.
 */
using System.Data.SqlClient;

namespace garsaTra.DataLayer
{
    public class DeviceLicense
    {
        
        public static garsaTraDataSet.DeviceLicenseDataTable Load()
        {

            garsaTraDataSet.DeviceLicenseDataTable dt = new garsaTraDataSet.DeviceLicenseDataTable();
            using (SqlConnection conn = new SqlConnection(Connections.CurrentConnection))
            {
                using (SqlDataAdapter da = new SqlDataAdapter("usp_DeviceLicense", conn))
                {
                    da.SelectCommand.CommandType = System.Data.CommandType.StoredProcedure;
                    // Fill opens the closed connection itself and closes it again afterwards, so
                    // no explicit Open is needed.
                    da.Fill(dt);
                }
            }
            return dt;
        }
    }
}
