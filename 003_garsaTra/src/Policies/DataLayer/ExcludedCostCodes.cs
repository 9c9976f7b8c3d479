/*
 * Triggers the excluded cost code policy step in the database and reads back excluded cost codes
 * for one policy group policy. ProcessExcludedCostCodes hands a date range, a 64-bit policy mask
 * and employee XML to a stored procedure and keeps no result, while Items loads rows through a
 * typed table adapter; both use Connection.DefaultConnection.
 */
using System;
using System.ServiceModel;
using System.Data.SqlClient;
using System.Data;
using System.Xml;
using System.Data.SqlTypes;
using dsPoliciesAndGroups = garsaTra.DataLayer.Policies.dsPoliciesAndGroups;

namespace garsaTra.Policies.DataLayer
{
    public class ExcludedCostCodes
    {
        /// <summary>
        /// To Process the Excluded cost Code.
        /// </summary>
        public static void ProcessExcludedCostCodes(DateTime StartDate, DateTime StopDate, long PolicyMask, XmlDocument EmployeeList)
        {
            using (SqlConnection sqlConn = new SqlConnection(Connection.DefaultConnection))
            {
                using (SqlCommand command = new SqlCommand("usp_PolicyExcludedCostCodes", sqlConn))
                {
                    // Timeout is in seconds; a longer run throws SqlException and the using blocks
                    // still close the connection.
                    command.CommandTimeout = 180;
                    command.CommandType = System.Data.CommandType.StoredProcedure;

                    // Add Parameters to Command Object
                    command.Parameters.Add("@StartDate", System.Data.SqlDbType.DateTime).Value = StartDate;
                    command.Parameters.Add("@EndDate", System.Data.SqlDbType.DateTime).Value = StopDate;
                    command.Parameters.Add("@Mask", System.Data.SqlDbType.BigInt).Value = PolicyMask;
                    // A null EmployeeList throws here, before the connection opens.
                    command.Parameters.Add("@EmployeeXML", System.Data.SqlDbType.Text).Value = EmployeeList.InnerXml;

                    sqlConn.Open();

                    command.ExecuteNonQuery();
                }
            }
        }

        public static dsPoliciesAndGroups.ExcludedCostCodesDataTable Items(Guid PolicyGroupPolicyGUID)
        {
            using (garsaTra.DataLayer.Policies.dsPoliciesAndGroupsTableAdapters.ExcludedCostCodesTableAdapter ta = new garsaTra.DataLayer.Policies.dsPoliciesAndGroupsTableAdapters.ExcludedCostCodesTableAdapter())
            {
                // Set before GetData so the read uses the same database as the processing call.
                ta.Connection.ConnectionString = Connection.DefaultConnection;
                return ta.GetData(PolicyGroupPolicyGUID);
            }
        }
    }
}
