/*
 * Caches a UDFEntityTypeDataTable fetched through the DataLayer counterpart class, loading it
 * lazily on the first read of Items. Load fetches the full table. LoadSelectionList disposes the
 * current table and replaces it with the selection-list variant. Clear and Dispose release the
 * table, so the next Items read reloads the full table. Changed reports pending DataTable edits.
 * Add, Update and Delete have empty bodies, and UDFEntityTypeID is only stored.
 */
using System;
using System.Data;
using garsaTra.DataLayer;
using static garsaTra.DataLayer.udfDataSet;
using garsaTra.Common;

namespace garsaTra
{
    public class UDFEntityTypes : IDataModifiable
    {
        private UDFEntityTypeDataTable _udfEntityTypes = null;
        /// <summary>
        /// Starts at -1 until a caller assigns it; no method here reads it.
        /// </summary>
        private int _udfEntityTypeID = -1;

        public UDFEntityTypes()
        {
        }

        #region Properties

        public Int32 UDFEntityTypeID
        {
            get
            {
                return _udfEntityTypeID;
            }

            set
            {
                _udfEntityTypeID = value;
            }
        }
        public UDFEntityTypeDataTable Items
        {
            get
            {
                // A null table, whether at start or after Clear/Dispose, triggers Load. Items
                // therefore yields the full table, never the selection list, unless
                // LoadSelectionList ran first.
                if (_udfEntityTypes == null)
                    Load();

                return _udfEntityTypes;
            }
        }


        #endregion

        #region Methods

        public void Add()
        {
        }

        public void Update()
        {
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
                // GetChanges returns null when no row was added, modified or deleted, so an
                // unloaded table and an unchanged table both report false.
                if (_udfEntityTypes == null)
                    return false;
                else
                    return _udfEntityTypes.GetChanges() != null;
            }
        }


        public DataRow DataRow
        {
            // Always null, because this wrapper exposes a whole table rather than a single row.
            get { return null; }
        }


        public void Load()
        {
            DataLayer.UDFEntityTypes _udfEntityTypes = new DataLayer.UDFEntityTypes();
            // The local variable shadows the field, so "this." is required to store the result in
            // the field.
            this._udfEntityTypes = _udfEntityTypes.Load();
            _udfEntityTypes = null;
        }

        public void LoadSelectionList()
        {
            // Disposes and nulls the current table before the selection list takes its place.
            this.Dispose();

            using (DataLayer.UDFEntityTypes _udfEntityTypes = new DataLayer.UDFEntityTypes())
            {
                this._udfEntityTypes = _udfEntityTypes.LoadSelectionList();
            }
        }
        /// <summary>
        /// Returns the abbreviation for the Entity named by the passed UDFEntityType
        /// </summary>
        /// <param name=UDFEntityType>UDFEntityType</param>
        /// <returns>string</returns>
        public string GetEntityTypeAbbreviation (UDFEntityType UDFEntityType)
        {            
            string result = string.Empty;
            DataLayer.UDFEntityTypes udfEntityTypes = new DataLayer.UDFEntityTypes();
            // Uses a fresh DataLayer object on each call and leaves the cached table untouched.
            result = udfEntityTypes.GetEntityTypeAbbreviation(UDFEntityType);
            udfEntityTypes = null;

            return result;
        }

        public void Clear()
        {
            this.Dispose();
        }


        public DataTable DataTable
        {
            get { return _udfEntityTypes; }
        }


        public void Dispose()
        {
            if (_udfEntityTypes != null)
            {
                _udfEntityTypes.Dispose();
                // Nulling the field after disposal makes the next Items read reload.
                _udfEntityTypes = null;
            }
        }

        #endregion
    }
}
