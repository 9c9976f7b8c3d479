/*
 * Runs the usp_PolicyAutoLunch stored procedure to generate lunch punches for a date range, a
 * policy mask and a set of employees; nothing is returned.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Xml;

using garsaTra.Policies;
using garsaTra.Common;

namespace garsaTra.Policies.DataLayer
{
	public class AutoLunch
	{
       public AutoLunch()
        {
        }

        public static void GenerateLunchPunches(DateTime StartDate, DateTime StopDate, Int64 PolicyMask, XmlDocument EmployeeList)
        {
            using (SqlConnection conn = new SqlConnection(Connection.DefaultConnection))
            {
                using (SqlCommand cmd = new SqlCommand("usp_PolicyAutoLunch", conn))
                {
                    // Allows 180 seconds instead of the default 30, since the procedure covers a
                    // whole date range.
                    cmd.CommandTimeout = 180;
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("@StartDate", SqlDbType.DateTime).Value = StartDate;
                    cmd.Parameters.Add("@EndDate", SqlDbType.DateTime).Value = StopDate;
                    cmd.Parameters.Add("@Mask", SqlDbType.BigInt).Value = PolicyMask;
                    // The employee set is passed as the XML document's inner markup in a text
                    // parameter.
                    cmd.Parameters.Add("@EmployeeXML", SqlDbType.Text).Value = EmployeeList.InnerXml;

                    conn.Open();
                    cmd.ExecuteNonQuery();
                }
            }
        }

		
	}

}
