/*
 * Holds the UDF data rows for one entity, identified by a GUID and a UDFEntityType, in a
 * UDFDataDataTable, and lets callers read and write values by UDF GUID or by display name. Load
 * and LoadByGroupAndEntityType fill the table from the DataLayer, or create an empty table when
 * the key GUID is empty, so an entity not yet saved can collect values first. When EntityGUID is
 * later assigned, those rows are restamped with it. Update then sends the whole table to the
 * DataLayer. The indexers and the UDFValues methods expect a table to have been loaded.
 */
using System;
using System.Data;
using garsaTra.DataLayer;
using static garsaTra.DataLayer.udfDataSet;
using garsaTra.Common;

namespace garsaTra
{
    public class UserDefinedFieldData : IDataModifiable
    {
        #region Vars
        private UDFDataDataTable _dataTable;
        private Guid _entityGUID = Guid.Empty;
        /// <summary>
        /// Starts as Activity until a constructor, Load or the property sets it; Clear sets it to
        /// None.
        /// </summary>
        private UDFEntityType _entityType = UDFEntityType.Activity;
        #endregion

        public UserDefinedFieldData()
        {
        }

        public UserDefinedFieldData(Guid entityGUID, UDFEntityType entityType)
        {
            _entityGUID = entityGUID;
            _entityType = entityType;
        }

        #region Properties
        public Guid EntityGUID
        {
            get { return _entityGUID; }
            set
            {
                // Restamps rows only when the previous GUID was empty, so rows gathered before the
                // entity had an ID pick up the new one. Changing from one non-empty GUID to
                // another leaves the rows unchanged.
                if (_entityGUID == Guid.Empty && _dataTable != null)
                {
                    foreach (UDFDataRow dr in _dataTable.Rows)
                        dr.EntityGUID = value;
                }

                _entityGUID = value;
            }
        }

        public UDFEntityType EntityType
        {
            get { return _entityType; }
            set { _entityType = value; }
        }

        /// <summary>
        /// Returns Guid.Empty when no row matches the UDF GUID or the matching row's UDFValues
        /// column is null; only the first match is used.
        /// </summary>
        public Guid GetUDFVaulesGUID(Guid UDFGUID)
        {
            Guid retVal = Guid.Empty;

            UDFDataRow[] Rows = (UDFDataRow[])_dataTable.Select(string.Format("UDFGUID = '{0}'", UDFGUID));

            if (Rows.Length > 0 && !Rows[0].IsUDFValuesDataNull())
            {
                retVal = Rows[0].UDFValuesGUID;
            }

            return retVal;
        }

        public void SetUDFValuesGUID(Guid UDFGUID, Guid UDFValuesGUID)
        {
            UDFDataRow[] Rows = (UDFDataRow[])_dataTable.Select(string.Format("UDFGUID = '{0}'", UDFGUID));

            if (Rows.Length > 0)
            {
                // An empty GUID clears a list selection by deleting the matching row.
                if (UDFValuesGUID == Guid.Empty)
                {
                    Rows[0].Delete();
                }
                else
                {
                    Rows[0].UDFValuesGUID = UDFValuesGUID;
                }
            }
            else
            {
                // A list selection gets a new row whose Data is null; the other columns are filled
                // with empty strings, zeros, the current UTC time and the entity type's name.
                UDFDataRow dr = _dataTable.AddUDFDataRow(_entityGUID, (int)_entityType, UDFGUID, string.Empty, 0, 0, string.Empty, string.Empty,
                                                0, _entityType.ToString(), _entityType.ToString(), string.Empty, DateTime.UtcNow, DateTime.UtcNow, 
                                                UDFValuesGUID, string.Empty, string.Empty, 0, string.Empty);

                dr["Data"] = DBNull.Value;
            }

            // For an empty value with no earlier row, this removes the row just added. Select
            // skips rows already deleted above, so such a row is not deleted twice.
            if (UDFValuesGUID == Guid.Empty)
                this.Delete(UDFGUID);
        }

        public string this[Guid UDFGUID]
        {
            get
            {
                // Returns string.Empty when no row matches or Data is null.
                string retVal = string.Empty;

                UDFDataRow[] Rows = (UDFDataRow[])_dataTable.Select(string.Format("UDFGUID = '{0}'", UDFGUID));

                if (Rows.Length > 0 && !Rows[0].IsDataNull())
                {
                    retVal = Rows[0].Data;
                }

                return retVal;
            }

            set
            {
                UDFDataRow[] Rows = (UDFDataRow[])_dataTable.Select(string.Format("UDFGUID = '{0}'", UDFGUID));

                if (Rows.Length > 0)
                {
                    Rows[0].Data = value;
                }
                else
                {
                    // A new free-text value gets a row with Data set and UDFValues null, the
                    // mirror image of SetUDFValuesGUID.
                    UDFDataRow dr = _dataTable.AddUDFDataRow(_entityGUID, (int)_entityType, UDFGUID, string.Empty, 0, 0, string.Empty, string.Empty,
                                                    0, _entityType.ToString(), _entityType.ToString(), value, DateTime.UtcNow, DateTime.UtcNow, Guid.Empty,
                                                    string.Empty, string.Empty, 0, string.Empty);

                    dr["UDFValues"] = DBNull.Value;
                }

            }
        }

        public string this[string udfDisplayName]
        {
            get
            {
                string retVal = string.Empty;

                // Doubles single quotes so a name containing an apostrophe stays a valid filter;
                // null is treated as an empty name, and only the first match is read.
                UDFDataRow[] Rows = (UDFDataRow[])_dataTable.Select(string.Format("UDFDisplayName = '{0}'", (udfDisplayName ?? string.Empty).Replace("'", "''")));

                if (Rows.Length > 0 && !Rows[0].IsDataNull())
                {
                    retVal = Rows[0].Data;
                }
                return retVal;
            }
        }
        #endregion

        #region Methods
        public static void Add(UDFDataRow udfDataRow)
        {
            UserDefinedFieldData dataLayer = new UserDefinedFieldData();
            dataLayer.Add();
            dataLayer.Dispose();
        }

        public static void Update(UDFDataRow udfDataRow)
        {
            UserDefinedFieldData dataLayer = new UserDefinedFieldData();
            // Borrows the row's own table so that Update sends it through the DataLayer.
            dataLayer._dataTable = (UDFDataDataTable)udfDataRow.Table;
            dataLayer.Update();
            // Detaches the borrowed table before Dispose, so the caller's table is not disposed.
            dataLayer._dataTable = null;
            dataLayer.Dispose();
        }

        public static void Delete(UDFDataRow udfDataRow)
        {
            UserDefinedFieldData dataLayer = new UserDefinedFieldData();
            dataLayer.Delete();
            dataLayer.Dispose();
        }

        public void Add()
        {
        }

        public void Update()
        {
            DataLayer.UserDefinedFieldData ts = new DataLayer.UserDefinedFieldData();
            // Passes the whole table; which rows get written depends on the DataLayer.
            ts.Update(_dataTable);
            ts = null;
        }

        public void Delete(Guid UDFGUID)
        {
            DataRow[] rows = _dataTable.Select(string.Format("UDFGUID = '{0}'", UDFGUID));
            if (rows.Length > 0)
            {
                rows[0].Delete();
            }
        }

        public void Delete()
        {
        }
        #endregion

        #region IDataModifiable Members
        public bool Changed
        {
            get
            {
                if (_dataTable == null)
                    return false;
                else
                    return _dataTable.GetChanges() != null;
            }
        }


        public DataRow DataRow
        {
            get { return null; }
        }

        public void LoadByGroupAndEntityType(Guid EntityGUID, Guid UDFGroupGUID, UDFEntityType UDFntityType)
        {
            // EntityGUID only filters the query here; _entityGUID keeps its current value.
            _entityType = UDFntityType;

            DisposeOfDataTable();

            // An empty group GUID yields an empty table without querying.
            if (UDFGroupGUID != Guid.Empty)
            {
                DataLayer.UserDefinedFieldData dataLayer = new DataLayer.UserDefinedFieldData();
                _dataTable = dataLayer.LoadByGroupAndEntityType(EntityGUID, UDFGroupGUID, (int)UDFntityType);
                dataLayer = null;
            }
            else
            {
                _dataTable = new UDFDataDataTable();
            }
        }

        public void Load(Guid entityGUID, UDFEntityType entityType)
        {
            _entityGUID = entityGUID;
            _entityType = entityType;
            Load();
        }

        public void Load()
        {
            DisposeOfDataTable();

            // An empty entity GUID yields an empty table for new values instead of a query.
            if (_entityGUID != Guid.Empty)
            {
                DataLayer.UserDefinedFieldData dataLayer = new DataLayer.UserDefinedFieldData();
                _dataTable = dataLayer.Load(_entityGUID, (int)_entityType);
                dataLayer = null;
            }
            else
            {
                _dataTable = new UDFDataDataTable();
            }
        }

        private void DisposeOfDataTable()
        {
            if (_dataTable != null)
            {
                _dataTable.Dispose();
                _dataTable = null;
            }

        }

        public void Clear()
        {
            // Unlike Dispose, Clear also resets the key to None and Guid.Empty.
            _entityType = UDFEntityType.None;
            _entityGUID = Guid.Empty;
            DisposeOfDataTable();
        }


        public DataTable DataTable
        {
            get { return _dataTable; }
        }


        public void Dispose()
        {
            DisposeOfDataTable();
        }

        #endregion
    }
}
