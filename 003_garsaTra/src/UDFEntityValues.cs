/*
 * Lazily loads the UDF data rows for one UDF group and one entity type, both fixed by the public
 * constructor. Items calls Load on first access, or again after Clear/Dispose. Load asks the
 * DataLayer UDFEntityValues for rows matching the group GUID and the entity type cast to int.
 * Changed reports pending edits, while Add, Update and Delete have empty bodies.
 */
using System;
using System.Data;
using garsaTra.DataLayer;
using static garsaTra.DataLayer.udfDataSet;
using garsaTra.Common;

namespace garsaTra
{
    public class UDFEntityValues : IDataModifiable
    {
        private UDFDataDataTable _udfEntityValues = null;
        private UDFEntityType _udfEntityType;
        private Guid _udfGroupGUID = Guid.Empty;

        /// <summary>
        /// Private, so every instance created from outside carries a group GUID and an entity type.
        /// </summary>
        private UDFEntityValues()
        {
        }

        public UDFEntityValues(UDFEntityType UDFEntityType, Guid UDFGroupGUID)
        {
            _udfGroupGUID = UDFGroupGUID;
            _udfEntityType = UDFEntityType;
        }

        /// <summary>
        /// Only stored; loading does not use it.
        /// </summary>
        public Guid UDFGUID { get; set; }

        #region Properties

        public UDFDataDataTable Items
        {
            get
            {
                if (_udfEntityValues == null)
                    Load();

                return _udfEntityValues;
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
                if (_udfEntityValues == null)
                    return false;
                else
                    return _udfEntityValues.GetChanges() != null;
            }
        }


        public DataRow DataRow
        {
            get { return null; }
        }


        public void Load()
        {
            DataLayer.UDFEntityValues _udfEntityValues = new DataLayer.UDFEntityValues();
            // The enum goes to the DataLayer as its integer value, and the group GUID is passed
            // unchanged, even when it is Guid.Empty.
            this._udfEntityValues = _udfEntityValues.Load(_udfGroupGUID, (int)_udfEntityType);
            _udfEntityValues = null;
        }


        public void Clear()
        {
            this.Dispose();
        }


        public DataTable DataTable
        {
            get { return _udfEntityValues; }
        }


        public void Dispose()
        {
            if (_udfEntityValues != null)
            {
                _udfEntityValues.Dispose();
                // Nulled so the next Items read reloads from the DataLayer.
                _udfEntityValues = null;
            }
        }

        #endregion

    }
}
