/*
 * Represents one named value attached to a policy-group-policy link, read and written through
 * stored procedures on the default connection. The constructor stores the name and link ID and
 * calls Load, which replaces name, value and link ID from the first matching row. Add performs an
 * upsert of the current fields, Update simply calls Add, and Delete removes the row matching name
 * and link ID. Add(DataRow) fills the fields from a row without touching the database, so a caller
 * can populate the object and then call Add or Update to save it.
 */
using System.Data;
using System.Data.SqlClient;
using garsaTra.Logging;
using dsPoliciesAndGroups = garsaTra.DataLayer.Policies.dsPoliciesAndGroups;

namespace garsaTra.Policies.DataLayer
{
    public class PolicyValue : IDataModifiable
	{

		string _connection = string.Empty;
		string _policyGroupPolicyID = string.Empty;
		string _name = string.Empty;
		/// <summary>
		/// Value stays an empty string when Load finds no row, which is also what the DataTable and
		/// DataRow views then report.
		/// </summary>
		string _value = string.Empty;


		#region Constructors

        /// <summary>
        /// There is no parameterless constructor, so every instance loads from the database when it
        /// is created.
        /// </summary>
        public PolicyValue(string Name, string PolicyGroupPolicyID )
		{
			garsaTra.Logging.Log.Verbose("PolicyValue Constructor Start, Name: {0}, PolicyGroupPolicyID: {1}", Name, PolicyGroupPolicyID );
			_connection = Connection.DefaultConnection;
			garsaTra.Logging.Log.Information("PolicyValue Constructor Connection set");
			_policyGroupPolicyID = PolicyGroupPolicyID;
			_name = Name;
			this.Load();
			garsaTra.Logging.Log.Verbose("PolicyValue Constructor End, Name: {0}, PolicyGroupPolicyID: {1}", Name, PolicyGroupPolicyID );
		}
		#endregion

		#region Correlating Methods

		private static dsPoliciesAndGroups.PolicyValueRow ConvertToPolicyValueRow(PolicyValue p)
		{
			garsaTra.Logging.Log.Verbose("PolicyValue ConvertToPolicyValueRow Start");
			// The row is created from a throwaway table and never added, so it is detached;
			// DataTable copies its ItemArray into a new table.
			dsPoliciesAndGroups.PolicyValueRow dr = (new dsPoliciesAndGroups.PolicyValueDataTable()).NewPolicyValueRow();
            dr.Name = p._name;
            dr.Value = p._value;
			dr.PolicyGroupPolicyID = p._policyGroupPolicyID;

			garsaTra.Logging.Log.Information("PolicyValue ConvertToPolicyValueRow Name: " + p._name);
			garsaTra.Logging.Log.Information("PolicyValue ConvertToPolicyValueRow Value: " + p._value);
			garsaTra.Logging.Log.Information("PolicyValue ConvertToPolicyValueRow PolicyGroupPolicyID: " + p._policyGroupPolicyID);

			garsaTra.Logging.Log.Verbose("PolicyValue ConvertToPolicyValueRow End");
			return dr;
		}

		private void ConvertFromDataRow(DataRow dr)
		{
			garsaTra.Logging.Log.Verbose("PolicyValue ConvertFromDataRow Start");
            // Reading by column name means the source row must have Name, Value and
            // PolicyGroupPolicyID columns; a DBNull cell becomes an empty string through ToString.
            _name = dr["Name"].ToString();
            _value = dr["Value"].ToString();
			_policyGroupPolicyID = dr["PolicyGroupPolicyID"].ToString();

			garsaTra.Logging.Log.Information("PolicyValue ConvertFromDataRow Name: " + _name);
			garsaTra.Logging.Log.Information("PolicyValue ConvertFromDataRow Value: " + _value);
			garsaTra.Logging.Log.Information("PolicyValue ConvertFromDataRow PolicyGroupPolicyID: " + _policyGroupPolicyID);

			garsaTra.Logging.Log.Verbose("PolicyValue ConvertFromDataRow End");
		}

		public override string ToString()
		{
            // Example: a value loaded with name "MaxHours" returns "MaxHours"; after Clear the
            // name has length 0 and the fixed text is returned.
            if (_name.Length > 0)
            {
                garsaTra.Logging.Log.Verbose("PolicyValue ToString: " + _name);
                return _name;
            }
            else
            {
                garsaTra.Logging.Log.Verbose("PolicyValue ToString: No Name");
                return "No Name";
            }
		}

		#endregion 

		#region Properties
		public string PolicyGroupPolicyID
		{
			get 
			{
				// These accessors log at Information level, unlike the Verbose property logging in
				// PolicyGroupPolicy, so every read and write shows up at that level.
				garsaTra.Logging.Log.Information("PolicyValue Get PolicyGroupPolicyID: " + _policyGroupPolicyID);
				return _policyGroupPolicyID;
			}
			set
			{
				garsaTra.Logging.Log.Information("PolicyValue Set PolicyGroupPolicyID: " + value);
				_policyGroupPolicyID = value;
			}
		}


		public string Name
		{
			get
			{
				garsaTra.Logging.Log.Information("PolicyValue Get Name: " + _name);
				return _name;
			}
			set
			{
				garsaTra.Logging.Log.Information("PolicyValue Set Name: " + value);
				_name = value;
			}
		}

		public string Value
		{
			get
			{
				garsaTra.Logging.Log.Information("PolicyValue Get Value: " + _value);
				return _value;
			}
			set
			{
				garsaTra.Logging.Log.Information("PolicyValue Set Value: " + value);
				_value = value;
			}
		}

		#endregion



		#region Methods
		/// <summary>
		/// Only the in-memory fields are reset; nothing is deleted from the database.
		/// </summary>
		public void Clear()
		{
			garsaTra.Logging.Log.Verbose("PolicyValue Clear");
            _name = string.Empty;
			_policyGroupPolicyID = string.Empty;
            _value = string.Empty;
		}
		public DataTable DataTable
		{
			get
			{
				garsaTra.Logging.Log.Verbose("PolicyValue Get DataTable");
				dsPoliciesAndGroups.PolicyValueDataTable dt = new dsPoliciesAndGroups.PolicyValueDataTable();
				dt.Rows.Add(ConvertToPolicyValueRow(this).ItemArray);
				return dt;
			}
		}

		public void Load()
		{
			garsaTra.Logging.Log.Verbose("PolicyValue Load Start");
			string query = "usp_PolicyValueGetByPolicyGroupPolciyIDAndName";
			IDataReader dr = null;
			IDbConnection cn = null;
			garsaTra.Logging.Log.Information("PolicyValue Load Calling usp_PolicyValueGetByPolicyGroupPolciyIDAndName query with PolicyGroupPolicyID: {0}, Name: {1}", _policyGroupPolicyID, _name);
			try
			{
				cn = new SqlConnection(_connection);
                using (SqlCommand cmd = new SqlCommand(query, (System.Data.SqlClient.SqlConnection)cn))
				{
					cn.Open();
					cmd.CommandType = CommandType.StoredProcedure;
					cmd.Parameters.Add("@PolicyGroupPolicyID", SqlDbType.VarChar, 46).Value = _policyGroupPolicyID;
                    cmd.Parameters.Add("@Name", SqlDbType.VarChar, 50).Value = _name;
                    // CloseConnection ties the connection to the reader, and the finally block
                    // disposes the connection as well, so both end when Load returns.
                    dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
				}
				// Only the first row is read; if none matches, name and link ID keep the values
				// passed in and Value keeps its previous contents.
				if (dr.Read())
				{
                    _name = dr.GetString(dr.GetOrdinal("Name"));
                    // GetString throws on a null cell, so the procedure must return non-null Name
                    // and Value.
                    _value = dr.GetString(dr.GetOrdinal("Value"));
					_policyGroupPolicyID = dr.GetValue(dr.GetOrdinal("PolicyGroupPolicyID")).ToString();
					garsaTra.Logging.Log.Information("PolicyValue Load Name: " + _name);
					garsaTra.Logging.Log.Information("PolicyValue Load Value: " + _value);
					garsaTra.Logging.Log.Information("PolicyValue Load PolicyGroupPolicyID: " + _policyGroupPolicyID);
				}
			}
			finally
			{
				if (cn != null)
				{
					cn.Dispose();
					cn = null;
				}
				dr = null;
			}
			garsaTra.Logging.Log.Verbose("PolicyValue Load End");
		}

        /// <summary>
        /// take the values from a datarow
        /// </summary>
        /// <param name="dr">the datarow of a "PolicyValueRow" table structure</param>
        public void Add(DataRow dr)
        {
            // Only copies fields from the row; call Add or Update afterwards to write them.
            this.ConvertFromDataRow(dr);
        }

        /// <summary>
        /// Does an upsert of the value
        /// </summary>
        public void Add()
        {
            using (SqlConnection cn = new SqlConnection(_connection))
            {
                using (SqlCommand cmd = new SqlCommand("usp_PolicyValueUpsert", cn))
                {
                    cn.Open();
                    cmd.CommandType = CommandType.StoredProcedure;
                    // Name and Value are declared as varchar(50), so at most 50 characters of each
                    // are sent.
                    cmd.Parameters.Add("@Name", SqlDbType.VarChar, 50).Value = _name;
                    cmd.Parameters.Add("@Value", SqlDbType.VarChar, 50).Value = _value;
                    cmd.Parameters.Add("@PolicyGroupPolicyID", SqlDbType.VarChar, 46).Value = _policyGroupPolicyID;
                    cmd.ExecuteNonQuery();
                }
            }
        }
        
        /// <summary>
        /// calls add since add does an upsert
        /// </summary>
		public void Update()
		{
			garsaTra.Logging.Log.Verbose("PolicyValue Update Start");
			garsaTra.Logging.Log.Information("PolicyValue Update Before Name: " + _name);
			garsaTra.Logging.Log.Information("PolicyValue Update Before Value: " + _value);
			garsaTra.Logging.Log.Information("PolicyValue Update Before PolicyGroupPolicyID: " + _policyGroupPolicyID);
			// The upsert leaves the in-memory fields unchanged, so the Before and After values
			// logged here are the same.
			this.Add();
			garsaTra.Logging.Log.Information("PolicyValue Update After Name: " + _name);
			garsaTra.Logging.Log.Information("PolicyValue Update After Value: " + _value);
			garsaTra.Logging.Log.Information("PolicyValue Update After PolicyGroupPolicyID: " + _policyGroupPolicyID);

			garsaTra.Logging.Log.Verbose("PolicyValue Update End");
		}

		public void Delete()
		{
			garsaTra.Logging.Log.Verbose("PolicyValue Delete Start");
			string query = "usp_PolicyValueDeleteByPolicyGroupPolicyIDAndName";
			using (SqlConnection cn = new SqlConnection(_connection))
			{
				using (SqlCommand cmd = new SqlCommand(query, cn))
				{
					cn.Open();
					cmd.CommandType = CommandType.StoredProcedure;
                    // The row is identified by name and link ID together, the same pair Load uses
                    // to find it.
                    cmd.Parameters.Add("@Name", SqlDbType.VarChar, 50).Value = _name;
                    cmd.Parameters.Add("@PolicyGroupPolicyID", SqlDbType.VarChar, 46).Value = _policyGroupPolicyID;
					cmd.ExecuteNonQuery();
				}
			}
			garsaTra.Logging.Log.Verbose("PolicyValue Delete End");
		}

		public DataRow DataRow
		{
			get
			{
				garsaTra.Logging.Log.Verbose("PolicyValue Get DataRow");
				// Unlike the PolicyGroupPolicy DataRow getter, this one does not reload, so it
				// reflects property changes not yet saved.
				return ConvertToPolicyValueRow(this);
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
