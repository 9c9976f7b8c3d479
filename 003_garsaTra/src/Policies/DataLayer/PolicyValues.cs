/*
 * Holds all named values for one policy-group-policy link in a typed table. The constructor stores
 * the link ID and fills the table through a stored procedure; the string indexer then looks up a
 * value by name in memory, without a database call. Update pushes rows added, changed or deleted
 * in the table back through a data adapter, choosing a procedure by each row's state.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using garsaTra.Logging;
using dsPoliciesAndGroups = garsaTra.DataLayer.Policies.dsPoliciesAndGroups;

namespace garsaTra.Policies.DataLayer
{
	public class PolicyValues : IData
	{
		dsPoliciesAndGroups.PolicyValueDataTable _dt;
		string _connection = string.Empty;
		string _PolicyGroupPolicyID = string.Empty;


		#region Constructors
		public PolicyValues(string PolicyGroupPolicyID)
		{
			garsaTra.Logging.Log.Verbose("PolicyValues Constructor Start");
			_PolicyGroupPolicyID = PolicyGroupPolicyID;
			_connection = Connection.DefaultConnection;
			garsaTra.Logging.Log.Information("PolicyValues Constructor Connection set"); 
			_dt = new dsPoliciesAndGroups.PolicyValueDataTable();
			this.Load();
			garsaTra.Logging.Log.Verbose("PolicyValues Constructor Start");
		}
		#endregion Constructors
		#region Methods
		public dsPoliciesAndGroups.PolicyValueDataTable NewPolicyTable()
		{
			garsaTra.Logging.Log.Verbose("PolicyValues NewPolicyTable");
			return new dsPoliciesAndGroups.PolicyValueDataTable();
		}
		public dsPoliciesAndGroups.PolicyValueDataTable Items
		{
			get 
			{
				garsaTra.Logging.Log.Verbose("PolicyValues NewPolicyTable");
				// The constructor has already created and filled _dt, so this normally returns the
				// loaded table.
				if (_dt == null) this.Load();
				return _dt;
			}
		}

        /// <summary>
        /// search for a name return its value, will return null if the name is not found
        /// </summary>
        public object this[string Name]
        {
            get
            {
                object value = null;
                // Single quotes are doubled so the name can sit inside the filter literal: O'Brien
                // becomes Name = 'O''Brien'. A null name is searched as an empty string.
                DataRow[] rows = _dt.Select("Name = '" + (Name ?? string.Empty).Replace("'", "''") + "'");
                if (rows.Length > 0)
                {
                    // Only the first match is used; the cell is returned as stored, so a DBNull
                    // value comes back as DBNull.Value rather than null.
                    value = rows[0]["Value"];
                }
                return value;
            }
        }
		public void Clear()
		{
			garsaTra.Logging.Log.Verbose("PolicyValues Clear");
			_dt.Clear();
		}
		public DataTable DataTable
		{
			get
			{
				garsaTra.Logging.Log.Verbose("PolicyValues Get DataTable");
				return Items;
			}
		}
		
		public void Load()
		{
			garsaTra.Logging.Log.Verbose("PolicyValues Load Start");
			garsaTra.Logging.Log.Information("PolicyValues Load Calling usp_PolicyValuesGetByPolicyGroupPolicyID with, PolicyGroupPolicyID: " + _PolicyGroupPolicyID);
			using (SqlConnection cn = new SqlConnection(_connection))
			{
				using (SqlDataAdapter da = new SqlDataAdapter("usp_PolicyValuesGetByPolicyGroupPolicyID", cn))
				{
					da.SelectCommand.CommandType = CommandType.StoredProcedure;
					da.SelectCommand.Parameters.Add("@PolicyGroupPolicyID", SqlDbType.VarChar, 36).Value = _PolicyGroupPolicyID;
					// Fill adds to the rows already in _dt; the table is not cleared before
					// loading.
					da.Fill(_dt);
				}

			}
			garsaTra.Logging.Log.Verbose("PolicyValues Load End");
		}
		public void Update()
		{
			using (SqlConnection cn = new SqlConnection(_connection))
			{
				using (SqlDataAdapter da = new SqlDataAdapter())
				{
					// Modified rows use UpdateCommand and added rows use InsertCommand, both the
					// same upsert procedure; deleted rows use DeleteCommand; unchanged rows are
					// skipped.
					da.UpdateCommand = new SqlCommand("usp_PolicyGroupValueUpsert", cn);
					da.UpdateCommand.CommandType = CommandType.StoredProcedure;
					// Each parameter binds by source column, so these column names must exist in
					// the table for every row the adapter sends.
					da.UpdateCommand.Parameters.Add("@PolicyGroupPolicyID", SqlDbType.VarChar, 36, "PolicyGroupPolicyID");
                    da.UpdateCommand.Parameters.Add("@NamedGroup", System.Data.SqlDbType.NVarChar, 100, "NamedGroup");
                    da.UpdateCommand.Parameters.Add("@Name", SqlDbType.VarChar, 50, "Name");
					da.UpdateCommand.Parameters.Add("@Value", SqlDbType.VarChar, 50, "Value");
					// This parameter takes the NamedGroup value the row had when its changes were
					// last accepted, letting the procedure see the old group alongside the new
					// one.
					da.UpdateCommand.Parameters.Add("@OrgNamedGroup", SqlDbType.VarChar, 50, "NamedGroup").SourceVersion = DataRowVersion.Original;

					da.InsertCommand = new SqlCommand("usp_PolicyGroupValueUpsert", cn);
					da.InsertCommand.CommandType = CommandType.StoredProcedure;
					da.InsertCommand.Parameters.Add("@PolicyGroupPolicyID", SqlDbType.VarChar, 36, "PolicyGroupPolicyID");
					da.InsertCommand.Parameters.Add("@NamedGroup", System.Data.SqlDbType.NVarChar, 100, "NamedGroup");
                    da.InsertCommand.Parameters.Add("@Name", SqlDbType.VarChar, 50, "Name");
					da.InsertCommand.Parameters.Add("@Value", SqlDbType.VarChar, 50, "Value");
					da.InsertCommand.Parameters.Add("@OrgNamedGroup", SqlDbType.VarChar, 50, "NamedGroup").SourceVersion = DataRowVersion.Original;

					da.DeleteCommand = new SqlCommand("usp_PolicyValueDeleteByPolicyGroupPolicyIDAndName", cn);
					da.DeleteCommand.CommandType = CommandType.StoredProcedure;
					da.DeleteCommand.Parameters.Add("@PolicyGroupPolicyID", SqlDbType.VarChar, 36, "PolicyGroupPolicyID");
					da.DeleteCommand.Parameters.Add("@NamedGroup", System.Data.SqlDbType.NVarChar, 100, "NamedGroup");
                    da.DeleteCommand.Parameters.Add("@Name", SqlDbType.VarChar, 50, "Name");

					// The adapter opens and closes the connection itself, and after a successful
					// update it accepts changes on each row, so calling Update again sends nothing
					// until the table changes.
					da.Update(_dt);
				}
			}
		}

		#endregion Methods
		#region IDispoable Members

		public void Dispose()
		{
			garsaTra.Logging.Log.Verbose("PolicyValue Dispose");
			_dt.Dispose();
		}

		#endregion
	}
}
