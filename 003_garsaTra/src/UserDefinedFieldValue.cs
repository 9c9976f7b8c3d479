/*
 * Business object for one option of a user-defined field, identified by the parent field GUID
 * together with its own value GUID. The string setters compare the incoming text with the stored
 * text, raise the change flags on a difference and store the trimmed text. ConvertFrom and the
 * implicit conversions move data between the object and a typed UDFValuesRow, while Add, Update,
 * Upsert, Delete and Load pass the object or its keys to the data-layer classes and clear _Changed
 * afterwards.
 */
using System;
using System.Data;

namespace garsaTra
{
	/// <summary>
    /// Summary description for UserDefinedFieldValue.
	/// </summary>
    public class UserDefinedFieldValue : garsaTra.DataLayer.IDataModifiable, IDisplay, garsaTra.DataLayer.IChangedClear, IDisposable
	{
        private Guid _UserDefinedFieldGUID = Guid.Empty;
        private Guid _UserDefinedFieldValueGUID = Guid.Empty;
        private string _Data = String.Empty;
        private string _DisplayName = String.Empty;
        private string _ValidationData = String.Empty;
        private bool _Visible = true;
        private bool _Changed = false;
        /// <summary>
        /// Raised alongside _Changed by the identifier and text setters but not by Visible; only
        /// Dispose resets it.
        /// </summary>
        private bool _UserDefinedFieldValueChanged = false;
        private string _Description = String.Empty;

		public UserDefinedFieldValue()
		{
		}

        public Guid UserDefinedFieldGUID
        {
            get
            {
                return _UserDefinedFieldGUID;
            }
            set
            {
                if (value != _UserDefinedFieldGUID)
                {
                    _Changed = true;
                    _UserDefinedFieldValueChanged = true;
                }
                _UserDefinedFieldGUID = value;
            }
        }
        public Guid UserDefinedFieldValueGUID
        {
            get
            {
                return _UserDefinedFieldValueGUID;
            }
            set
            {
                if (value != _UserDefinedFieldValueGUID)
                {
                    _Changed = true;
                    _UserDefinedFieldValueChanged = true;
                }
                _UserDefinedFieldValueGUID = value;
            }
        }

        public string Data
        {
            get
            {
                return _Data;
            }
            set
            {
                // The check uses the untrimmed value, so with "Red" stored, assigning " Red "
                // raises both flags and still stores "Red"; a null value raises the flags and then
                // throws in Trim.
                if (value != _Data)
                {
                    _Changed = true;
                    _UserDefinedFieldValueChanged = true;
                }
                _Data = value.Trim();
            }
        }

        public string DisplayName
        {
            get
            {
                return _DisplayName;
            }
            set
            {
                if (value != _DisplayName)
                {
                    _Changed = true;
                    _UserDefinedFieldValueChanged = true;
                }
                _DisplayName = value.Trim();
            }
        }

		public string Description
		{
			get
			{
				return _Description;
			}
			set
			{
				if (value != _Description)					
				{
                    _Changed = true;
                    _UserDefinedFieldValueChanged = true;
				}
				_Description = value.Trim();
			}
		}

        public string ValidationData
        {
            get
            {
                return _ValidationData;
            }
            set
            {
                if (value != _ValidationData)
                {
                    _Changed = true;
                    _UserDefinedFieldValueChanged = true;
                }
                _ValidationData = value.Trim();
            }
        }

        public bool Visible
        {
            get
            {
                return _Visible;
            }
            set
            {
                // Visible raises only _Changed, not _UserDefinedFieldValueChanged.
                if (value != _Visible)
                {
                    _Changed = true;
                }
                _Visible = value;
            }
        }

        #region ConvertFrom/To

        public void ConvertFrom(garsaTra.DataLayer.udfDataSet.UDFValuesRow dr)
        {
            // Clear keeps the parent GUID and both flags, so only the copied columns are reset
            // here; Load clears _Changed afterwards.
            Clear();
            _UserDefinedFieldGUID = dr.UDFGUID;
            _UserDefinedFieldValueGUID = dr.UDFValuesGUID;
            _Data = dr.Data;
            _DisplayName = dr.DisplayName;
            _ValidationData = dr.ValidationData;
            _Visible = dr.Visible;
            // A null Description column becomes an empty string, since reading the typed column
            // directly would throw.
            _Description = (dr.IsDescriptionNull()) ? string.Empty : dr.Description;
        }

        private static garsaTra.DataLayer.udfDataSet.UDFValuesRow ConvertToUDFValuesRow(UserDefinedFieldValue c)
        {
            // Each call adds one row to its own new table, so every conversion returns a new row.
            garsaTra.DataLayer.udfDataSet.UDFValuesDataTable table = garsaTra.DataLayer.UserDefinedFieldValues.NewDataTable();
            garsaTra.DataLayer.udfDataSet.UDFValuesRow dr = null;
            try
            {
                // Argument order must match the typed UDFValues table's columns.
                dr = table.AddUDFValuesRow(c.UserDefinedFieldGUID, c.UserDefinedFieldValueGUID, c.Data, c.DisplayName,
                    c.ValidationData, c.Visible, c.Description);
            }
            catch (Exception ex)
            {
                Logging.Log.Warning(ex.Message);
                throw ex;
            }
            finally
            {
                table.Dispose();
                table = null;
            }
            return dr;
        }

        public static implicit operator UserDefinedFieldValue(garsaTra.DataLayer.udfDataSet.UDFValuesRow cr)
        {
            UserDefinedFieldValue item = new UserDefinedFieldValue();
            item.ConvertFrom(cr);
            return item;
        }

        public static implicit operator garsaTra.DataLayer.udfDataSet.UDFValuesRow(UserDefinedFieldValue c)
        {
            return ConvertToUDFValuesRow(c);
        }

        public static implicit operator DataRow(UserDefinedFieldValue c)
        {
            return ConvertToUDFValuesRow(c);
        }
        #endregion

        #region garsaTra.DataLayer.IDataModifiable Members

        /// <summary>
        /// Deletion is keyed by the parent field GUID and this value's own GUID.
        /// </summary>
        public void Delete()
        {
            garsaTra.DataLayer.UserDefinedFieldValue db = new garsaTra.DataLayer.UserDefinedFieldValue();
            // Both GUIDs go to the data layer, and Clear then empties the value GUID but keeps the
            // parent GUID.
            db.Delete(_UserDefinedFieldGUID, _UserDefinedFieldValueGUID);
            db = null;
            _Changed = false;
            this.Clear();
        }

        public void Update()
        {
            garsaTra.DataLayer.UserDefinedFieldValue db = new garsaTra.DataLayer.UserDefinedFieldValue();
            db.Update(this);
            db = null;
			_Changed = false;		
		}

        public void Add()
        {
			// An option without an identifier gets a fresh GUID first, so Add never passes
			// Guid.Empty as the value key.
			if (_UserDefinedFieldValueGUID == Guid.Empty)				
			{
				_UserDefinedFieldValueGUID = Guid.NewGuid();
			}

            garsaTra.DataLayer.UserDefinedFieldValue db = new garsaTra.DataLayer.UserDefinedFieldValue();
            db.Add(this);
            db = null;
			_Changed = false;
        }

        /// <summary>
        /// performs an Upsert on UDFValue
        /// </summary>
        public void Upsert()
        {
            // Same GUID rule as Add, so an unsaved option has a key before db.Upsert runs.
            if (_UserDefinedFieldValueGUID == Guid.Empty)
            {
                _UserDefinedFieldValueGUID = Guid.NewGuid();
            }

            garsaTra.DataLayer.UserDefinedFieldValue db = new garsaTra.DataLayer.UserDefinedFieldValue();
            db.Upsert(this);
            db = null;
            _Changed = false;
        }

        public System.Data.DataRow DataRow
        {
            get
            {
                // Goes through the implicit DataRow conversion, building a new row on each read.
                return this;
            }
        }

        public bool Changed
        {
            get
            {
                return _Changed;
            }
        }

		public void ClearChanged()
		{
			_Changed = false;
		}

		public void Clear()
		{
            // The parent _UserDefinedFieldGUID is kept so a cleared option stays attached to its
            // field; the flags are not reset.
            _UserDefinedFieldValueGUID = Guid.Empty;
            _Data = String.Empty;
            _DisplayName = String.Empty;
            _ValidationData = String.Empty;
            _Visible = true;
            _Description = String.Empty;
        }

        public System.Data.DataTable DataTable
        {
            get
            {
                return null;
            }
        }


        public void Load()
        {
            garsaTra.DataLayer.UserDefinedFieldValues db = new garsaTra.DataLayer.UserDefinedFieldValues();
            garsaTra.DataLayer.udfDataSet.UDFValuesDataTable dt = null;

            try
            {
                // The lookup needs both GUIDs; a missing record raises RecordNotFound carrying the
                // parent field GUID, and the table is disposed either way.
                dt = db.Load(_UserDefinedFieldGUID, _UserDefinedFieldValueGUID);

                if (dt != null && dt.Count > 0)
                {
                    ConvertFrom(dt[0]);
                }
                else
                {
                    throw new Common.RecordNotFound("Invalid UserDefinedFieldValueGUID", _UserDefinedFieldGUID);
                }

                _Changed = false;
            }
            finally
            {
                if (dt != null)
                {
                    dt.Dispose();
                    dt = null;
                }
            }
        }

        public void Load(Guid UserDefinedFieldGUID, Guid UserDefinedFieldValueGUID)
        {
            // Clear runs first and then both keys are set, so none of the earlier contents survive
            // the load.
            Clear();
            _UserDefinedFieldGUID = UserDefinedFieldGUID;
            _UserDefinedFieldValueGUID = UserDefinedFieldValueGUID;
            this.Load();
        }
        #endregion


        #region IDisposable Members
        public void Dispose()
        {
            // Dispose only lowers _UserDefinedFieldValueChanged; it releases nothing.
            if (_UserDefinedFieldValueChanged)
            {
                _UserDefinedFieldValueChanged = false;
            }
        }
        #endregion


        #region IDisplay Members

        public override string ToString()
        {
            return _DisplayName;
        }

        public string Display
        {
            get
            {
                // Display shows a status marker rather than the name: an empty string for a
                // visible option and Inactive for a hidden one.
                if (_Visible)
                    return "";
                else
                    return "Inactive";
            }
        }

        /// <summary>
        /// GUID exposes the parent field GUID, not this option's own UserDefinedFieldValueGUID, and
        /// bypasses change tracking.
        /// </summary>
        public Guid GUID
        {
            get
            {
                return _UserDefinedFieldGUID;
            }
            set
            {
                _UserDefinedFieldGUID = value;
            }
        }

        #endregion
    }

} // end namespace garsaTra
