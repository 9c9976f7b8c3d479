/*
 * Wraps the data layer's UDF column queries for a group GUID, entity type and required-only flag
 * kept in fields. These field values feed the overload chains of UDFColumnsCount and
 * HasUDFColumns, the load methods that fill or return tables, and the two Update methods. The
 * cached table is loaded on first access to Items or DataTable. Merge and AddUDFColumns copy its
 * values or column names into a caller's table and log any exception instead of throwing it. Each
 * data-layer object is created and disposed within a single call.
 */
using System;
using System.Data;

using garsaTra.DataLayer;
using garsaTra.Common;
using garsaTra.Logging;

namespace garsaTra
{
    public class UDFColumns : IDataModifiable, IDisposable
    {
        /// <summary>
        /// Holds whichever table was last loaded or assigned: pivot data from Load or
        /// LoadRequiredForError, column rows from LoadUDFColumns, or a table set through Items.
        /// Merge expects an EntityGUID column, AddUDFColumns expects a Name column, and Update()
        /// expects a MappedColumnDataTable.
        /// </summary>
        private DataTable _dt;
        private Guid _groupGUID = Guid.Empty;
        private bool _requiredOnly = false;
        private UDFEntityType _entityType;

        /// <summary>
        /// Defaults are the Guid.Empty group, the Employee entity type and all columns rather than
        /// required-only ones.
        /// </summary>
        public UDFColumns() : this(false) { }
        public UDFColumns(bool RequiredOnly) : this(Guid.Empty, UDFEntityType.Employee, RequiredOnly) { }
        public UDFColumns(Guid UDFGroupGUID, UDFEntityType UDFEntityType) : this(UDFGroupGUID, UDFEntityType, false) { }
        public UDFColumns(Guid UDFGroupGUID, UDFEntityType UDFEntityType, bool RequiredOnly)
        { 
            _groupGUID      = UDFGroupGUID;
            _entityType     = UDFEntityType;
            _requiredOnly   = RequiredOnly;            
        }

        public DataTable Items
        {
            get 
            {
                // Loads pivot data lazily on the first read; after Dispose, the next read loads
                // again.
                if (_dt == null)
                    Load();

                return _dt;
            }
            set
            {
                _dt = value;
            }
        }

        public Guid GroupGUID
        {
            get{ return _groupGUID; }
            set{ _groupGUID = value; }
        }

        public bool RequiredOnly
        {
            get{ return _requiredOnly; }
            set{ _requiredOnly = value; }
        }

        public UDFEntityType EntityType
        {
            get { return _entityType; }
            set { _entityType = value; }
        }

        /// <summary>
        /// Read by the shorter UDFColumnsCount overloads to decide whether exempt rules are
        /// subtracted; false by default.
        /// </summary>
        public bool CheckExempt { get; set; }

        /// <summary>
        /// Each shorter overload fills one more argument from the fields, ending in the
        /// four-argument version.
        /// </summary>
        public Int32 UDFColumnsCount()
        {
            return this.UDFColumnsCount(_requiredOnly);
        }

        public Int32 UDFColumnsCount(bool RequiredOnly)
        {
            return this.UDFColumnsCount(_entityType, RequiredOnly );
        }
        
        public Int32 UDFColumnsCount(UDFEntityType UDFEntityType, bool RequiredOnly)
        {
            return UDFColumnsCount(UDFEntityType, RequiredOnly, CheckExempt);
        }

        /// <summary>
        /// Provides a Rule Count for the UDFGroupGUID and UDFEntityType supplied.
        ///  Optional subtraction for Exempt rules. 
        /// </summary>
        /// <param name="UDFEntityType"></param>
        /// <param name="RequiredOnly"></param>
        /// <param name="CheckExempt"></param>
        /// <returns></returns>
        public Int32 UDFColumnsCount(UDFEntityType UDFEntityType, bool RequiredOnly, bool CheckExempt)
        {
            return UDFColumnsCount(_groupGUID, UDFEntityType, RequiredOnly, CheckExempt);
        }

        /// <summary>
        /// Provides a Rule Count for the UDFGroupGUID and UDFEntityType supplied.
        ///  Optional subtraction for Exempt rules. 
        /// </summary>
        /// <param name="UDFGroupGUID"></param>
        /// <param name="UDFEntityType"></param>
        /// <param name="RequiredOnly"></param>
        /// <param name="CheckExempt"></param>
        /// <returns></returns>
        public Int32 UDFColumnsCount(Guid UDFGroupGUID, UDFEntityType UDFEntityType, bool RequiredOnly, bool CheckExempt)
        {
            Int32 count = 0;
            // Overwrites the stored group GUID, so later calls that rely on the field use this
            // group.
            _groupGUID = UDFGroupGUID;

            using (DataLayer.UDFColumns dataLayer = new DataLayer.UDFColumns(UDFGroupGUID, UDFEntityType, RequiredOnly))
            {
                count = dataLayer.UDFColumnsCount(UDFGroupGUID, UDFEntityType, RequiredOnly);

                // Exemptions are only looked up when the count is above zero and CheckExempt is
                // set.
                if (count > 0)
                {
                    if (CheckExempt)
                    {
                        DataTable dtExempt = dataLayer.LoadUDFColumnsExempt(_groupGUID);

                        if (dtExempt.Rows.Count > 0)
                        {
                            UDFEntityTypes entityType = new UDFEntityTypes();
                            string entityAbbreviation = entityType.GetEntityTypeAbbreviation(UDFEntityType);

                            // Picks the exempt rows whose Abbreviation matches the entity type's
                            // abbreviation and subtracts how many there are, e.g. a count of 5
                            // with 2 matching exempt rows returns 3.
                            DataRow[] rows = dtExempt.Select(String.Format("Abbreviation  = '{0}'", entityAbbreviation));
                            // Convert.ToInt16 throws OverflowException if more than 32767 rows
                            // match.
                            count -= Convert.ToInt16(rows.Length);
                        }
                    }
                }
            }

            return count;
        }

        public Boolean HasUDFColumns()
        {
            return this.HasUDFColumns(_requiredOnly);
        }

        public Boolean HasUDFColumns(bool RequiredOnly)
        {
            return this.HasUDFColumns(_entityType, RequiredOnly);
        }

        public Boolean HasUDFColumns( UDFEntityType UDFEntityType, bool RequiredOnly)
        {
            return this.HasUDFColumns(_groupGUID, UDFEntityType, RequiredOnly);
        }

        /// <summary>
        /// Asks a data layer built from these arguments; the stored fields are not changed here.
        /// </summary>
        public Boolean HasUDFColumns(Guid UDFGroupGUID, UDFEntityType UDFEntityType, bool RequiredOnly)
        {
            Boolean hasColumns = false;
            using (DataLayer.UDFColumns dataLayer = new DataLayer.UDFColumns(UDFGroupGUID, UDFEntityType, RequiredOnly))
            {
                hasColumns = dataLayer.HasUDFColumns();
            }

            return hasColumns;
        }

        public void Merge(System.Data.DataTable MergeDataTable)
        {
            try
            {
                // The key column in the caller's table is the entity type name plus GUID, e.g.
                // Employee gives EmployeeGUID, and it is matched against this table's EntityGUID
                // value.
                string entityTypeGUIDColumn = this.EntityType.ToString() + "GUID";

                if (_dt.Rows.Count > 0)
                {
                    foreach (DataRow dataRow in _dt.Rows)
                    {
                        DataRow[] SelectRaw =
                            MergeDataTable.Select(String.Format(
                                "{0} = '{1}'", entityTypeGUIDColumn
                                , dataRow["EntityGUID"]));

                        // Only the first matching row receives values; rows of _dt with no match
                        // are skipped.
                        if (SelectRaw.Length > 0)
                        {
                            // Copies every column except the first. Any column the target table
                            // lacks is added as a string column before its value is written.
                            for (int i = 1; i < dataRow.Table.Columns.Count; i++)
                            {
                                if (!SelectRaw[0].Table.Columns.Contains(dataRow.Table.Columns[i].ColumnName))
                                    SelectRaw[0].Table.Columns.Add(dataRow.Table.Columns[i].ColumnName, 
                                        typeof(string));

                                SelectRaw[0][dataRow.Table.Columns[i].ColumnName] = dataRow[i];
                            }
                        }
                    }

                    // Marks the written values as unchanged in the merge table.
                    MergeDataTable.AcceptChanges();
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a null _dt or a value the target column can't take, is
                // logged and swallowed, and values already copied stay in place.
                Log.Error("AccountLinx.Common.DataFunctions.Merge: " + ex.Message);
            }
        }

        public void AddUDFColumns(DataTable AddColumnsToTable)
        {
            try
            {
                // Each row adds a pair of columns, e.g. a row named Shift adds Shift and
                // Shift_GUID. A name already present throws DuplicateNameException, which is
                // logged below after the earlier columns were added.
                foreach (DataRow dr in _dt.Rows)
                {
                    AddColumnsToTable.Columns.Add(dr["Name"].ToString()); // Display Name;				
                    AddColumnsToTable.Columns.Add(dr["Name"].ToString() + "_GUID"); // UDFColumnsGUID
                }
                AddColumnsToTable.AcceptChanges();
            }
            catch (Exception ex)
            {
                Log.Error("AccountLinx.Common.DataFunctions.AddUDFColumns: " + ex.Message);
            }
        }



        #region IData Members

        public DataRow DataRow
        {
            get { return null; }
        }

        public void Delete()
        { }

        #endregion

        #region IDataModifiable Members

        public void Update()
        {
            using (DataLayer.UDFColumns dalUDFColumns = new DataLayer.UDFColumns())
            {
                // The cast needs _dt to be a MappedColumnDataTable; a table of another type throws
                // InvalidCastException.
                dalUDFColumns.Update((DataLayer.garsaTraDataSet.MappedColumnDataTable)_dt);
            }
        }


        public void Update(GridExAddColumn[] MappedColumns)
        {
            using (DataLayer.UDFColumns dalUDFColumns = new DataLayer.UDFColumns())
            {
                // Passes the stored entity type along with the caller's mapped columns.
                dalUDFColumns.Update(_dt, MappedColumns, this.EntityType);
            }
        }

        public void Add()
        {}

        public Boolean Changed
        {
            get
            {
                return false;
            }
        }


        #endregion

        #region IData Members


        public void Clear()
        { }

        public DataTable DataTable
        {
            get
            {
                // Going through Items triggers the lazy load when nothing is cached.
                return this.Items;
            }
        }

        #endregion

        public void LoadUDFColumns()
        {
            // Releases the cached table before replacing it with the column list.
            Dispose();
            using (DataLayer.UDFColumns dalUDFColumns = new DataLayer.UDFColumns())
            {
                _dt = dalUDFColumns.LoadUDFColumns(_groupGUID, _entityType, _requiredOnly);
            }
        }

        /// <summary>
        /// Returns a new table for the stored group without caching it; this object keeps no
        /// reference, so the caller is responsible for disposing it.
        /// </summary>
        public DataTable LoadUDFColumnsObjectType()
        {
            DataTable dt = null;

            using (DataLayer.UDFColumns dalUDFColumns = new DataLayer.UDFColumns())
            {
                dt = dalUDFColumns.LoadUDFColumnsObjectType(this._groupGUID);
            }

            return dt;
        }

        /// <summary>
        /// Also not cached; filtered by the stored group and required-only flag.
        /// </summary>
        public DataTable LoadUDFColumnsAll()
        {
            DataTable dt = null;

            using (DataLayer.UDFColumns dalUDFColumns = new DataLayer.UDFColumns())
            {
                dt = dalUDFColumns.LoadUDFColumnsByGroupGUID(this._groupGUID, _requiredOnly);
            }

            return dt;
        }

        public DataTable LoadUDFColumnsExempt()
        {
            DataTable dt = null;

            using (DataLayer.UDFColumns dalUDFColumns = new DataLayer.UDFColumns())
            {
                dt = dalUDFColumns.LoadUDFColumnsExempt(this._groupGUID);
            }

            return dt;
        }

        public void Load()
        {
            using (DataLayer.UDFColumns dalUDFColumns = new DataLayer.UDFColumns())
            {
                // Replaces _dt with pivot data for the stored group, entity type and flag.
                _dt = dalUDFColumns.LoadUDFPivotData(this._groupGUID, this._entityType, _requiredOnly);
            }
        }

        /// <summary>
        /// This method was created for the ErrorProvider.  "All" flag was being passed back from the DAL-
        /// even when there were records that didn't have a value.  Rather than changing all the code that 
        /// used 'Load' and use it is as LoadRequiredForError, we decided to create a different stored procedure
        /// that will only load data for rules that have the "Required" flag on the UDF entity.
        /// </summary>
        public void LoadRequiredForError()
        {
            using (DataLayer.UDFColumns dalUDFColumns = new DataLayer.UDFColumns())
            {
                _dt = dalUDFColumns.LoadUDFPivotDataRequiredForError(this._groupGUID, this._entityType, _requiredOnly);
            }
        }

        public void Dispose()
        {
            if (_dt != null)
            {
                // The field is nulled, so a later Items read loads again instead of returning a
                // disposed table.
                _dt.Dispose();
                _dt = null;
            }
        }
    }
}
