/*
 * Loads the security options of one UI group and role into a data table, lets callers test keys,
 * copies checked flags between roles and writes edits back. Load fetches the table through the
 * data layer and hooks ColumnChanged, so any edit to Checked sets Changed. Save writes the table
 * and clears that flag. Dispose releases the table, after which Items is null.
 */
using System;
using System.Data;
using garsaTra.Security.DataLayer;
using garsaTra.Security.DataLayer.securityDataSetTableAdapters;
using garsaTra.EntityFramework;
using garsaTra.Common;

namespace garsaTra.Security
{
	public class SecurityOptions : IDisposable
	{
		private securityDataSet.SecurityOptionsDataTable _dataTable;		
		private bool _changed;

		public SecurityOptions()
		{
          
		}

		public securityDataSet.SecurityOptionsDataTable Items
		{
			get
			{
				return this._dataTable;
			}
		}

        

		/// <summary>
		/// Loads the target role into this instance and the source role into a temporary one, then
		/// copies Checked for each option found in both. Rows whose ParentOptionGUID is empty are
		/// skipped, and equal values are left alone so they mark no change. Save runs at the end
		/// and writes this instance's table.
		/// </summary>
		public void CopyOptions(Guid toRoleGUID, Guid fromRoleGUID, Guid SecurityUIGroupGUID)
		{
			Load(SecurityUIGroupGUID, toRoleGUID);

			using (SecurityOptions OptionsFrom = new SecurityOptions())
			{
				OptionsFrom.Load(SecurityUIGroupGUID, fromRoleGUID);
				
				foreach(securityDataSet.SecurityOptionsRow row in OptionsFrom.Items)
				{
					securityDataSet.SecurityOptionsRow copyValues = _dataTable.FindBySecurityOptionGUID(row.SecurityOptionGUID);
					if(copyValues != null)
					{
						if(copyValues.ParentOptionGUID != Guid.Empty)
						{
							if(copyValues.Checked != row.Checked)
							{
								copyValues.Checked = row.Checked;
							}
						}
					}
				}
				Save();
			}
		}

		public bool Changed
		{
			get 
			{
				return _changed; 
			}
		}

		/// <summary>
		/// True only when a loaded row has this key and is checked; before Load it is false. Quotes
		/// are doubled so the key stays one filter literal, e.g. O'Brien becomes 'O''Brien'. A null
		/// key throws.
		/// </summary>
		public bool ContainsKey(string key)
		{
			bool ret = false;
			if(_dataTable != null)
			{
				string expressions = string.Format("Key = '{0}' AND Checked = 1", key.Replace("'", "''"));			
				DataRow[] rows = _dataTable.Select(expressions);
				if(rows != null)
				{
					if(rows.Length != 0)
					{
						ret = true;
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// Writes the whole table through the data layer, then clears Changed.
		/// </summary>
		public void Save()
		{
			DataLayer.SecurityOptions procs = new DataLayer.SecurityOptions();
			procs.Update(_dataTable);
			_changed = false;
		}

		public void Load(Guid SecurityUIGroupGUID, Guid roleGUID)
		{
			ClearDataTable();
			if(_dataTable != null)
			{ 
				_dataTable.ColumnChanged -= new DataColumnChangeEventHandler(_dataTable_ColumnChanged);
			}
			
			DataLayer.SecurityOptions procs = new DataLayer.SecurityOptions();
			_dataTable = procs.Load(SecurityUIGroupGUID, roleGUID);
            // This runs before the handler is attached, so edits it makes to the table do not mark
            // Changed.
            EntityDisplayNames.UpdateAnyDisplayName(_dataTable);
			
			_dataTable.ColumnChanged += new DataColumnChangeEventHandler(_dataTable_ColumnChanged);			
		}

		/// <summary>
		/// Only edits to the Checked column set Changed; edits to other columns are ignored.
		/// </summary>
		private void _dataTable_ColumnChanged(object sender, DataColumnChangeEventArgs e)
		{
			string columnName = e.Column.ColumnName;
			switch(columnName)
			{
				case "Checked":
                    _changed = true;
					break;
			}
		}

		/// <summary>
		/// Looks up the employee's role for the group and loads that role's options; the parameter
		/// order differs from Load.
		/// </summary>
		public void LoadByEmployeeGUID(Guid EmployeeGUID, Guid SecurityUIGroupGUID)
		{			
			using(SecurityRoleHolder roleHolder = new SecurityRoleHolder())
			{
				Load(SecurityUIGroupGUID, roleHolder.GetRoleForEmployeeGUID(EmployeeGUID, SecurityUIGroupGUID));			
			}
		}

		#region IDisposable Members

		public void Dispose()
		{
			ClearDataTable();
		}

		#endregion

		private void ClearDataTable()
		{
			if(_dataTable != null)
			{
				_dataTable.Dispose();
				_dataTable = null;
			}
		}
	}
}
