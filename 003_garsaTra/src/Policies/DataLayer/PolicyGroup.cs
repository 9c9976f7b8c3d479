/*
 * Reads and writes policy group rows with plain ADO.NET. Each call opens and disposes its own
 * SqlConnection, using the connection string captured at construction. The two public loads share
 * one private Load, which copies the row's ID and description into the fields. Insert and Update
 * both run CheckDuplicate and then Execute, and both bind those same fields as parameters, so the
 * caller sets or loads them before saving. CreateUnassignedSiteGroups works through
 * PolicyQueryRepository instead.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using garsaTra.Common;
using garsaTra.EntityFramework.QueryRepository;
using dsPoliciesAndGroups = garsaTra.DataLayer.Policies.dsPoliciesAndGroups;

namespace garsaTra.Policies.DataLayer
{
    /// <summary>
    /// One policy group (tb_PolicyGroup): found by ID, by one of its policy group policies, or as the
    /// group an employee follows (the default group when none is assigned); added and renamed with a
    /// unique description.
    /// </summary>
    public class PolicyGroup
    {
        string _connection;
        /// <summary>
        /// Holds the GUID as text. Execute parses it with new Guid, so Insert or Update with an
        /// empty or malformed value throws FormatException, but only after CheckDuplicate has
        /// already queried.
        /// </summary>
        string _policyGroupID = string.Empty;
        string _description = string.Empty;

        public PolicyGroup()
        {
            _connection = Connection.DefaultConnection;
        }

        public PolicyGroup(string EmployeeID)
            : this()
        {
            // The default is set first, so a null or non-GUID EmployeeID, which TryParse rejects,
            // still leaves a usable group.
            _policyGroupID = PolicyCalculator.DefaultPolicyGroupID;
            Guid employee;
            if (!Guid.TryParse(EmployeeID, out employee))
                return;

            object group = Scalar("SELECT TOP 1 CAST(PolicyGroupID AS varchar(36)) FROM tb_EmployeePolicyGroup WHERE EmployeeID = @ID",
                new SqlParameter("@ID", SqlDbType.UniqueIdentifier) { Value = employee });
            // ExecuteScalar returns null when the employee has no row and DBNull when the column
            // is NULL; either case keeps the default.
            if (group != null && group != DBNull.Value)
                _policyGroupID = group.ToString();
        }

        public string PolicyGroupID
        {
            get { return _policyGroupID; }
            set { _policyGroupID = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public DataRow Load(string PolicyGroupID)
        {
            // The ID is compared as text against the 36-character cast of the column, so it must
            // be written the way that cast writes it to find the row.
            return Load("WHERE CAST(PolicyGroupID AS varchar(36)) = @ID", new SqlParameter("@ID", SqlDbType.VarChar, 36) { Value = PolicyGroupID });
        }

        public DataRow LoadByPolicyGroupPolicyGUID(Guid PolicyGroupPolicyGUID)
        {
            // An unknown PolicyGroupPolicyID makes the subquery yield NULL, so no row matches and
            // Load throws RecordNotFound.
            return Load("WHERE PolicyGroupID = (SELECT PolicyGroupID FROM tb_PolicyGroupPolicy WHERE PolicyGroupPolicyID = @ID)",
                new SqlParameter("@ID", SqlDbType.UniqueIdentifier) { Value = PolicyGroupPolicyGUID });
        }

        /// <summary>
        /// Appends the caller's WHERE clause to a fixed SELECT, with the value always sent as a
        /// parameter. On success the loaded values replace the fields, so a later Update acts on
        /// this group.
        /// </summary>
        private DataRow Load(string where, SqlParameter parameter)
        {
            dsPoliciesAndGroups.PolicyGroupDataTable dt = new dsPoliciesAndGroups.PolicyGroupDataTable();
            using (SqlConnection cn = new SqlConnection(_connection))
            using (SqlDataAdapter da = new SqlDataAdapter("SELECT CAST(PolicyGroupID AS varchar(36)) AS PolicyGroupID, Description FROM tb_PolicyGroup " + where, cn))
            {
                da.SelectCommand.Parameters.Add(parameter);
                da.Fill(dt);
            }
            if (dt.Count == 0)
                throw new RecordNotFound("PolicyGroup");

            _policyGroupID = dt[0].PolicyGroupID;
            _description = dt[0].Description;
            return dt[0];
        }

        /// <summary>
        /// Adds the group as an employee policy group with every employee policy, disabled, and the
        /// policies' default values (as PolicyQueryRepository.CreateSitePolicyGroup sets up a site).
        /// </summary>
        public void Insert()
        {
            // The batch writes the group row, then one disabled row per policy whose type bits
            // share a bit with the employee type, then those policies' defaults under 'Default'.
            // PolicyGroupID must already hold a new GUID string.
            CheckDuplicate();
            Execute("INSERT INTO tb_PolicyGroup (PolicyGroupID, Description, PolicyGroupTypeID) VALUES (@ID, @Description, @Type); " +
                "INSERT INTO tb_PolicyGroupPolicy (PolicyGroupPolicyID, PolicyGroupID, PolicyID, Enabled) " +
                "SELECT NEWID(), @ID, PolicyID, 0 FROM tb_Policy WHERE (PolicyTypeID & @Type) <> 0; " +
                "INSERT INTO tb_PolicyGroupValue (PolicyGroupPolicyId, Name, Value, NamedGroup) " +
                "SELECT pgp.PolicyGroupPolicyID, d.Name, d.Value, 'Default' FROM tb_PolicyGroupPolicy pgp " +
                "INNER JOIN tb_PolicyDefaultValue d ON d.PolicyID = pgp.PolicyID WHERE pgp.PolicyGroupID = @ID");
        }

        public void Update()
        {
            CheckDuplicate();
            // Only the description changes. An ID with no row updates nothing and raises no error,
            // because the row count is not checked.
            Execute("UPDATE tb_PolicyGroup SET Description = @Description WHERE PolicyGroupID = @ID");
        }

        /// <summary>
        /// Gives every site that has no policy group yet its own site policy group.
        /// </summary>
        public void CreateUnassignedSiteGroups()
        {
            using (PolicyQueryRepository repository = new PolicyQueryRepository())
            {
                var siteGroups = repository.GetAll<garsaTra.EntityFramework.Entities.SitePolicyGroup>();
                // The unassigned sites are gathered into an array first, so the loop never
                // enumerates a set that it is changing.
                Guid[] sites = repository.GetAll<garsaTra.EntityFramework.Entities.Site>()
                    .Where(site => !siteGroups.Any(group => group.SiteID == site.SiteGUID))
                    .Select(site => site.SiteGUID).ToArray();
                foreach (Guid site in sites)
                    repository.CreateSitePolicyGroup(site);
            }
        }

        /// <summary>
        /// Counts other groups with the same description, leaving out this ID. For example, with A
        /// named "Office", renaming B to "Office" counts 1 and throws, while saving A as "Office"
        /// counts 0.
        /// </summary>
        private void CheckDuplicate()
        {
            object count = Scalar("SELECT COUNT(*) FROM tb_PolicyGroup WHERE Description = @Description AND CAST(PolicyGroupID AS varchar(36)) <> @ID",
                new SqlParameter("@Description", SqlDbType.NVarChar, 100) { Value = _description },
                new SqlParameter("@ID", SqlDbType.VarChar, 36) { Value = _policyGroupID });
            if (Convert.ToInt32(count) > 0)
                throw new DuplicateRecordFound(_description);
        }

        private void Execute(string sql)
        {
            using (SqlConnection cn = new SqlConnection(_connection))
            using (SqlCommand cmd = new SqlCommand(sql, cn))
            {
                // All three parameters are bound whichever statement runs; the UPDATE leaves @Type
                // unused.
                cmd.Parameters.Add("@ID", SqlDbType.UniqueIdentifier).Value = new Guid(_policyGroupID);
                cmd.Parameters.Add("@Description", SqlDbType.NVarChar, 100).Value = _description;
                cmd.Parameters.Add("@Type", SqlDbType.TinyInt).Value = (byte)ePolicyType.Employee;
                cn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        private object Scalar(string sql, params SqlParameter[] parameters)
        {
            using (SqlConnection cn = new SqlConnection(_connection))
            using (SqlCommand cmd = new SqlCommand(sql, cn))
            {
                cmd.Parameters.AddRange(parameters);
                cn.Open();
                // Returns the first column of the first row, or null when there are no rows.
                return cmd.ExecuteScalar();
            }
        }
    }
}
