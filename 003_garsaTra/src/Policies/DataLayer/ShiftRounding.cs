using System;
using System.Xml;
using System.Data.SqlClient;

namespace garsaTra.Policies.DataLayer
{
    /// <summary>
    /// Provides all of the rounding to garsaTra	
    /// </summary>
    public class ShiftRounding
    {
        /// <summary>
        /// Round the values in garsaTra for a time period for a list of employees
        /// </summary>
        /// <param name="StartDate">the start date to include in the corrections</param>
        /// <param name="StopDate">the stop date to include in the corrections</param>
        /// <param name="PolicyMask">The mask sent in with the policy group policies to be used for correction mask</param>
        /// <param name="EmployeeList">an Xml document which will be a list of the employeeids</param>
        public static void RoundValues(DateTime StartDate, DateTime StopDate, long PolicyMask, XmlDocument EmployeeList)
        {
            using (SqlConnection cn = new SqlConnection(Connection.DefaultConnection))
            {
                using (SqlCommand cmd = new SqlCommand("usp_PolicyShiftRounding", cn))
                {
                    // 180 seconds allows for long rounding runs; the default command timeout is 30
                    // seconds.
                    cmd.CommandTimeout = 180;
                    cmd.CommandType = System.Data.CommandType.StoredProcedure;
                    cmd.Parameters.Add("@StartDate", System.Data.SqlDbType.DateTime).Value = StartDate;
                    cmd.Parameters.Add("@EndDate", System.Data.SqlDbType.DateTime).Value = StopDate;
                    cmd.Parameters.Add("@Mask", System.Data.SqlDbType.BigInt).Value = PolicyMask;
                    // The whole XML document is sent as text, so EmployeeList must not be null and
                    // its shape has to match what the procedure parses.
                    cmd.Parameters.Add("@EmployeeXML", System.Data.SqlDbType.Text).Value = EmployeeList.InnerXml;
                    cn.Open();
                    cmd.ExecuteNonQuery();
                }
            }
        }
    }
}
