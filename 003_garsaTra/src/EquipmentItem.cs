/*
 * Represents one equipment record as an editable object that tracks whether it has changed and
 * saves itself through the data layer. Property setters trim strings and set the changed flag only
 * when Validation reports a different value. Load reads a row by GUID and copies it in through
 * ConvertFrom, while the implicit operators build a typed EquipmentRow for the data layer. The
 * category and the image collection load lazily on first access and are saved alongside the main
 * record, and an optional GUIDUpdated callback hears about GUID changes.
 */
using System;
using System.Data;
using garsaTra.Common;
using garsaTra.DataLayer;
using garsaTra.Logging;
using garsaTraDataLayer = garsaTra.DataLayer;

namespace garsaTra
{
    public class EquipmentItem : IDataModifiable, IDisplay
    {
        public EquipmentItem()
        { }

        /// <summary>
        /// Loads at once, so this constructor throws RecordNotFound when the GUID is Guid.Empty or
        /// no row matches it.
        /// </summary>
        public EquipmentItem(Guid EquipmentGUID)
        {
            this._equipmentGUID = EquipmentGUID;

            this.Load();
        }

        public override string ToString()
        {
            return this.Name;
        }
        
        public GUIDUpdated GUIDUpdated
        {
            set { this._guidUpdated = value; }
        }

        private string _alternateID = string.Empty;
        private bool _changed;
        private Category _category;
        private string _description = string.Empty;
        /// <summary>
        /// Starts as a fresh GUID so a new item has an identity before Add; Clear sets it to
        /// Guid.Empty, and Add then makes a new one.
        /// </summary>
        private Guid _equipmentGUID = Guid.NewGuid();
        private string _equipmentNumber = string.Empty;
        private Guid _equipmentTypeGUID = Guid.Empty;
        private EquipmentItemImages _equipmentItemImages;
        private GUIDUpdated _guidUpdated;
        private string _name = string.Empty;
        private string _notes = string.Empty;
        private decimal _rate;
        private Guid _siteGUID = Guid.Empty;
        /// <summary>
        /// A new item starts with status 1; Display treats only 0 as inactive.
        /// </summary>
        private short _status = 1;

        #region IDataModifiable Members

        public bool Changed
        {
            get { return this._changed; }
            set { this._changed = value; }
        }

        #endregion

        public Category Category
        {
            get
            {
                // The category is created once and filled from the store by this item's GUID. When
                // no category exists, the RecordNotFound is logged and an empty category is kept,
                // so callers always get an object rather than null. The cached category is not
                // reloaded if the GUID changes later, until Clear or a save drops it.
                if (this._category == null)
                {
                    this._category = new Category();
                    try
                    {
                        this.Category.LoadByHolderGUID(this._equipmentGUID);
                    }
                    catch (RecordNotFound ex)
                    {
                        this.Category.Clear();
                        Log.Information(ex.Message);
                    }
                }
                return this._category;
            }
        }

        public Guid EquipmentGUID
        {
            get { return this._equipmentGUID; }
            set
            {
                if (Validation.IsPropertyChanged(this._equipmentGUID, value))
                {
                    this._changed = true;
                    this._equipmentGUID = value;
                }
            }
        }

        public string EquipmentNumber
        {
            get { return this._equipmentNumber; }
            set
            {
                // The stored value is trimmed, so setting "  Pump 3 " stores "Pump 3" and marks
                // the item changed.
                if (Validation.IsPropertyChanged(this._equipmentNumber, value, true))
                {
                    this._changed = true;
                    this._equipmentNumber = value.Trim();
                }
            }
        }

        public string Name
        {
            get { return this._name; }
            set
            {
                if (Validation.IsPropertyChanged(this._name, value, true))
                {
                    this._changed = true;
                    this._name = value.Trim();
                }
            }
        }

        public string Description
        {
            get { return this._description; }
            set
            {
                if (Validation.IsPropertyChanged(this._description, value, true))
                {
                    this._changed = true;
                    this._description = value.Trim();
                }
            }
        }

        public string Notes
        {
            get { return this._notes; }
            set
            {
                if (Validation.IsPropertyChanged(this._notes, value, true))
                {
                    this._changed = true;
                    this._notes = value.Trim();
                }
            }
        }

        public Guid EquipmentTypeGUID
        {
            get { return this._equipmentTypeGUID; }
            set
            {
                if (Validation.IsPropertyChanged(this._equipmentTypeGUID, value))
                {
                    this._changed = true;
                    this._equipmentTypeGUID = value;
                }
            }
        }

        public string AlternateID
        {
            get { return this._alternateID; }
            set
            {
                if (Validation.IsPropertyChanged(this._alternateID, value, true))
                {
                    this._changed = true;
                    this._alternateID = value.Trim();
                }
            }
        }

        public decimal Rate
        {
            get { return this._rate; }
            set
            {
                if (Validation.IsPropertyChanged(this._rate, value))
                {
                    this._changed = true;
                    this._rate = value;
                }
            }
        }

        public Guid SiteGUID
        {
            get { return this._siteGUID; }
            set
            {
                if (Validation.IsPropertyChanged(this._siteGUID, value))
                {
                    this._changed = true;
                    this._siteGUID = value;
                }
            }
        }

        public short Status
        {
            get { return this._status; }
            set
            {
                if (Validation.IsPropertyChanged(this._status, value))
                {
                    this._changed = true;
                    this._status = value;
                }
            }
        }        
        
        public EquipmentItemImages EquipmentItemImages
        {
            get
            {
                // The image collection is built and loaded for the current GUID on first access;
                // an empty GUID yields an empty image table.
                if (this._equipmentItemImages == null)
                {
                    this._equipmentItemImages = new EquipmentItemImages(this._equipmentGUID);
                    this._equipmentItemImages.Load(this._equipmentGUID);
                }

                return this._equipmentItemImages;
            }
        }

        #region IData Members

        /// <summary>
        /// Resets every field to its empty default, leaving the GUID as Guid.Empty rather than a
        /// new one. The cached category and images are cleared and dropped so their next access
        /// reloads them. The changed flag is left as it is.
        /// </summary>
        public void Clear()
        {
            if (this._category != null)
            {
                this._category.Clear();
                this._category = null;
            }

            if (this._equipmentItemImages != null)
            {
                this._equipmentItemImages.Clear();
                this._equipmentItemImages = null;
            }

            this._equipmentGUID = Guid.Empty;
            this._equipmentNumber = string.Empty;
            this._name = string.Empty;
            this._description = string.Empty;
            this._notes = string.Empty;
            this._equipmentTypeGUID = Guid.Empty;
            this._alternateID = string.Empty;
            this._rate = 0;
            this._siteGUID = Guid.Empty;
            this._status = 1;
        }

        /// <summary>
        /// Gives the same row as the EquipmentRow operator; the DataRow property returns its
        /// result.
        /// </summary>
        public static implicit operator DataRow(EquipmentItem e)
        {
            return ConvertToEquipmentRow(e);
        }

        #endregion

        #region Conversion operators

        public static implicit operator EquipmentItem(garsaTraDataSet.EquipmentRow er)
        {
            EquipmentItem item = new EquipmentItem();
            item.ConvertFrom(er);
            return item;
        }

        public static implicit operator garsaTraDataSet.EquipmentRow(EquipmentItem e)
        {
            return ConvertToEquipmentRow(e);
        }

        /// <summary>
        /// The callback fires before Clear while the old GUID is still held, and only when the
        /// row's GUID differs from it. Nullable columns map to empty strings or Guid.Empty. Fields
        /// are written directly, so loading does not set the changed flag.
        /// </summary>
        internal void ConvertFrom(garsaTraDataSet.EquipmentRow drEquipment)
        {
            if (drEquipment.EquipmentGUID != this._equipmentGUID && this._guidUpdated != null)
                this._guidUpdated(drEquipment.EquipmentGUID);

            // Clearing also drops the cached category and images, so they reload for the incoming
            // GUID.
            this.Clear();

            this._equipmentGUID = drEquipment.EquipmentGUID;
            this._equipmentNumber = drEquipment.EquipmentNumber;
            this._name = drEquipment.Name;
            this._description = drEquipment.IsDescriptionNull() ? string.Empty : drEquipment.Description;
            this._notes = drEquipment.IsNotesNull() ? string.Empty : drEquipment.Notes;
            this._equipmentTypeGUID = drEquipment.IsEquipmentTypeGUIDNull() ? Guid.Empty : drEquipment.EquipmentTypeGUID;
            this._alternateID = drEquipment.AlternateID;
            this._rate = drEquipment.Rate;
            // The site GUID is held as text in the row and parsed back into a Guid here.
            this._siteGUID = drEquipment.IsSiteGUIDNull() ? Guid.Empty : new Guid(drEquipment.SiteGUID);
            this._status = drEquipment.Status;
        }

        /// <summary>
        /// Builds a row in a new table from the data layer, passing the site GUID as text, the
        /// logged-in user, device type and device name from UserContext, and the category
        /// description. Reading e.Category here loads the category if it is not yet cached.
        /// </summary>
        static garsaTraDataSet.EquipmentRow ConvertToEquipmentRow(EquipmentItem e)
        {
            using (garsaTraDataSet.EquipmentDataTable table = garsaTraDataLayer.Equipment.NewDataTable())
            {
                garsaTraDataSet.EquipmentRow er;
                try
                {
                    er = table.AddEquipmentRow(e.EquipmentGUID,
                                               e.EquipmentNumber,
                                               e.Name,
                                               e.Description,
                                               e.Notes,
                                               e.EquipmentTypeGUID,
                                               e.AlternateID,
                                               e.Rate,
                                               e.SiteGUID.ToString(),
                                               e.Status,
                                               false,
                                               false,
                                               Guid.Empty,
                                               UserContext.LoggedInUser,
                                               (short)UserContext.DeviceType,
                                               UserContext.DeviceName,
                                               e.Category.Description);

                    // The row is created with the raw values first, and empty GUIDs are then
                    // replaced with DBNull in the nullable columns. For example, an item with no
                    // site stores DBNull in SiteGUID.
                    if (UserContext.LoggedInUser == Guid.Empty)
                        er["ByGUID"] = DBNull.Value;
                    if (e.SiteGUID == Guid.Empty)
                        er["SiteGUID"] = DBNull.Value;
                    if (e.EquipmentTypeGUID == Guid.Empty)
                        er["EquipmentTypeGUID"] = DBNull.Value;
                }
                catch (Exception ex)
                {
                    // The failure is logged and then thrown again to the caller.
                    Log.Warning(ex.Message);
                    throw ex;
                }
                return er;
            }
        }
        #endregion

        #region IDataModifiable Members

        /// <summary>
        /// Add makes sure the item has a GUID, inserts the record, and only then reports the GUID
        /// and saves the category and images, so both attach to the stored GUID.
        /// </summary>
        public void Add()
        {
            if (this._equipmentGUID == Guid.Empty)
                this._equipmentGUID = Guid.NewGuid();

            garsaTraDataLayer.EquipmentItem ei = new garsaTraDataLayer.EquipmentItem();
            ei.Add(this);

            if (this._guidUpdated != null)
                this._guidUpdated(this._equipmentGUID);

            if (this._category != null && this._category.Changed)
            {
                // After the category is assigned, it is disposed and dropped, so the next read of
                // Category reloads it from the store.
                this._category.AssignToHolder(this._equipmentGUID);
                this._category.Dispose();
                this._category = null;
            }

            if (this._equipmentItemImages != null && this._equipmentItemImages.Changed)
            {
                // The images take the item's GUID before saving, because their Update requires a
                // non-empty GUID.
                this._equipmentItemImages.EquipmentGUID = this._equipmentGUID;
                this._equipmentItemImages.Update();
            }

            ei = null;
            this._changed = false;
        }

        /// <summary>
        /// Update saves a changed category before the main record. Because the category is dropped
        /// here, the later conversion of this item to a row reloads it from the store for its
        /// description.
        /// </summary>
        public void Update()
        {
            if (this._category != null && this._category.Changed)
            {
                this._category.AssignToHolder(this._equipmentGUID);
                this._category.Dispose();
                this._category = null;
            }

            garsaTraDataLayer.EquipmentItem ei = new garsaTraDataLayer.EquipmentItem();
            ei.Update(this);
            ei = null;

            if (this._equipmentItemImages != null && this._equipmentItemImages.Changed)
            {
                this._equipmentItemImages.EquipmentGUID = this._equipmentGUID;
                this._equipmentItemImages.Update();
            }

            this._changed = false;
        }

        /// <summary>
        /// After the delete, the item is cleared, leaving its GUID as Guid.Empty, so a later Add
        /// stores it under a new GUID.
        /// </summary>
        public void Delete()
        {
            garsaTraDataLayer.EquipmentItem ei = new garsaTraDataLayer.EquipmentItem();
            ei.Delete(this._equipmentGUID);
            ei = null;

            this._changed = false;
            this.Clear();
        }

        public DataRow DataRow
        {
            get { return this; }
        }

        public DataTable DataTable
        {
            get { return null; }
        }

        /// <summary>
        /// Needs a non-empty GUID and uses only the first returned row. The table and data-layer
        /// object are disposed in the finally block even when RecordNotFound is thrown. The changed
        /// flag is reset only after a successful load.
        /// </summary>
        public void Load()
        {
            if (this._equipmentGUID == Guid.Empty)
                throw new RecordNotFound("No EquipmentGUID was specified", this._equipmentGUID);

            garsaTraDataSet.EquipmentDataTable dtEquipment = null;
            garsaTraDataLayer.Equipment eq = null;
            try
            {
                eq = new garsaTraDataLayer.Equipment();
                dtEquipment = eq.Load(this._equipmentGUID);

                if (dtEquipment.Rows.Count > 0)
                {
                    garsaTraDataSet.EquipmentRow er = (garsaTraDataSet.EquipmentRow)dtEquipment.Rows[0];

                    this.ConvertFrom(er);

                    er = null;
                }
                else
                    throw new RecordNotFound("Equipment not found", this._equipmentGUID);

                this._changed = false;
            }
            finally
            {
                if (dtEquipment != null)
                {
                    dtEquipment.Dispose();
                    dtEquipment = null;
                }

                if (eq != null)
                {
                    eq.Dispose();
                    eq = null;
                }
            }
        }

        /// <summary>
        /// Clearing first removes values and cached children left from any earlier record.
        /// </summary>
        public void Load(Guid EquipmentGUID)
        {
            this.Clear();
            this._equipmentGUID = EquipmentGUID;

            this.Load();
        }

        /// <summary>
        /// Looks the item up by the field chosen by the load type, then loads it by its GUID through
        /// Load(), which throws RecordNotFound when nothing matched.
        /// </summary>
        public void Load(garsaTraDataLayer.Equipment.EquipmentLoadTypes equipmentLoadType, string value)
        {
            // The chosen field is set on the cleared item, and the matching row later overwrites
            // it. When nothing matches, the GUID stays Guid.Empty after Clear, so Load() throws
            // with "No EquipmentGUID was specified".
            this.Clear();
            switch (equipmentLoadType)
            {
                case garsaTraDataLayer.Equipment.EquipmentLoadTypes.Name:
                    this._name = value;
                    break;
                case garsaTraDataLayer.Equipment.EquipmentLoadTypes.EquipmentNumber:
                    this._equipmentNumber = value;
                    break;
                case garsaTraDataLayer.Equipment.EquipmentLoadTypes.Description:
                    this._description = value;
                    break;
                case garsaTraDataLayer.Equipment.EquipmentLoadTypes.None:
                    throw new ArgumentException("'None' is not valid as an equipment load type.");
                default:
                    throw new ArgumentException(string.Format("Unexpected equipment load type '{0}'.", equipmentLoadType));
            }

            using (garsaTraDataLayer.Equipment eq = new garsaTraDataLayer.Equipment())
            using (garsaTraDataSet.EquipmentDataTable dtEquipment = eq.Load(equipmentLoadType, value))
            {
                // With several matching rows, only the first row's GUID is used.
                if (dtEquipment.Rows.Count > 0)
                    this._equipmentGUID = ((garsaTraDataSet.EquipmentRow)dtEquipment.Rows[0]).EquipmentGUID;
            }

            this.Load();
        }
        
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Releases only the cached category and images; the scalar fields keep their values.
        /// </summary>
        public void Dispose()
        {
            if (this._category != null)
            {
                this._category.Dispose();
                this._category = null;
            }

            if (this._equipmentItemImages != null)
            {
                this._equipmentItemImages.Dispose();
                this._equipmentItemImages = null;
            }
        }

        #endregion

        #region IDisplay Members

        public string Display
        {
            get
            {
                // Status 0 gives "Inactive"; any other value, such as the default 1, gives an
                // empty string.
                return (this._status == 0 ? "Inactive" : string.Empty);
            }
        }

        /// <summary>
        /// Reads and writes the same field as EquipmentGUID, with the same change tracking.
        /// </summary>
        public Guid GUID
        {
            get { return this.EquipmentGUID; }
            set
            {
                if (Validation.IsPropertyChanged(this._equipmentGUID, value))
                {
                    this._changed = true;
                    this._equipmentGUID = value;
                }
            }
        }

        #endregion
    }
}
