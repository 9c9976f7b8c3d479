/*
 * Business object for one user-defined field definition, holding its columns as fields and
 * tracking edits in _Changed. Values come in from a typed UDFRow through ConvertFrom, which the
 * Load methods and the implicit conversion from UDFRow use, and go out through ConvertToUDFRow,
 * which backs the implicit conversions to UDFRow and DataRow and so the DataRow property. Add,
 * Update and Delete hand the object to the data-layer UserDefinedField class and then clear
 * _Changed. When the field's type is DROPDOWNLIST, a UserDefinedFieldValues collection is loaded
 * with it and passed to the data layer after the field itself.
 */
using System;
using System.Data;
using garsaTra.Common;
using garsaTra.DataLayer;

namespace garsaTra
{
    /// <summary>
    /// Summary description for UserDefinedField.
    /// </summary>
    public class UserDefinedField : garsaTra.DataLayer.IDataModifiable, IDisposable, IDisplay
	{
        private string _DisplayName = String.Empty;
        private string _Description = String.Empty;
        /// <summary>
        /// Holds the enum's default value until Clear or ConvertFrom runs; Clear sets TimeCards.
        /// </summary>
        private UDFEntityType _UDFEntityTypeID;
        private UDFObjectType _UDFObjectTypeID = UDFObjectType.TEXT;
        private UDFValidationType _UDFValidationTypeID = UDFValidationType.ANY_DATA;
        private Guid _RegExGUID = Guid.Empty;
        private Guid _UDFGroupGUID = Guid.Empty;
        private bool _Visible = false;
        private bool _Display = false;
        private int _DisplayOrder = -1;
        private string _DefaultData = String.Empty; 
        private string _HeaderText = String.Empty;
        private string _FooterText = String.Empty;
        private string _PivotName  = String.Empty;
        private bool _AlxRequired = false;
        private Guid _UDFGUID = Guid.Empty;
        /// <summary>
        /// Edit flag raised through Validation.CheckForPropertyChange in the tracked setters and
        /// reset to false after each load, add, update or delete that completes, and by Clear.
        /// </summary>
        private bool _Changed = false;
        private DateTime _CreatedDate = DateTime.MinValue;
        /// <summary>
        /// Options for a DROPDOWNLIST field; created by the UDFObjectTypeID setter or by Load, or
        /// assigned through the property, and Clear does not reset it.
        /// </summary>
        private UserDefinedFieldValues _userDefinedFieldValues;
        private bool _SystemUDF = false;

		public UserDefinedField()
		{
		}
        /// <summary>
        /// Create a new instance of UserDefinedField class from the UDFGUID
        /// </summary>
        /// <param name="UDFGUID">UDFGUID of the UserDefinedField to load
        /// </param>
        public UserDefinedField(Guid UDFGUID)
        {
            // The GUID must be set before Load reads it; a missing record raises RecordNotFound,
            // while Guid.Empty loads nothing and leaves the defaults.
            _UDFGUID = UDFGUID;
            this.Load();
        }

        #region Properties
        public UDFEntityType UDFEntityTypeID
        {
            get
            {
                return _UDFEntityTypeID;
            }
            set
            {
                // Each tracked setter passes both the backing field and _Changed by reference, so
                // Validation.CheckForPropertyChange can assign the new value and the edit flag in
                // one call.
                Validation.CheckForPropertyChange(value, ref _UDFEntityTypeID, ref _Changed);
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
                Validation.CheckForPropertyChange(value, ref _DisplayName, ref _Changed);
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
                Validation.CheckForPropertyChange(value, ref _Description, ref _Changed);
            }
		}

        public UDFObjectType UDFObjectTypeID
        {
            get
            {
                return _UDFObjectTypeID;
            }
            set
            {
                Validation.CheckForPropertyChange(value, ref _UDFObjectTypeID, ref _Changed);

                // Switching a field to DROPDOWNLIST loads its options for the current UDFGUID, so
                // UDFGUID should be set first; a collection already present is kept, and switching
                // away from DROPDOWNLIST leaves it in place.
                if (_UDFObjectTypeID == UDFObjectType.DROPDOWNLIST && _userDefinedFieldValues == null)
                {
                    _userDefinedFieldValues = new UserDefinedFieldValues();
                    _userDefinedFieldValues.Load(this.UDFGUID);
                }
            }
        }

        /// <summary>
        /// UDFValidationType
        /// </summary>
        public UDFValidationType UDFValidationTypeID
        {
            get
            {
                return _UDFValidationTypeID;
            }
            set
            {
                Validation.CheckForPropertyChange(value, ref _UDFValidationTypeID, ref _Changed);
            }
        }

        /// <summary>
        /// Regular Expression GUID associated with this UDF
        /// </summary>
        public Guid RegExGUID
        {
            get
            {
                return _RegExGUID;
            }
            set
            {
                Validation.CheckForPropertyChange(value, ref _RegExGUID, ref _Changed);
            }
        }

        public Guid UDFGroupGUID
        {
            get
            {
                return _UDFGroupGUID;
            }
            set
            {
                Validation.CheckForPropertyChange(value, ref _UDFGroupGUID, ref _Changed);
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
                Validation.CheckForPropertyChange(value, ref _Visible, ref _Changed);
            }
        }

        public bool DisplayUDF
        {
            get
            {
                return _Display;
            }
            set
            {
                Validation.CheckForPropertyChange(value, ref _Display, ref _Changed);
            }
        }

        public int DisplayOrder
        {
            get
            {
                return _DisplayOrder;
            }
            set
            {
                Validation.CheckForPropertyChange(value, ref _DisplayOrder, ref _Changed);
            }
        }

        public string DefaultData
        {
            get
            {
                return _DefaultData;
            }
            set
            {
                Validation.CheckForPropertyChange(value, ref _DefaultData, ref _Changed);
            }
        }

        public string HeaderText
        {
            get
            {
                return _HeaderText;
            }
            set
            {
                Validation.CheckForPropertyChange(value, ref _HeaderText, ref _Changed);
            }
        }

        public string FooterText
        {
            get
            {
                return _FooterText;
            }
            set
            {
                Validation.CheckForPropertyChange(value, ref _FooterText, ref _Changed);
            }
        }

        public string PivotName
        {
            get
            {
                return _PivotName;
            }
            set
            {
                Validation.CheckForPropertyChange(value, ref _PivotName, ref _Changed);
            }
        }

        public bool AlxRequired
        {
            get
            {
                return _AlxRequired;
            }
            set
            {
                Validation.CheckForPropertyChange(value, ref _AlxRequired, ref _Changed);
            }
        }

        public Guid UDFGUID
        {
            get
            {
                return _UDFGUID;
            }
            set
            {
                Validation.CheckForPropertyChange(value, ref _UDFGUID, ref _Changed);
            }
        }

        public bool Changed
        {
            get
            {
                return _Changed;
            }
            set
            {
                // Plain assignment, letting callers clear or force the edit flag without touching
                // any value.
                _Changed = value;
            }
        }

        public bool SystemUDF
        {
            get
            { return _SystemUDF;}
            // SystemUDF bypasses change tracking, so setting it never marks the field as changed.
            set
            {_SystemUDF = value;}
        }

        public DateTime CreatedDate
        {
            get
            {
                return _CreatedDate;
            }
            set
            {
                Validation.CheckForPropertyChange(value, ref _CreatedDate, ref _Changed);
            }
        }

        public UserDefinedFieldValues UserDefinedFieldValues
        {
            get
            {
                return _userDefinedFieldValues;
            }
            set
            {
                Validation.CheckForPropertyChange(value, ref _userDefinedFieldValues, ref _Changed);
            }
        }
        #endregion

        #region ConvertFrom/To

        public void ConvertFrom(garsaTra.DataLayer.udfDataSet.UDFRow dr)
        {
            // Clear resets the column fields first, so a column left unread, such as a null
            // RegExGUID, ends up at its default rather than keeping the previous field's value.
            Clear();

            // Enum.IsDefined is given the raw number from the row; a number with no matching
            // member falls back to TimeCards instead of producing an out-of-range enum value.
            if (Enum.IsDefined(typeof(UDFEntityType), dr.UDFEntityTypeID))
            {
                // Parsing the number's string form and converting back to int gives the same
                // number, so for a defined value this matches a direct cast.
                _UDFEntityTypeID = (UDFEntityType)(Convert.ToInt32(Enum.Parse(typeof(UDFEntityType), Convert.ToString(dr.UDFEntityTypeID))));
            }
            else
            {
                _UDFEntityTypeID = UDFEntityType.TimeCards;
            }            
            _DisplayName = dr.DisplayName;
            _Description = dr.Description;
            
            if (Enum.IsDefined(typeof(UDFObjectType), dr.UDFObjectTypeID))
            {
                _UDFObjectTypeID = (UDFObjectType)(Convert.ToInt32(Enum.Parse(typeof(UDFObjectType), Convert.ToString(dr.UDFObjectTypeID))));
            }
            else
            {
                _UDFObjectTypeID = UDFObjectType.TEXT;
            }

            // The null check comes first because reading a typed column that holds DBNull throws;
            // a null or undefined validation type becomes ANY_DATA.
            if (!dr.IsUDFValidationTypeIDNull() && Enum.IsDefined(typeof(UDFValidationType), dr.UDFValidationTypeID))
            {
                _UDFValidationTypeID = (UDFValidationType)(Convert.ToInt32(Enum.Parse(typeof(UDFValidationType), Convert.ToString(dr.UDFValidationTypeID))));
            }
            else
            {
                _UDFValidationTypeID = UDFValidationType.ANY_DATA;
            }

            if (!dr.IsRegExGUIDNull())
            {
                _RegExGUID = dr.RegExGUID;
            }
            _UDFGroupGUID = dr.UDFGroupGUID;
            _Visible = dr.Visible;
            _Display = dr.Display;
            _DisplayOrder = dr.DisplayOrder;
            _DefaultData = dr.DefaultData;
            _HeaderText = dr.HeaderText;
            _FooterText = dr.FooterText;
            _PivotName  = dr.PivotName;
            _AlxRequired = dr.ALXRequired;
            _UDFGUID = dr.UDFGUID;
            _SystemUDF = dr.SystemUDF;
            // The row reflects the stored state, so the object starts out unchanged.
            _Changed = false;
        }

        private static garsaTra.DataLayer.udfDataSet.UDFRow ConvertToUDFRow(UserDefinedField c)
        {
            // Each conversion builds its own empty UDF table and adds one row to it, so every call
            // returns a new row, even for the same object.
            garsaTra.DataLayer.udfDataSet.UDFDataTable table = garsaTra.DataLayer.UserDefinedFields.NewDataTable();
            //       UDFGUID	UDFEntityTypeID	DisplayName	Description	UDFObjectTypeID	UDFValidationTypeID	RegExGUID	UDFGroupGUID	Visible	Display	DisplayOrder	DefaultData	HeaderText	FooterText	PivotName	ALXRequired	CreatedDate	SystemUDF	
            garsaTra.DataLayer.udfDataSet.UDFRow dr = null;
            try
            {
                // Arguments follow the column order listed in the comment above; a change to the
                // typed table's columns means a change to this call.
                dr = table.AddUDFRow(c.UDFGUID, (int)c.UDFEntityTypeID, c.DisplayName, c.Description, (int)c.UDFObjectTypeID, (int)c.UDFValidationTypeID, c.RegExGUID, c.UDFGroupGUID, c.Visible,
                c.DisplayUDF, c.DisplayOrder, c.DefaultData, c.HeaderText, c.FooterText, c.PivotName, c.AlxRequired, c.CreatedDate, c.SystemUDF);
            }
            catch (Exception ex)
            {
                // Any failure while adding the row is logged as a warning and then thrown again to
                // the caller.
                Logging.Log.Warning(ex.Message);
                throw ex;
            }
            finally
            {
                // The temporary table is disposed whether or not the row was added.
                table.Dispose();
                table = null;
            }
            return dr;
        }
        
        /// <summary>
        /// Lets a UDFRow be assigned where a UserDefinedField is expected; the new object gets its
        /// values through ConvertFrom and starts unchanged.
        /// </summary>
        public static implicit operator UserDefinedField(garsaTra.DataLayer.udfDataSet.UDFRow ur)
        {
            UserDefinedField item = new UserDefinedField();
            item.ConvertFrom(ur);
            return item;
        }

        public static implicit operator garsaTra.DataLayer.udfDataSet.UDFRow(UserDefinedField c)
        {
            return ConvertToUDFRow(c);
        }

        /// <summary>
        /// Allows the object itself to be returned as a DataRow, which the DataRow property relies
        /// on.
        /// </summary>
        public static implicit operator DataRow(UserDefinedField c)
        {
            return ConvertToUDFRow(c);
        }
        #endregion

        #region garsaTra.DataLayer.IDataModifiable Members

        public void Delete()
        {
            garsaTra.DataLayer.UserDefinedField db = new garsaTra.DataLayer.UserDefinedField();
            // Deletion is keyed only by _UDFGUID; afterwards Clear wipes the object, leaving the
            // GUID as Guid.Empty.
            db.Delete(_UDFGUID);
            db = null;
            _Changed = false;
            this.Clear();
        }

        public void Update()
        {
            garsaTra.DataLayer.UserDefinedField db = new garsaTra.DataLayer.UserDefinedField();
            // The field goes to the data layer before its options do, so an exception from the
            // options update comes after the field call and leaves _Changed still true.
            db.Update(this);
            db = null;

            try
            {
                if (this.UDFObjectTypeID == UDFObjectType.DROPDOWNLIST && _userDefinedFieldValues != null)
                {
                    //if udffield is changed to combobox, set the userdefinedfieldvalues
                    _userDefinedFieldValues.Update();
                }
            }
            catch (UDFDataItemsExistException)
            {
                // Only UDFDataItemsExistException is caught, and it is rethrown unchanged, so it
                // and every other exception reach the caller.
                throw;  // rethrow this udf data items exist special exception
            }
            _Changed = false;
        }

        public void Add()
        {
            garsaTra.DataLayer.UserDefinedField db = new garsaTra.DataLayer.UserDefinedField();
            db.Add(this);
            db = null;

            // Options are added only when a collection exists, which for a new field means
            // UDFObjectTypeID was set to DROPDOWNLIST or a collection was assigned.
            if (this.UDFObjectTypeID == UDFObjectType.DROPDOWNLIST && _userDefinedFieldValues != null)
            {
                _userDefinedFieldValues.Add();
            }

            _Changed = false;
        }

        public System.Data.DataRow DataRow
        {
            get
            {
                // Goes through the implicit DataRow conversion, so each read builds a new row in a
                // new temporary table.
                return this;
            }
        }

        public void ClearChanged()
        {
            _Changed = false;
        }

        /// <summary>
        /// Clear leaves _CreatedDate and the options collection as they are.
        /// </summary>
        public void Clear()
        {
            _UDFEntityTypeID = UDFEntityType.TimeCards;
            _DisplayName = String.Empty;
            _Description = String.Empty;
            _UDFObjectTypeID = UDFObjectType.TEXT;
            _UDFValidationTypeID = UDFValidationType.ANY_DATA;
            _RegExGUID = Guid.Empty;
            _UDFGroupGUID = Guid.Empty;
            _Visible = false;
            _Display = false;
            _DisplayOrder = -1;
            _DefaultData = String.Empty;
            _HeaderText = String.Empty;
            _FooterText = String.Empty;
            _PivotName  = String.Empty;
            _AlxRequired = false;
            _UDFGUID = Guid.Empty;
            _SystemUDF = false;
            _Changed = false;
        }

        public System.Data.DataTable DataTable
        {
            get
            {
                return null;
            }
        }

        public virtual bool UDFExists(Guid UDFGUID)
        {
            // UDFExists replaces _UDFGUID first; on a hit the whole object is reloaded, on a miss
            // the other fields keep their previous values and the new GUID stays.
            _UDFGUID = UDFGUID;
            return Load(false);
        }

        public void Load()
        {
            Load(true);
        }

        /// <summary>
        /// Load the Information into the UDF class based on the UDFGUID
        /// </summary>
        /// <param name="ThrowError">If true, an error will be thrown when the record is not found</param>
        private bool Load(bool ThrowError)
        {
            bool found = false;
            
            // With Guid.Empty no query runs and false is returned, even when ThrowError is true.
            if (_UDFGUID != Guid.Empty)
            {
                garsaTra.DataLayer.UserDefinedFields db = new garsaTra.DataLayer.UserDefinedFields();
                garsaTra.DataLayer.udfDataSet.UDFDataTable dt = null;

                try
                {
                    dt = db.Load(_UDFGUID);

                    // Only the first row is used if the data layer returns more than one.
                    if (dt != null && dt.Count > 0)
                    {
                        this.ConvertFrom(dt[0]);
                        found = true;
                    }
                    else
                    {
                        if (ThrowError)
                        {
                            throw new Common.RecordNotFound("Invalid UserDefinedFieldGUID", _UDFGUID);
                        }
                    }

                    // Options are loaded here only when the record was found and its type is
                    // DROPDOWNLIST; otherwise an existing collection is left untouched.
                    if (found && _UDFObjectTypeID == UDFObjectType.DROPDOWNLIST)
                    {
                        _userDefinedFieldValues = new UserDefinedFieldValues();
                        _userDefinedFieldValues.Load(this.UDFGUID);
                    }

                    _Changed = false;
                }
                finally
                {
                    // The loaded table is disposed in every case, including when RecordNotFound is
                    // thrown.
                    if (dt != null)
                    {
                        dt.Dispose();
                        dt = null;
                    }
                }
            }

            return found;
        }

        /// <summary>
        /// Load the udf information from the SQL database into the UDF class
        /// </summary>
        public void Load(Guid UDFGUID)
        {
            // Clear runs before the GUID is set, so a failed or empty load leaves default values
            // rather than those of the previously loaded field.
            Clear();
            _UDFGUID = UDFGUID;
            this.Load();
        }

        /// <summary>
        /// Load a UDF from its Display Name unique field
        /// </summary>
        /// <param name="UDFEntityTypeID">The type of item this UDF is for (timecards, time, etc..)</param>
        /// <param name="UDFGroupGUID">The GUID of the UDF group that this UDF field belongs to</param>
        /// <param name="ThrowRecordNotFoundException">bool to throw this error or not.  If not,
        /// then the database record is found, its values are loaded into the local properties
        /// for the udf class/returned as true, otherwise the record is not found and returns false</param>
        public void LoadByDisplayName(string DisplayName, UDFEntityType UDFEntityTypeID, Guid UDFGroupGUID, bool ThrowRecordNotFoundException)
        {
            Clear();
            garsaTra.DataLayer.UserDefinedFields db = new garsaTra.DataLayer.UserDefinedFields();
            garsaTra.DataLayer.udfDataSet.UDFDataTable dt = null;

            try
            {
                // Lookup is by display name within one entity type and one group; only the first
                // match is converted, and unlike Load this path does not load dropdown options.
                dt = db.LoadByDisplayName(DisplayName, (int)UDFEntityTypeID, UDFGroupGUID);

                if (dt != null && dt.Count > 0)
                {
                    ConvertFrom(dt[0]);
                }
                else
                {
                    if (ThrowRecordNotFoundException)
                    {
                        throw new Common.RecordNotFound("Invalid UserDefinedFieldGUID", _UDFGUID);
                    }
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
        #endregion

        #region IDisposable Members
        public void Dispose()
        {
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
                return _DisplayName;
            }
        }

        /// <summary>
        /// GUID reads and writes _UDFGUID directly, bypassing the edit flag that the UDFGUID
        /// property raises.
        /// </summary>
        public Guid GUID
        {
            get
            {
                return _UDFGUID;
            }
            set
            {
                _UDFGUID = value;
            }
        }
        #endregion
    }

} // end namespace garsaTra
