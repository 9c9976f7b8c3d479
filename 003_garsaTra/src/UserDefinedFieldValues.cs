/*
 * Wraps a UDFValuesDataTable of list values for user-defined fields, filled through the DataLayer
 * counterpart class. Items lazily calls Load, which loads with Guid.Empty. The other loaders fetch
 * by a given field GUID, by the stored UserDefinedFieldGUID in selection-list mode, or by group.
 * Update and Add hand the current table to the DataLayer, and Clear and Dispose release it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using garsaTra.DataLayer;
using static garsaTra.DataLayer.udfDataSet;

namespace garsaTra
{
    public class UserDefinedFieldValues : IDataModifiable, ISelectionList
    {
        private UDFValuesDataTable _UserDefinedFieldValues = null;
        /// <summary>
        /// Read only by the parameterless LoadSelectionList, so it must be set before that call or
        /// the call does nothing.
        /// </summary>
        private Guid _userDefinedFieldGUID = Guid.Empty;

        public UserDefinedFieldValues()
        {
        }

        #region Properties
        public UDFValuesDataTable Items
        {
            get
            {
                // The lazy load passes Guid.Empty, not the stored UserDefinedFieldGUID.
                if (_UserDefinedFieldValues == null)
                    Load();

                return _UserDefinedFieldValues;
            }
        }
        #endregion

        #region Methods


        public void Delete()
        {
        }

        public void Update()
        {
            DataLayer.UserDefinedFieldValues _UserDefinedFieldValues = new DataLayer.UserDefinedFieldValues();

            // Skips the DataLayer call when no table is loaded.
            if (this._UserDefinedFieldValues != null)
            {
                _UserDefinedFieldValues.Update(this._UserDefinedFieldValues);
            }

            _UserDefinedFieldValues = null;
        }

        public void Add()
        {
            DataLayer.UserDefinedFieldValues _UserDefinedFieldValues = new DataLayer.UserDefinedFieldValues();
            // Hands over the table as it stands, without a null check.
            _UserDefinedFieldValues.Add(this._UserDefinedFieldValues);

            _UserDefinedFieldValues = null;
        }


        #endregion

        #region IDataModifiable Members
        public bool Changed
        {
            get
            {
                if (_UserDefinedFieldValues == null)
                    return false;
                else
                    return _UserDefinedFieldValues.GetChanges() != null;
            }
        }


        public DataRow DataRow
        {
            get { return null; }
        }


        public void Clear()
        {
            this.Dispose();
            
        }


        public DataTable DataTable
        {
            get { return _UserDefinedFieldValues; }
        }


        public void Load()
        {
            // Delegates to the GUID overload with Guid.Empty.
            Load(Guid.Empty);
        }

        public void Load(Guid UserDefinedFieldGUID)
        {
            DataLayer.UserDefinedFieldValues _UserDefinedFieldValues = new DataLayer.UserDefinedFieldValues();
            this._UserDefinedFieldValues = _UserDefinedFieldValues.Load(UserDefinedFieldGUID);
            _UserDefinedFieldValues = null;
        }

        public void LoadSelectionList(Guid UserDefinedFieldGUID)
        {
            DataLayer.UserDefinedFieldValues _UserDefinedFieldValues = new DataLayer.UserDefinedFieldValues();
            // The true argument asks the DataLayer for the selection-list form of the values.
            this._UserDefinedFieldValues = _UserDefinedFieldValues.Load(UserDefinedFieldGUID, true);
            _UserDefinedFieldValues = null;
        }

        public void LoadSelectionList()
        {
            // With an empty stored GUID, the current table is left as it is.
            if (_userDefinedFieldGUID != Guid.Empty)
            {
                DataLayer.UserDefinedFieldValues _UserDefinedFieldValues = new DataLayer.UserDefinedFieldValues();
                this._UserDefinedFieldValues = _UserDefinedFieldValues.Load(_userDefinedFieldGUID, true);
                _UserDefinedFieldValues = null;
            }
        }

        public void LoadByGroupGUID(Guid UDFGroupGUID, bool List)
        {
            DataLayer.UserDefinedFieldValues _UserDefinedFieldValues = new DataLayer.UserDefinedFieldValues();
            // List is passed through to choose between the list form and the full form.
            this._UserDefinedFieldValues = _UserDefinedFieldValues.LoadByGroupGuid(UDFGroupGUID, List);
            _UserDefinedFieldValues = null;
        }

        public Guid UserDefinedFieldGUID
        {
            get
            {
                return _userDefinedFieldGUID;
            }

            set
            {
                _userDefinedFieldGUID = value;
            }
        }

        #endregion

        #region Dispose
        public void Dispose()
        {
            if (_UserDefinedFieldValues != null)
            {
                _UserDefinedFieldValues.Dispose();
                // Nulled so the next Items read reloads.
                _UserDefinedFieldValues = null;
            }
        }
        #endregion

    }
}
