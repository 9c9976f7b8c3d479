/*
 * Represents one equipment type, with a description and a status, as an editable object that
 * tracks whether it has changed. Load finds the record by GUID or, when the GUID is empty, by
 * description, and copies the first row in through ConvertFrom. Add, Update and Delete each pass
 * the object to a short-lived data-layer object and reset the changed flag afterwards. The
 * implicit operators convert between this object and a typed EquipmentTypeRow.
 */
using System;
using System.Data;
using garsaTra.Common;
using garsaTra.DataLayer;
using garsaTra.Logging;
using garsaTraDataLayer = garsaTra.DataLayer;

namespace garsaTra
{
    public class EquipmentType : IDataModifiable, IDisplay
    {
        public EquipmentType()
        { }

        /// <summary>
        /// Loads at once and throws RecordNotFound when no row matches.
        /// </summary>
        public EquipmentType(Guid EquipmentTypeGUID)
        {
            this._equipmentTypeGUID = EquipmentTypeGUID;

            this.Load();
        }

        public override string ToString()
        {
            return this.Description;
        }

        public GUIDUpdated GUIDUpdated
        {
            set { this._guidUpdated = value; }
        }

        private bool _changed;
        private string _description = string.Empty;
        /// <summary>
        /// Starts as a fresh GUID, so a new object loads by GUID; after Clear the GUID is empty and
        /// Load looks the type up by description.
        /// </summary>
        private Guid _equipmentTypeGUID = Guid.NewGuid();
        private GUIDUpdated _guidUpdated;
        private short _status = 1;

        #region IDataModifiable Members

        public bool Changed
        {
            get { return this._changed; }
            set { this._changed = value; }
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

        #endregion

        /// <summary>
        /// Clear resets the values but not the changed flag, which ClearChanged resets.
        /// </summary>
        public void Clear()
        {
            this._equipmentTypeGUID = Guid.Empty;
            this._description = string.Empty;
            this._status = 1;
        }

        public void ClearChanged()
        {
            this._changed = false;
        }

        public static implicit operator DataRow(EquipmentType et)
        {
            return ConvertToEquipmentTypeRow(et);
        }

        #region Conversion operators

        public static implicit operator EquipmentType(garsaTraDataSet.EquipmentTypeRow etr)
        {
            EquipmentType item = new EquipmentType();
            item.ConvertFrom(etr);
            return item;
        }

        public static implicit operator garsaTraDataSet.EquipmentTypeRow(EquipmentType et)
        {
            return ConvertToEquipmentTypeRow(et);
        }

        /// <summary>
        /// The callback fires before Clear, and only when the row's GUID differs from the current
        /// one. Fields are written directly, so loading does not mark the object changed.
        /// </summary>
        internal void ConvertFrom(garsaTraDataSet.EquipmentTypeRow drEquipmentType)
        {
            if (drEquipmentType.EquipmentTypeGUID != this._equipmentTypeGUID && this._guidUpdated != null)
                this._guidUpdated(drEquipmentType.EquipmentTypeGUID);

            this.Clear();

            this._equipmentTypeGUID = drEquipmentType.EquipmentTypeGUID;
            this._description = drEquipmentType.Description;
            this._status = drEquipmentType.Status;
        }

        /// <summary>
        /// The row is added to a new table that is disposed before the row is returned. A failure
        /// is logged and thrown again.
        /// </summary>
        static garsaTraDataSet.EquipmentTypeRow ConvertToEquipmentTypeRow(EquipmentType et)
        {
            garsaTraDataSet.EquipmentTypeRow er = null;

            using (garsaTraDataSet.EquipmentTypeDataTable table = new garsaTraDataSet.EquipmentTypeDataTable())
            {
                try
                {
                    er = table.AddEquipmentTypeRow(et.EquipmentTypeGUID, et.Description, et.Status);
                }
                catch (Exception ex)
                {
                    Log.Warning(ex.Message);
                    throw ex;
                }
            }

            return er;
        }
        #endregion

        #region IDataModifiable Members

        /// <summary>
        /// Fills in a GUID if the object has none, then reports it through the callback after the
        /// insert.
        /// </summary>
        public void Add()
        {
            if (this._equipmentTypeGUID == Guid.Empty)
                this._equipmentTypeGUID = Guid.NewGuid();

            using (garsaTraDataLayer.EquipmentType et = new garsaTraDataLayer.EquipmentType())
            {
                et.Add(this);

                if (this._guidUpdated != null)
                    this._guidUpdated(this._equipmentTypeGUID);
            }

            this._changed = false;
        }

        public void Update()
        {
            using (garsaTraDataLayer.EquipmentType et = new garsaTraDataLayer.EquipmentType())
            {
                et.Update(this);
            }

            this._changed = false;
        }

        /// <summary>
        /// After the delete, the object is cleared, so its GUID becomes Guid.Empty and its
        /// description is blank.
        /// </summary>
        public void Delete()
        {
            using (garsaTraDataLayer.EquipmentType et = new garsaTraDataLayer.EquipmentType())
            {
                et.Delete(this._equipmentTypeGUID);
            }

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

        public void Load()
        {
            garsaTraDataSet.EquipmentTypeDataTable dtEquipmentType = null;

            garsaTraDataLayer.EquipmentTypes et = null;
            try
            {
                et = new garsaTraDataLayer.EquipmentTypes();
                // An empty GUID switches the lookup to the description. For example, Load("  Crane
                // ") clears the object, stores "Crane", and looks it up by that text.
                if (this._equipmentTypeGUID == Guid.Empty)
                {
                    dtEquipmentType = et.Load(this._description);
                }
                else
                {
                    dtEquipmentType = et.Load(this._equipmentTypeGUID);
                }

                // Only the first matching row is used; with no rows RecordNotFound is thrown, and
                // the finally block still disposes the table and data-layer object.
                if (dtEquipmentType.Rows.Count > 0)
                {
                    garsaTraDataSet.EquipmentTypeRow etr = (garsaTraDataSet.EquipmentTypeRow)dtEquipmentType.Rows[0];

                    this.ConvertFrom(etr);

                    etr = null;
                }
                else
                    throw new RecordNotFound("EquipmentType not found", this._equipmentTypeGUID);

                this._changed = false;
            }
            finally
            {
                if (dtEquipmentType != null)
                {
                    dtEquipmentType.Dispose();
                    dtEquipmentType = null;
                }

                if (et != null)
                {
                    et.Dispose();
                    et = null;
                }
            }
        }

        public void Load(Guid EquipmentTypeGUID)
        {
            this.Clear();
            this._equipmentTypeGUID = EquipmentTypeGUID;
            this.Load();
        }

        /// <summary>
        /// The description is trimmed before the lookup; a null argument throws a
        /// NullReferenceException at Trim.
        /// </summary>
        public void Load(string Description)
        {
            this.Clear();
            this._description = Description.Trim();
            this.Load();
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion

        #region IDisplay Members

        public string Display
        {
            get
            {
                // Status 0 gives "Inactive"; any other value gives an empty string.
                return (this._status == 0 ? "Inactive" : string.Empty);
            }
        }

        public Guid GUID
        {
            get { return this.EquipmentTypeGUID; }
            set
            {
                if (Validation.IsPropertyChanged(this._equipmentTypeGUID, value))
                {
                    this._changed = true;
                    this._equipmentTypeGUID = value;
                }
            }
        }

        #endregion
    }
}
