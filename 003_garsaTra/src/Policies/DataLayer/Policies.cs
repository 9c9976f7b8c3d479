/*
 * Loads from SQL Server the policies linked to one policy group, or to every group of the given
 * policy type when no group ID is given, into a typed PolicyDataTable. The constructor stores the
 * connection string, group ID and type, then loads at once. Load empties the same table and
 * refills it, so calling it again replaces the rows rather than adding to them. Items and
 * DataTable both return that one table object.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using dsPoliciesAndGroups = garsaTra.DataLayer.Policies.dsPoliciesAndGroups;

namespace garsaTra.Policies.DataLayer
{
    /// <summary>
    /// The policies of a policy group with their enabled flag, display name, UI group and order, for
    /// the rule lists of the policy settings screens. With no group ID it lists the policies of every
    /// group of the given type, grouped by group.
    /// </summary>
    public class Policies : IData
    {
        string _connection;
        string _policyGroupID;
        ePolicyType _policyType;
        dsPoliciesAndGroups.PolicyDataTable _dt = new dsPoliciesAndGroups.PolicyDataTable();

        public Policies(string PolicyGroupID, ePolicyType PolicyType)
        {
            _connection = Connection.DefaultConnection;
            // A null ID becomes empty, which makes the query take its all-groups-of-this-type
            // branch.
            _policyGroupID = PolicyGroupID ?? string.Empty;
            _policyType = PolicyType;
            Load();
        }

        public dsPoliciesAndGroups.PolicyDataTable Items
        {
            get { return _dt; }
        }

        public DataTable DataTable
        {
            get { return _dt; }
        }

        public void Clear()
        {
            _dt.Clear();
        }

        public void Load()
        {
            // Without this, Fill would add the new rows to those left by an earlier load.
            _dt.Clear();
            using (SqlConnection cn = new SqlConnection(_connection))
            using (SqlDataAdapter da = new SqlDataAdapter(
                "SELECT CAST(pgp.PolicyGroupID AS varchar(36)) AS PolicyGroupID, CAST(p.PolicyID AS varchar(36)) AS PolicyID, pgp.Enabled, " +
                "p.Description, u.UIGroupName, p.Sequence FROM tb_PolicyGroupPolicy pgp " +
                "INNER JOIN tb_Policy p ON p.PolicyID = pgp.PolicyID INNER JOIN tb_PolicyGroup pg ON pg.PolicyGroupID = pgp.PolicyGroupID " +
                "LEFT JOIN tb_PolicyUIGroup u ON u.UIGroupID = p.UIGroupID " +
                "WHERE (p.PolicyTypeID & @PolicyType) <> 0 AND " +
                "((@PolicyGroupID <> '' AND CAST(pgp.PolicyGroupID AS varchar(36)) = @PolicyGroupID) OR (@PolicyGroupID = '' AND pg.PolicyGroupTypeID = @PolicyType)) " +
                "ORDER BY pgp.PolicyGroupID, p.Sequence", cn))
            {
                // The ID is compared as text with the group ID cast to varchar(36), not as a GUID.
                da.SelectCommand.Parameters.Add("@PolicyGroupID", SqlDbType.VarChar, 36).Value = _policyGroupID;
                // The type is used two ways: as a bit mask against PolicyTypeID, so type 2 matches
                // PolicyTypeID 3 (3 & 2 = 2), and, when no group is given, as an exact match on
                // PolicyGroupTypeID.
                da.SelectCommand.Parameters.Add("@PolicyType", SqlDbType.TinyInt).Value = (byte)_policyType;
                // Rows arrive ordered by group, then by Sequence within each group.
                da.Fill(_dt);
            }
        }

        public void Dispose()
        {
            _dt.Dispose();
        }
    }
}
