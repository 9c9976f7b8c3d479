using System;
using System.Xml;
using System.Data.SqlClient;

namespace garsaTra.Policies.DataLayer
{
    /// <summary>
    /// Provides all of the Travel processing to garsaTra	
    /// </summary>
    public class Travel
    {
        /// <summary>
        /// Process Travel entries for the date times in garsaTra for a time period for a list of employees
        /// </summary>
        /// <param name="StartDate">the start date to include in the Process Travel</param>
        /// <param name="StopDate">the stop date to include in the Process Travel</param>
        /// <param name="PolicyMask">The mask sent in with the policy group policies to be used for Travel mask</param>
        /// <param name="EmployeeList">an Xml document which will be a list of the employeeids</param>
        public static void ProcessTravel(DateTime StartDate, DateTime StopDate, long PolicyMask, XmlDocument EmployeeList)
        {
            using (SqlConnection cn = new SqlConnection(Connection.DefaultConnection))
            {
                using (SqlCommand cmd = new SqlCommand("usp_PolicyTravel", cn))
                {
                    // Raised from the default 30 seconds to 180 to allow for long travel
                    // processing over wide date ranges.
                    cmd.CommandTimeout = 180;
                    cmd.CommandType = System.Data.CommandType.StoredProcedure;
                    cmd.Parameters.Add("@StartDate", System.Data.SqlDbType.DateTime).Value = StartDate;
                    cmd.Parameters.Add("@EndDate", System.Data.SqlDbType.DateTime).Value = StopDate;
                    cmd.Parameters.Add("@Mask", System.Data.SqlDbType.BigInt).Value = PolicyMask;
                    // EmployeeList must not be null; InnerXml sends the whole document as text for
                    // the procedure to parse.
                    cmd.Parameters.Add("@EmployeeXML", System.Data.SqlDbType.Text).Value = EmployeeList.InnerXml;
                    cn.Open();
                    cmd.ExecuteNonQuery();
                }
            }
        }
    }
}
