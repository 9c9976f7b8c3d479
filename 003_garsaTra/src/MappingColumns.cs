/*
 * Reads, merges and saves the user-defined columns mapped to one exporter and one entity type,
 * with every database call going through a short-lived DataLayer.MappingColumns. Load(Guid,
 * UDFEntityType) or LoadMappedColumns fills _dt and records the entity type, and Merge,
 * AddMappedColumns and both Update overloads read that state afterwards. The Items getter calls
 * the empty Load(), so it stays null until one of those two loaders has run. Failures in Merge and
 * AddMappedColumns are logged rather than thrown.
 */
using System;
using System.Data;
using garsaTra.Common;

namespace garsaTra
{
	public class MappingColumns : DataLayer.IDataModifiable
	{
		private DataTable _dt;
		private Guid _exporterGUID = Guid.Empty;

		public MappingColumns()
		{
		}

		/// <summary>
		/// Opens its own data-layer object for the current exporter GUID and does not need or
		/// change _dt.
		/// </summary>
		public bool HasMappedColumns(UDFEntityType UDFEntityType)
		{
			bool b = false;
			using (DataLayer.MappingColumns mc = new DataLayer.MappingColumns(_exporterGUID.ToString()))
			{
				b = mc.HasMappedColumns(UDFEntityType);
			}
			return b;
		}

		/// <summary>
		/// Copies mapped values into the caller's table, matching each loaded row's EntityGUID
		/// against the caller's "&lt;entity type&gt;GUID" column. For example, an entity type named
		/// X gives the key column "XGUID". Only the first matching row is written, and loaded rows
		/// with no match are skipped.
		/// </summary>
		public void Merge(DataTable MergeDataTable)
		{
			string KeyFieldName = string.Empty;
			try
			{
				KeyFieldName = _udfEntityType.ToString() + "GUID";
				if (_dt.Rows.Count > 0)
				{
					foreach (DataRow dr in _dt.Rows)
					{
						DataRow[] drs = MergeDataTable.Select(KeyFieldName + " = '" + dr["EntityGUID"].ToString() + "'");
						if (drs.Length > 0)
						{
							// Starts at index 1, so the loaded table's first column is never
							// copied. Missing columns are added as strings before each assignment.
							for (int i = 1; i < dr.Table.Columns.Count; i++)
							{
								string ColumnName = dr.Table.Columns[i].ColumnName;
								if (!(drs[0].Table.Columns.Contains(ColumnName)))
								{
									drs[0].Table.Columns.Add(ColumnName, typeof(string));
								}
								drs[0][ColumnName] = dr[i];
							}
						}
					}
					// Marks the merged values as unchanged, so they will not register as pending
					// edits.
					MergeDataTable.AcceptChanges();
				}
			}
			catch (Exception ex)
			{
				Logging.Log.Error("AccountLinx.Common.DataFunctions.Merge: " + ex.Message);
			}
		}

		/// <summary>
		/// Adds two columns for each mapped column: its Name and Name + "_GUID". If a name already
		/// exists, the Add throws; the error is logged and the remaining columns are not added.
		/// </summary>
		public void AddMappedColumns(DataTable AddColumnsToTable)
		{
			try
			{
				foreach (DataRow dr in _dt.Rows)
				{
					AddColumnsToTable.Columns.Add(dr["Name"].ToString());
					AddColumnsToTable.Columns.Add(dr["Name"].ToString() + "_GUID");
				}
				AddColumnsToTable.AcceptChanges();
			}
			catch (Exception ex)
			{
				Logging.Log.Error("AccountLinx.Common.DataFunctions.AddMappedColumns: " + ex.Message);
			}
		}

		/// <summary>
		/// The getter calls the parameterless Load(), which does nothing, so a null table is
		/// returned until a loader has filled it.
		/// </summary>
		public DataTable Items
		{
			get { if (_dt == null) { Load(); } return _dt; }
			set { _dt = value; }
		}

		public Guid ExporterGUID
		{
			get { return _exporterGUID; }
			set { _exporterGUID = value; }
		}

		/// <summary>
		/// Set only by the two loaders and read by Merge and Update(GridExAddColumn[]). The
		/// EntityType property below keeps its own separate value.
		/// </summary>
		private UDFEntityType _udfEntityType;

		public UDFEntityType EntityType
		{
			get; set;
		}

		#region IDataModifiable Members

		public DataRow DataRow
		{
			get { return null; }
		}

		public void Delete()
		{
		}

		public void Update()
		{
			using (DataLayer.MappingColumns mc = new DataLayer.MappingColumns(_exporterGUID.ToString()))
			{
				// The cast requires _dt to be the typed MappedColumn table.
				mc.Update((DataLayer.garsaTraDataSet.MappedColumnDataTable)_dt);
			}
		}

		public void Update(GridExAddColumn[] MappedColumns)
		{
			using (DataLayer.MappingColumns mc = new DataLayer.MappingColumns(_exporterGUID.ToString()))
			{
				mc.Update(_dt, MappedColumns, _udfEntityType);
			}
		}
		public void Add() { }

		#endregion

		#region IData Members

		public bool Changed { get { return false; } }

		public void Clear() { }

		#endregion

		#region IDataClear Members


		public DataTable DataTable
		{
			get { return Items; }
		}

		#endregion

		#region IDataLoadable Members

		public void Load() { }
		/// <summary>
		/// Drops any previously loaded table first, then loads mappings by the given GUID with the
		/// exporter GUID set to Guid.Empty.
		/// </summary>
		public void LoadMappedColumns(Guid GUID, UDFEntityType UDFEntityType)
		{
			Dispose();
			_exporterGUID = Guid.Empty;
			_udfEntityType = UDFEntityType;
			using (DataLayer.MappingColumns mc = new DataLayer.MappingColumns(_exporterGUID.ToString()))
			{
				_dt = mc.LoadMappedColumns(GUID, UDFEntityType);
			}
		}
		/// <summary>
		/// Stores the exporter and entity type for later Update and Merge calls, then replaces _dt
		/// with the pivoted data for that exporter.
		/// </summary>
		public void Load(Guid ExporterGUID, UDFEntityType UDFEntityType)
		{
			_exporterGUID = ExporterGUID;
			_udfEntityType = UDFEntityType;
			using (DataLayer.MappingColumns mc = new DataLayer.MappingColumns(_exporterGUID.ToString()))
			{
				_dt = mc.LoadPivotData(_exporterGUID, UDFEntityType);
			}
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			if (_dt != null)
			{
				_dt.Dispose();
				_dt = null;
			}
		}

		#endregion

	}

}
