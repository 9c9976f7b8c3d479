/*
 * Runs the midnight split policy step by calling one stored procedure with a date range, a 64-bit
 * policy mask and employee XML, on a fresh connection that the using blocks close when the call
 * returns or throws. Nothing is read back; the caller sees only success or an exception.
 */
using System;
using System.ServiceModel;
using System.Data.SqlClient;
using System.Data;
using System.Xml;
using System.Data.SqlTypes;

namespace garsaTra.Policies.DataLayer
{
    public class MidnightSplit
    {
        /// <summary>
        /// To Process the Midnight split.
        /// </summary>
        public static void ProcessMidnightSplit(DateTime StartDate, DateTime StopDate, long PolicyMask, XmlDocument EmployeeList)
        {
            using (SqlConnection sqlConn = new SqlConnection(Connection.DefaultConnection))
            {
                using (SqlCommand command = new SqlCommand("usp_PolicyMidnightSplit", sqlConn))
                {
                    command.CommandTimeout = 180;
                    command.CommandType = System.Data.CommandType.StoredProcedure;

                    // Add Parameters to Command Object
                    command.Parameters.Add("@StartDate", System.Data.SqlDbType.DateTime).Value = StartDate;
                    command.Parameters.Add("@EndDate", System.Data.SqlDbType.DateTime).Value = StopDate;
                    command.Parameters.Add("@Mask", System.Data.SqlDbType.BigInt).Value = PolicyMask;
                    // A null EmployeeList throws NullReferenceException here, before any
                    // connection is opened.
                    command.Parameters.Add("@EmployeeXML", System.Data.SqlDbType.Text).Value = EmployeeList.InnerXml;

                    sqlConn.Open();

                    // The returned affected-row count is ignored.
                    command.ExecuteNonQuery();
                }
            }
        }
    }
}
