/*
 * Reads a policy group policy's Enabled flag from tb_PolicyGroupPolicy on construction and lets
 * the caller change it through Enabled. The flag is written back only when Update runs the stored
 * procedure. Each call opens and disposes its own connection, so nothing is held between calls.
 * Exists checks tb_Policy for the GUID it is given, not for this instance's ID.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace garsaTra.Policies.DataLayer
{
    /// <summary>
    /// The enabled flag of one policy group policy (tb_PolicyGroupPolicy), read when it is built and
    /// written by Update; Exists tells whether a policy is defined at all (tb_Policy).
    /// </summary>
    public class Policy : IDisposable
    {
        string _policyGroupPolicyID;
        bool _enabled = false;

        public Policy(string PolicyGroupPolicyID)
        {
            _policyGroupPolicyID = PolicyGroupPolicyID;
            // Loading here means each construction with a valid GUID costs one query.
            Load();
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public void Load()
        {
            Guid id;
            // Text that is not a GUID, or the empty GUID, leaves Enabled false with no query.
            if (!Guid.TryParse(_policyGroupPolicyID, out id) || id == Guid.Empty)
                return;

            using (SqlConnection cn = new SqlConnection(Connection.DefaultConnection))
            using (SqlCommand cmd = new SqlCommand("SELECT Enabled FROM tb_PolicyGroupPolicy WHERE PolicyGroupPolicyID = @PolicyGroupPolicyID", cn))
            {
                cmd.Parameters.Add("@PolicyGroupPolicyID", SqlDbType.UniqueIdentifier).Value = id;
                cn.Open();
                object enabled = cmd.ExecuteScalar();
                // No matching row gives null and a NULL column gives DBNull; both read as false.
                _enabled = enabled != null && enabled != DBNull.Value && Convert.ToBoolean(enabled);
            }
        }

        public void Update()
        {
            using (SqlConnection cn = new SqlConnection(Connection.DefaultConnection))
            using (SqlCommand cmd = new SqlCommand("usp_PolicyUpdateByPolicyGroupPolicyID", cn))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@Enabled", SqlDbType.Bit).Value = _enabled;
                // The ID is passed as the text it was given, as a varchar of 36, which is the
                // length of a hyphenated GUID.
                cmd.Parameters.Add("@PolicyGroupPolicyID", SqlDbType.VarChar, 36).Value = _policyGroupPolicyID;
                cn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        public bool Exists(Guid PolicyID)
        {
            using (SqlConnection cn = new SqlConnection(Connection.DefaultConnection))
            using (SqlCommand cmd = new SqlCommand("SELECT COUNT(*) FROM tb_Policy WHERE PolicyID = @PolicyID", cn))
            {
                cmd.Parameters.Add("@PolicyID", SqlDbType.UniqueIdentifier).Value = PolicyID;
                cn.Open();
                return Convert.ToInt32(cmd.ExecuteScalar()) > 0;
            }
        }

        public void Dispose()
        {
        }
    }
}
