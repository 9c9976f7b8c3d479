/*
 * Holds policy group rows in a typed table filled by a stored procedure on the default connection.
 * The constructor creates the table and loads it at once, with the group ID set to the empty-GUID
 * text; Load(ID) swaps in a new group ID and refills the same table, which Items and DataTable
 * both return.
 */
using System.Data;
using System.Data.SqlClient;
using garsaTra.Logging;
using dsPoliciesAndGroups = garsaTra.DataLayer.Policies.dsPoliciesAndGroups;

namespace garsaTra.Policies.DataLayer
{
    public class PolicyGroups : IData
	{
		string _connection;
		dsPoliciesAndGroups.PolicyGroupDataTable _dt;
		string _policyGroupID;

		#region Constructors
		public PolicyGroups()
		{
			System.Guid g = System.Guid.Empty;
			_policyGroupID = g.ToString();

			garsaTra.Logging.Log.Verbose("PolicyGroups Constructor Start");
			_connection = Connection.DefaultConnection;
			garsaTra.Logging.Log.Information("PolicyGroups Constructor Connection set");
			_dt = new dsPoliciesAndGroups.PolicyGroupDataTable();
			this.Load();
			garsaTra.Logging.Log.Verbose("PolicyGroups Constructor End");
		}
		#endregion Constructors
		#region Methods
		/// <summary>
		/// Returns a new empty table of the same typed shape; it is not connected to the loaded
		/// rows.
		/// </summary>
		public dsPoliciesAndGroups.PolicyGroupDataTable NewPolicGroupTable()
		{
			garsaTra.Logging.Log.Verbose("PolicyGroups NewPolicGroupTable");
			return new dsPoliciesAndGroups.PolicyGroupDataTable();
		}

		public dsPoliciesAndGroups.PolicyGroupDataTable Items
		{
			get 
			{
				garsaTra.Logging.Log.Verbose("PolicyGroups Get Items");
				// The constructor has already created and filled _dt, so this normally returns the
				// loaded table directly.
				if (_dt == null) this.Load();
				return _dt; 
			}
		}

		public void Clear()
		{
			garsaTra.Logging.Log.Verbose("PolicyGroups Clear");
			_dt.Clear();
		}

		public DataTable DataTable
		{
			get
			{
				garsaTra.Logging.Log.Verbose("PolicyGroups Get DataTable");
				return Items;
			}
		}

        /// <summary>
        /// Get all the policygroups
        /// </summary>
		public void Load()
		{
			// Clearing and accepting changes first makes each load replace the rows instead of
			// appending to those from an earlier load.
			_dt.Clear();
			_dt.AcceptChanges();
			garsaTra.Logging.Log.Verbose("PolicyGroupPolicy Load Start");
			garsaTra.Logging.Log.Information("PolicyGroupPolicy Load calling usp_PolicyGroupGetByID with GroupID: " + _policyGroupID);
			using (SqlConnection cn = new SqlConnection(_connection))
			{
				using (SqlDataAdapter da = new SqlDataAdapter("usp_PolicyGroupGetByID", cn))
				{
					da.SelectCommand.CommandType = CommandType.StoredProcedure;
					da.SelectCommand.Parameters.Add("@PolicyGroupID", SqlDbType.VarChar, 36).Value = _policyGroupID;
					// GetAll is always sent as true alongside the group ID; which rows come back
					// for that pair depends on the procedure.
					da.SelectCommand.Parameters.Add("@GetAll", SqlDbType.Bit).Value = true;
					da.Fill(_dt);
				}

			}
			garsaTra.Logging.Log.Verbose("PolicyGroupPolicy Load End");
		}
        /// <summary>
        /// load the group with the identifier passed into the method
        /// </summary>
        /// <param name="ID">The key for the policygroup</param>
		public void Load(string ID)
		{
			garsaTra.Logging.Log.Verbose("PolicyGroupPolicy Load( string ID: {0} )", ID);
			_policyGroupID = ID;
			this.Load();
		}

		#endregion Methods
		#region IDispoable Members

		public void Dispose()
		{
		}

		#endregion
	}
}
