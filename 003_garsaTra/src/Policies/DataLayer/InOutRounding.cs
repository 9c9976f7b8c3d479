/*
 * Runs the in/out rounding policy step by calling a stored procedure once for a date range, a
 * 64-bit policy mask and a list of employees given as XML. The method opens its own connection,
 * waits for the procedure to finish and discards the row count, so all results stay in the
 * database.
 */
using System;
using System.Xml;
using System.Data.SqlClient;
using System.ServiceModel;
using System.Data;

namespace garsaTra.Policies.DataLayer
{
    public class InOutRounding
    {
        public InOutRounding()
        {
        }

        public static void RoundValues(DateTime StartDate, DateTime StopDate, long PolicyMask, XmlDocument EmployeeList)
        {
            using (SqlConnection sqlConn = new SqlConnection(Connection.DefaultConnection))
            {
                using (SqlCommand command = new SqlCommand("usp_PolicyInOutRounding", sqlConn))
                {
                    // Three-minute timeout, in seconds; on expiry a SqlException propagates to the
                    // caller.
                    command.CommandTimeout = 180;
                    command.CommandType = System.Data.CommandType.StoredProcedure;

                    // Add Parameters to Command Object
                    command.Parameters.Add("@StartDate", System.Data.SqlDbType.DateTime).Value = StartDate;
                    command.Parameters.Add("@EndDate", System.Data.SqlDbType.DateTime).Value = StopDate;
                    command.Parameters.Add("@Mask", System.Data.SqlDbType.BigInt).Value = PolicyMask;
                    command.Parameters.Add("@EmployeeXML", System.Data.SqlDbType.Text).Value = EmployeeList.InnerXml;

                    sqlConn.Open();

                    command.ExecuteNonQuery();
                }
            }
        }
    }
}
