/*
 * Represents one link between a policy group and a policy, with its own link ID and an Enabled
 * flag, read and written through stored procedures on the default connection. The two-argument
 * constructor stores the group and policy IDs and immediately calls Load, which fills the link ID
 * and Enabled from the first matching row. Update then writes only Enabled, keyed by the link ID,
 * so Load must have found a row before Update has anything to key on. DataTable and DataRow expose
 * the current field values as a typed row, and DataRow reloads from the database first.
 */
using System.Data;
using System.Data.SqlClient;
using garsaTra.Logging;
using dsPoliciesAndGroups = garsaTra.DataLayer.Policies.dsPoliciesAndGroups;

namespace garsaTra.Policies.DataLayer
{
    public class PolicyGroupPolicy : IDataModifiable
	{
		string _connection = string.Empty;
		/// <summary>
		/// These IDs start as the empty-GUID text rather than an empty string, so ToString returns
		/// that text before a load; Clear, by contrast, sets them to string.Empty.
		/// </summary>
		string _policyID = System.Guid.Empty.ToString();
		string _policyGroupID = System.Guid.Empty.ToString();
		string _policyGroupPolicyID = System.Guid.Empty.ToString();
		bool _enabled = false;

		#region Constructors
		/// <summary>
		/// Leaves all IDs at their initial values and does not touch the database; the caller must
		/// set PolicyGroupID and PolicyID before calling Load.
		/// </summary>
		public PolicyGroupPolicy()
		{
			_connection = Connection.DefaultConnection;
		}

		public PolicyGroupPolicy(string PolicyGroupID, string PolicyID )
		{
			garsaTra.Logging.Log.Verbose("PolicyGroupPolicy Constructor, PolicyGroupID: {0}, PolicyID: {1}, Start", PolicyGroupID, PolicyID);
			_connection = Connection.DefaultConnection;
			garsaTra.Logging.Log.Information("PolicyGroupPolicy Constructor, connection set");
			_policyGroupID = PolicyGroupID;
			_policyID = PolicyID;
			// Load runs inside the constructor, so constructing this object opens a database
			// connection; if no row matches, the two IDs passed in stay as given,
			// PolicyGroupPolicyID keeps its initial value and Enabled stays false.
			this.Load();

			garsaTra.Logging.Log.Verbose("PolicyGroupPolicy Constructor, PolicyGroupID: {0}, PolicyID: {1}, End", PolicyGroupID, PolicyID);
		}
		#endregion

		#region Correlating Methods
		private static dsPoliciesAndGroups.PolicyGroupPolicyRow ConvertToPolicyGroupPolicyRow(PolicyGroupPolicy p)
		{
			garsaTra.Logging.Log.Verbose("PolicyGroupPolicy ConvertToPolicyGroupPolicyRow Start");
			// The row comes from a throwaway table and is never added to it, so it is detached;
			// DataTable copies its ItemArray into a new table to get an attached row.
			dsPoliciesAndGroups.PolicyGroupPolicyRow dr = (new dsPoliciesAndGroups.PolicyGroupPolicyDataTable()).NewPolicyGroupPolicyRow();
			dr.PolicyID = p._policyID;
			dr.Enabled = p._enabled;
			dr.PolicyGroupID = p._policyGroupID;
			dr.PolicyGroupPolicyID = p._policyGroupPolicyID;

			garsaTra.Logging.Log.Information("PolicyGroupPolicy ConvertToPolicyGroupPolicyRow PolicyID: " + p._policyID);
			garsaTra.Logging.Log.Information("PolicyGroupPolicy ConvertToPolicyGroupPolicyRow Enabled: " + p._enabled.ToString() );
			garsaTra.Logging.Log.Information("PolicyGroupPolicy ConvertToPolicyGroupPolicyRow PolicyGroupID: " + p._policyGroupID);
			garsaTra.Logging.Log.Information("PolicyGroupPolicy ConvertToPolicyGroupPolicyRow PolicyGroupPolicyID: " + p._policyGroupPolicyID);

			garsaTra.Logging.Log.Verbose("PolicyGroupPolicy ConvertToPolicyGroupPolicyRow End");
			return dr;
		}

		private void ConvertFromDataRow(DataRow dr)
		{
			garsaTra.Logging.Log.Verbose("PolicyGroupPolicy ConvertFromDataRow Start");
			_policyID = dr["PolicyID"].ToString();
			// Convert.ToBoolean throws on DBNull, so the Enabled column must hold a value; the ID
			// columns become text through ToString whatever their type.
			_enabled = System.Convert.ToBoolean(dr["Enabled"]);
			_policyGroupPolicyID = dr["PolicyGroupPolicyID"].ToString();
			_policyGroupID = dr["PolicyGroupID"].ToString();

			garsaTra.Logging.Log.Information("PolicyGroupPolicy ConvertFromDataRow PolicyID: " + _policyID);
			garsaTra.Logging.Log.Information("PolicyGroupPolicy ConvertFromDataRow Enabled: " +_enabled.ToString() );
			garsaTra.Logging.Log.Information("PolicyGroupPolicy ConvertFromDataRow PolicyGroupID: " + _policyGroupID);
			garsaTra.Logging.Log.Information("PolicyGroupPolicy ConvertFromDataRow PolicyGroupPolicyID: " + _policyGroupPolicyID);

			garsaTra.Logging.Log.Verbose("PolicyGroupPolicy ConvertFromDataRow End");
		}

		public override string ToString()
		{
			// Example: after construction with no matching row the ID is still the 36-character
			// empty-GUID text, so that text is returned; after Clear the length is 0 and the fixed
			// message is returned.
			if (_policyGroupPolicyID.Length > 0)
			{
				garsaTra.Logging.Log.Verbose("PolicyGroupPolicy ToString: " + _policyGroupPolicyID);
				return _policyGroupPolicyID;
			}
			else
			{
				garsaTra.Logging.Log.Verbose("PolicyGroupPolicy ToString: No Policy Group Policy ID");
				return "No Policy Group Policy ID";
			}
		}

		#endregion 

		#region Properties
        public string PolicyID
		{
			get 
			{
				garsaTra.Logging.Log.Verbose("PolicyGroupPolicy Get PolicyID: " + _policyID);
				return _policyID; 
			}
			set
			{
				garsaTra.Logging.Log.Verbose("PolicyGroupPolicy Set PolicyID: " + value);
				_policyID = value;
			}
		}
		public string PolicyGroupPolicyID
		{
			get 
			{
				garsaTra.Logging.Log.Verbose("PolicyGroupPolicy Get PolicyID: " + _policyGroupPolicyID);
				return _policyGroupPolicyID; 
			}
			set
			{
				garsaTra.Logging.Log.Verbose("PolicyGroupPolicy Set PolicyGroupPolicyID: " + value);
				_policyGroupPolicyID = value;
			}
		}
		public string PolicyGroupID
		{
			get 
			{
				garsaTra.Logging.Log.Verbose("PolicyGroupPolicy Get PolicyID: " + _policyGroupID);
				return _policyGroupID; 
			}
			set
			{
				garsaTra.Logging.Log.Verbose("PolicyGroupPolicy Set PolicyGroupID: " + value);
				_policyGroupID = value;
			}
		}

		public bool Enabled
		{
			get 
			{
				garsaTra.Logging.Log.Verbose("PolicyGroupPolicy Get PolicyID: " + _enabled.ToString() );
				return _enabled; 
			}
			set
			{
				garsaTra.Logging.Log.Verbose("PolicyGroupPolicy Set Enabled: " + value.ToString() );
				_enabled = value;
			}
		}
		#endregion



		#region Methods
		public void Clear()
		{
			garsaTra.Logging.Log.Verbose("PolicyGroupPolicy Clear");
			_policyGroupID = string.Empty;
			_policyGroupPolicyID = string.Empty;
			_enabled = false;
			_policyID = string.Empty;
		}
		public DataTable DataTable
		{
			get
			{
				garsaTra.Logging.Log.Verbose("PolicyGroupPolicy Get DataTable");
				dsPoliciesAndGroups.PolicyGroupPolicyDataTable dt = new dsPoliciesAndGroups.PolicyGroupPolicyDataTable();
				// Each read builds a fresh one-row table from the current fields; changes made to
				// that table do not flow back into this object.
				dt.Rows.Add(ConvertToPolicyGroupPolicyRow(this).ItemArray);
				return dt;
			}
		}

        /// <summary>
        /// get the policy group policy. User must supply the policygroupid and policyid
        /// </summary>
		public void Load()
		{
			garsaTra.Logging.Log.Verbose("PolicyGroupPolicy Load Start");
			garsaTra.Logging.Log.Information("PolicyGroupPolicy Load Connection set");
			string query = "usp_PolicyGroupPolicyGetByPolicyGroupIDAndPolicyID";
			IDataReader dr = null;
			IDbConnection cn = null;
			try
			{
				cn = new SqlConnection(_connection);
				using (SqlCommand cmd = new SqlCommand(query, (System.Data.SqlClient.SqlConnection)cn))
				{
					cn.Open();
					cmd.CommandType = CommandType.StoredProcedure;
					// Both IDs go as 36-character varchar, the length of a GUID in its hyphenated
					// text form.
					cmd.Parameters.Add("@PolicyGUID", SqlDbType.VarChar, 36).Value = _policyID;
					cmd.Parameters.Add("@PolicyGroupGUID", SqlDbType.VarChar, 36).Value = _policyGroupID;
					dr = cmd.ExecuteReader();
				}
				// Only the first row is read; when there is none the fields keep whatever they
				// held before the call.
				if (dr.Read())
				{
					_policyID = dr.GetValue(dr.GetOrdinal("PolicyID")).ToString();
					_policyGroupID = dr.GetValue(dr.GetOrdinal("PolicyGroupID")).ToString();
					_policyGroupPolicyID = dr.GetValue(dr.GetOrdinal("PolicyGroupPolicyID")).ToString();
					// GetBoolean throws if Enabled is null in the result, so the procedure must
					// return a non-null bit.
					_enabled = dr.GetBoolean(dr.GetOrdinal("Enabled"));

					garsaTra.Logging.Log.Information("PolicyGroupPolicy Load PolicyID: " + _policyID);
					garsaTra.Logging.Log.Information("PolicyGroupPolicy Load PolicyGroupID: " + _policyGroupID);
					garsaTra.Logging.Log.Information("PolicyGroupPolicy Load PolicyGroupPolicyID: " + _policyGroupPolicyID);
					garsaTra.Logging.Log.Information("PolicyGroupPolicy Load Enabled: " + _enabled.ToString());
				}
			}
			finally
			{
				// Disposing the connection also ends the open reader, which outlived the command's
				// using block only because the connection was still open.
				if (cn != null)
				{
					cn.Dispose();
					cn = null;
				}
				dr = null;
			}
		}

		public void Add()
		{
		}
        
        /// <summary>
        /// update the policy group policy
        /// </summary>
		public void Update()
		{
			garsaTra.Logging.Log.Verbose("PolicyGroupPolicy Update Start, Enabled: {0}, PolicyGroupPolicyID: {1}", _enabled.ToString(), _policyGroupPolicyID);
			string query = "usp_PolicyUpdateByPolicyGroupPolicyID";
			// Only Enabled and PolicyGroupPolicyID are sent, so changes to PolicyID or
			// PolicyGroupID made through the properties are not saved by this call.
			using (SqlConnection cn = new SqlConnection(_connection))
			{
				using (SqlCommand cmd = new SqlCommand(query, cn))
				{
					cn.Open();
					cmd.CommandType = CommandType.StoredProcedure;
					cmd.Parameters.Add("@Enabled", SqlDbType.Bit).Value = _enabled;
					cmd.Parameters.Add("@PolicyGroupPolicyID", SqlDbType.VarChar, 36).Value = _policyGroupPolicyID;
					cmd.ExecuteNonQuery();
				}
			}
			garsaTra.Logging.Log.Verbose("PolicyGroupPolicy Update End");
		}

		public void Delete()
		{
		}
        /// <summary>
        /// get the policy group policy as aDataRow
        /// </summary>
		public DataRow DataRow
		{
			get
			{
				// The getter reloads first, so any Enabled change not yet saved with Update is
				// overwritten whenever a matching row exists.
				this.Load();
				return ConvertToPolicyGroupPolicyRow(this);
			}
		}
		#endregion
		#region IDispoable Members

		public void Dispose()
		{
		}

		#endregion
	}
}
