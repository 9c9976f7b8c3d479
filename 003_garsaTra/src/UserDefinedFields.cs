/*
 * Holds a typed table of user-defined field definitions loaded through the data-layer
 * UserDefinedFields class, either all of them, one by GUID, or one group. Items loads everything
 * on first read, Changed reports whether the table has pending edits, and Update hands the whole
 * table back to the data layer.
 */
using System;
using System.Data;

namespace garsaTra
{
    /// <summary>
    /// Summary description for UserDefinedFields.
    /// </summary>
    public class UserDefinedFields: garsaTra.DataLayer.IDataModifiable, IDisposable
    {
        private garsaTra.DataLayer.udfDataSet.UDFDataTable _UserDefinedFields;

        public UserDefinedFields()
        {
        }


        #region Properties

        public garsaTra.DataLayer.udfDataSet.UDFDataTable Items
        {
            get
            {
                // Items loads all fields only while no table is held; Clear and Dispose drop the
                // table, so the next read reloads.
                if (_UserDefinedFields == null)
                {
                    this.Load();
                }
                return _UserDefinedFields;
            }
        }
        #endregion

        #region garsaTra.DataLayer.IDataModifiable Members

        public void Delete()
        {
        }

        public void Update()
        {
            garsaTra.DataLayer.UserDefinedFields db = new garsaTra.DataLayer.UserDefinedFields();
            db.Update(_UserDefinedFields);
            db = null;
        }

        public void Add()
        {
        }

        public static Guid TimeSummitUDFGroupGUID
        {
            get
            {
                // A fixed group GUID; each read constructs a new Guid with the same value.
                return new Guid("B5EF9649-1717-4ECD-BEE3-F28FA61BE78E");
            }
        }
        
        public bool Changed
        {
            get
            {
                bool _Changed = false;
                if (_UserDefinedFields != null)
                {
                    // GetChanges returns null when no row was added, modified or deleted, so a
                    // table with no pending edits, or no table at all, reports false.
                    if (_UserDefinedFields.GetChanges() != null)
                    {
                        _Changed = true;
                    }
                }

                return _Changed;
            }
        }

        public System.Data.DataRow DataRow
        {
            get
            {
                return null;
            }
        }

        public void Clear()
        {
            this.Dispose();
        }

        public System.Data.DataTable DataTable
        {
            get
            {
                return _UserDefinedFields;
            }
        }

        public void Load()
        {
            garsaTra.DataLayer.UserDefinedFields db = new garsaTra.DataLayer.UserDefinedFields();
            // Each Load overload replaces the held table with the data layer's result.
            _UserDefinedFields = db.Load();
            db = null;
        }

        public void Load(Guid UDFGuid)
        {
            garsaTra.DataLayer.UserDefinedFields db = new garsaTra.DataLayer.UserDefinedFields();
            _UserDefinedFields = db.Load(UDFGuid);
            db = null;
        }

        public void LoadByGroup(Guid UDFGroupGUID)
        {
            garsaTra.DataLayer.UserDefinedFields db = new garsaTra.DataLayer.UserDefinedFields();
            _UserDefinedFields = db.LoadByGroup(UDFGroupGUID);
            db = null;
        }
        #endregion


        #region IDisposable Members

        public void Dispose()
        {
            if (_UserDefinedFields != null)
            {
                _UserDefinedFields.Dispose();
                _UserDefinedFields = null;
            }
        }
        #endregion
    }

} // end namespace garsaTra
