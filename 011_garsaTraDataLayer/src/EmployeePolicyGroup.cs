/*
 * Reads and writes employee policy group assignments with plain ADO.NET against the connection
 * string in Connections.CurrentConnection. Load fills a typed table of active employees with their
 * current category and group, and Assignment replaces an employee's group with a delete followed
 * by an insert.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace garsaTra.DataLayer.Policies.EmployeePolicyGroup
{
    /// <summary>
    /// Which policy group each employee follows (tb_EmployeePolicyGroup, one group per employee).
    /// </summary>
    public class EmployeePolicyGroup
    {
        /// <summary>
        /// Active employees with their name, number, category and policy group (null when none).
        /// </summary>
        public dsPoliciesAndGroups.EmployeePolicyGroupDataTable Load(bool LastNameFirst)
        {
            dsPoliciesAndGroups.EmployeePolicyGroupDataTable dt = new dsPoliciesAndGroups.EmployeePolicyGroupDataTable();
            using (SqlConnection cn = new SqlConnection(Connections.CurrentConnection))
            {
                // Every join is LEFT, so an active employee with no group or no current category
                // still appears, with nulls; only category links with no UnassignedDate count, and
                // an employee with two such links comes back twice. PolicyGroupID is cast to
                // varchar(36), so it arrives as text.
                using (SqlDataAdapter da = new SqlDataAdapter(
                    "SELECT e.EmployeeGUID, CASE WHEN @LastNameFirst = 1 THEN e.LastName + ', ' + e.FirstName ELSE e.FirstName + ' ' + e.LastName END AS DisplayName, " +
                    "e.EmployeeNumber, c.Description AS Category, CAST(epg.PolicyGroupID AS varchar(36)) AS PolicyGroupID FROM tb_Employee e " +
                    "LEFT JOIN tb_EmployeePolicyGroup epg ON epg.EmployeeID = e.EmployeeGUID " +
                    "LEFT JOIN tb_CategoryHolder ch ON ch.HolderGUID = e.EmployeeGUID AND ch.UnassignedDate IS NULL " +
                    "LEFT JOIN tb_Category c ON c.CategoryGUID = ch.CategoryGUID WHERE e.Status = 1 ORDER BY DisplayName", cn))
                {
                    // True gives "LastName, FirstName", false "FirstName LastName"; the list is
                    // sorted on that alias, so the order follows the chosen format.
                    da.SelectCommand.Parameters.Add("@LastNameFirst", SqlDbType.Bit).Value = LastNameFirst;
                    // Fill opens and closes the connection itself, which is why Load never calls
                    // Open.
                    da.Fill(dt);
                }
            }
            return dt;
        }

        /// <summary>
        /// Puts the employee in the policy group, in place of any group it was in.
        /// </summary>
        public void Assignment(Guid employeeGUID, Guid policyGroupID)
        {
            using (SqlConnection cn = new SqlConnection(Connections.CurrentConnection))
            {
                // Both statements run in one batch, the DELETE first, so a call that succeeds
                // leaves the employee with a single row whatever it had before.
                using (SqlCommand cmd = new SqlCommand(
                    "DELETE FROM tb_EmployeePolicyGroup WHERE EmployeeID = @EmployeeID; " +
                    "INSERT INTO tb_EmployeePolicyGroup (EmployeeID, PolicyGroupID) VALUES (@EmployeeID, @PolicyGroupID)", cn))
                {
                    cmd.Parameters.Add("@EmployeeID", SqlDbType.UniqueIdentifier).Value = employeeGUID;
                    cmd.Parameters.Add("@PolicyGroupID", SqlDbType.UniqueIdentifier).Value = policyGroupID;
                    // ExecuteNonQuery, unlike Fill, needs the connection opened explicitly.
                    cn.Open();
                    cmd.ExecuteNonQuery();
                }
            }
        }
    }
}
