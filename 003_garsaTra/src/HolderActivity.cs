/*
 * Holds one device-holder activity record in memory, loads it from and writes it to a
 * DeviceHolderActivityRow through the data layer, and tracks unsaved edits. Property setters raise
 * the Changed flag. Clear, Add and Update lower it. ConvertFrom fills the fields from a row and
 * ConvertToDeviceHolderActivityRow builds a fresh row from them; every save and the DataRow
 * property go through the latter. The Add overloads that take a device first find or create the
 * Keytab or Clock by serial number. They then fall through to the parameterless Add, which marks
 * the record NEW, assigns a GUID if none is set and writes the row.
 */
using System;

namespace garsaTra
{
    public class HolderActivity : garsaTra.DataLayer.IDataModifiable
    {
        public HolderActivity()
        {
        }

        #region Loadable Class Implementation

        #region Private Data

        /// <summary>
        /// Each default here matches what Clear restores, so a new object and a cleared one look
        /// the same; DateTime(0) is zero ticks, equal to DateTime.MinValue.
        /// </summary>
        private Guid m_guidDeviceHolderActivityGUID = Guid.Empty;
        private Guid m_guidDeviceGUID = Guid.Empty;
        private garsaTra.Common.DeviceType m_dtDeviceType = garsaTra.Common.DeviceType.KEYTAB;
        /// <summary>
        /// No property exposes the serial number; only ConvertFrom sets it, and it is written back
        /// out with the row.
        /// </summary>
        private string m_strDeviceSerialNumber = "";
        private Guid m_guidHolderGUID = Guid.Empty;
        private garsaTra.Common.HolderType m_htHolderType = garsaTra.Common.HolderType.EMPLOYEE;
        private Guid m_guidActivityGUID = Guid.Empty;
        private DateTime m_dtIssuedDate = new DateTime(0);
        private DateTime m_dtReturnedDate = new DateTime(0);
        private string m_strReturnCode = "";
        private short m_sStatus = 0;

        /// <summary>
        /// Set by any property setter whose new value differs from the old one; Clear, Add and
        /// Update reset it, while ConvertFrom leaves it false because it assigns the fields
        /// directly.
        /// </summary>
        private bool m_blnChanged = false;

        #endregion

        #region Properties

        public bool Changed
        {
            get { return m_blnChanged; }
        }

        public Guid DeviceHolderActivityGUID
        {
            get { return m_guidDeviceHolderActivityGUID; }
            set
            {
                // The comparison comes before the assignment, so setting a property to its current
                // value does not mark the record as changed.
                if (m_guidDeviceHolderActivityGUID != value) m_blnChanged = true;
                m_guidDeviceHolderActivityGUID = value;
            }
        }

        public Guid DeviceGUID
        {
            get { return m_guidDeviceGUID; }
            set { if (m_guidDeviceGUID != value) m_blnChanged = true; m_guidDeviceGUID = value; }
        }

        public garsaTra.Common.DeviceType DeviceType
        {
            get { return m_dtDeviceType; }
            set { if (m_dtDeviceType != value) m_blnChanged = true; m_dtDeviceType = value; }
        }

        public Guid HolderGUID
        {
            get { return m_guidHolderGUID; }
            set { if (m_guidHolderGUID != value) m_blnChanged = true; m_guidHolderGUID = value; }
        }

        public garsaTra.Common.HolderType HolderType
        {
            get { return m_htHolderType; }
            set { if (m_htHolderType != value) m_blnChanged = true; m_htHolderType = value; }
        }

        public Guid ActivityGUID
        {
            get { return m_guidActivityGUID; }
            set { if (m_guidActivityGUID != value) m_blnChanged = true; m_guidActivityGUID = value; }
        }

        public DateTime IssuedDate
        {
            get { return m_dtIssuedDate; }
            set { if (m_dtIssuedDate != value) m_blnChanged = true; m_dtIssuedDate = value; }
        }

        public DateTime ReturnedDate
        {
            get { return m_dtReturnedDate; }
            set { if (m_dtReturnedDate != value) m_blnChanged = true; m_dtReturnedDate = value; }
        }

        public string ReturnCode
        {
            get { return m_strReturnCode; }
            set { if (m_strReturnCode != value) m_blnChanged = true; m_strReturnCode = value; }
        }

        public short Status
        {
            get { return m_sStatus; }
            set { if (m_sStatus != value) m_blnChanged = true; m_sStatus = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Assigns fields rather than properties so that clearing never raises Changed; it also
        /// zeroes the two type IDs declared below.
        /// </summary>
        public void Clear()
        {
            this.m_guidDeviceHolderActivityGUID = Guid.Empty;
            this.m_guidDeviceGUID = Guid.Empty;
            this.m_dtDeviceType = garsaTra.Common.DeviceType.KEYTAB;
            this.m_strDeviceSerialNumber = "";
            this.m_guidHolderGUID = Guid.Empty;
            this.m_htHolderType = garsaTra.Common.HolderType.EMPLOYEE;
            this.m_guidActivityGUID = Guid.Empty;
            this.m_dtIssuedDate = new DateTime(0);
            this.m_dtReturnedDate = new DateTime(0);
            this.m_strReturnCode = "";
            this.m_sStatus = 0;

            this.m_blnChanged = false;
            this._deviceTypeID = 0;
            this._activityTypeID = 0;
        }

        /// <summary>
        /// These two IDs have no property; ConvertFrom fills them and the row builder writes them
        /// back, so a record created through Add without a prior load saves them as 0.
        /// </summary>
        private short _deviceTypeID = 0;
        private short _activityTypeID = 0;
        public void ConvertFrom(garsaTra.DataLayer.garsaTraDataSet.DeviceHolderActivityRow drDHA)
        {
            // Clearing first means no value left over from an earlier record survives into this
            // one.
            Clear();

            this.m_guidDeviceHolderActivityGUID = new Guid(drDHA.DeviceHolderActivityGUID);
            this.m_guidDeviceGUID = new Guid(drDHA.DeviceGUID);
            // Only "K" maps to KEYTAB; any other code, including an empty one, becomes CLOCK.
            this.m_dtDeviceType = drDHA.DeviceType == "K" ? garsaTra.Common.DeviceType.KEYTAB : garsaTra.Common.DeviceType.CLOCK;
            this.m_strDeviceSerialNumber = drDHA.DeviceSerialNumber;
            this.m_guidHolderGUID = new Guid(drDHA.HolderGUID);
            this.m_htHolderType = drDHA.HolderType == "E" ? garsaTra.Common.HolderType.EMPLOYEE : garsaTra.Common.HolderType.CONTACT;
            this.m_guidActivityGUID = new Guid(drDHA.ActivityGUID);
            this.m_dtIssuedDate = drDHA.IssuedDate;
            // The raw value from the column indexer, which may be DBNull, goes through
            // DBToDateTime instead of the typed property.
            this.m_dtReturnedDate = Common.Database.DBToDateTime(drDHA["ReturnedDate"]);
            this.m_strReturnCode = drDHA.ReturnCode;
            this.m_sStatus = drDHA.Status;
            _deviceTypeID = drDHA.DeviceTypeID;
            _activityTypeID = drDHA.ActivityTypeID;
        }
        public garsaTra.DataLayer.garsaTraDataSet.DeviceHolderActivityRow ConvertToDeviceHolderActivityRow()
        {
            // Each call creates a new table and a new row, so changing the returned row does not
            // touch this object.
            using (garsaTra.DataLayer.garsaTraDataSet.DeviceHolderActivityDataTable dt = garsaTra.DataLayer.DeviceHolderActivities.NewDataTable())
            {
                garsaTra.DataLayer.garsaTraDataSet.DeviceHolderActivityRow drDHA = null;

                try
                {
                    // Types are stored as the first letter of the enum name: KEYTAB gives "K",
                    // CLOCK gives "C", EMPLOYEE gives "E" and CONTACT gives "C", which ConvertFrom
                    // reads back the same way. The three empty strings are the holder name and the
                    // activity type and description, which the overload below can fill.
                    drDHA = dt.AddDeviceHolderActivityRow(this.m_guidDeviceHolderActivityGUID.ToString(),
                        this.m_guidDeviceGUID.ToString(), this.m_dtDeviceType.ToString().Substring(0, 1), this.m_strDeviceSerialNumber,
                        this.m_guidHolderGUID.ToString(), this.m_htHolderType.ToString().Substring(0, 1), "",
                        this.m_guidActivityGUID.ToString(), "", "", this.m_dtIssuedDate, this.m_dtReturnedDate, this.m_strReturnCode,
                        this.m_sStatus, 0, new DateTime(0), false, _deviceTypeID, _activityTypeID, 0);

                    // Both date columns are overwritten with DateTimeToDB output after the row is
                    // added, so the database form of each date replaces the raw DateTime passed
                    // above.
                    drDHA["IssuedDate"] = garsaTra.Common.Database.DateTimeToDB(this.m_dtIssuedDate);
                    drDHA["ReturnedDate"] = garsaTra.Common.Database.DateTimeToDB(this.m_dtReturnedDate);
                }
                catch (Exception e)
                {
                    garsaTra.Logging.Log.Warning(e.Message);
                    throw e;
                }

                return drDHA;
            }
        }
        /// <summary>
        /// Builds the same row as the parameterless overload, then sets the three display columns
        /// that it leaves empty.
        /// </summary>
        public garsaTra.DataLayer.garsaTraDataSet.DeviceHolderActivityRow ConvertToDeviceHolderActivityRow(string HolderName, string ActivityType, string ActivityDescription)
        {
            garsaTra.DataLayer.garsaTraDataSet.DeviceHolderActivityRow dr = ConvertToDeviceHolderActivityRow();
            if (dr != null)
            {
                dr.HolderName = HolderName;
                dr.ActivityType = ActivityType;
                dr.ActivityDescription = ActivityDescription;
            }
            return dr;
        }

        public void Add()
        {
            // Status is always forced to NEW here, whatever the caller set beforehand.
            m_sStatus = (short)garsaTra.Common.RecordStatus.NEW;

            // A GUID that is already set is kept, so callers can choose the record's identity
            // before adding.
            if (this.m_guidDeviceHolderActivityGUID == Guid.Empty)
            {
                this.m_guidDeviceHolderActivityGUID = Guid.NewGuid();
            }

            garsaTra.DataLayer.DeviceHolderActivity dha = new garsaTra.DataLayer.DeviceHolderActivity();
            dha.Update(ConvertToDeviceHolderActivityRow());
            dha = null;

            this.m_blnChanged = false;
        }
        /// <summary>
        /// Going through the properties sets Changed, but the final Add call resets it once the row
        /// is written. The serial number is used only to find or create the device; the record
        /// keeps that device's GUID.
        /// </summary>
        public void Add(garsaTra.Common.HolderType hType, Guid HolderGUID, garsaTra.Common.DeviceType dType, string DeviceSerialNumber, Guid ActivityGUID, DateTime Issued)
        {
            Clear();
            this.ActivityGUID = ActivityGUID;
            this.HolderType = hType;
            this.HolderGUID = HolderGUID;
            this.DeviceType = dType;
            this.IssuedDate = Issued;
            this.Status = (short)garsaTra.Common.RecordStatus.NEW;

            switch (dType)
            {
                case garsaTra.Common.DeviceType.KEYTAB:
                    using (Keytab dev = new Keytab())
                    {
                        dev.SerialNumber = DeviceSerialNumber;
                        dev.TypeID = garsaTra.Common.KeytabType.SECURITY_KEYTAB;
                        // A known serial number loads the existing keytab so its GUID is reused;
                        // an unknown one is added first, so each serial maps to one device record.
                        if (!dev.Exists())
                        {
                            dev.Add();
                        }
                        else
                        {
                            dev.Load();
                        }
                        this.DeviceGUID = dev.GUID;
                    }
                    break;
                // Same find-or-create step for clocks, except that no keytab type is set; a
                // DeviceType outside these two cases leaves DeviceGUID empty.
                case garsaTra.Common.DeviceType.CLOCK:
                    using (Clock dev = new Clock())
                    {
                        dev.SerialNumber = DeviceSerialNumber;
                        if (!dev.Exists())
                        {
                            dev.Add();
                        }
                        else
                        {
                            dev.Load();
                        }
                        this.DeviceGUID = dev.GUID;
                    }
                    break;
            }

            Add();
        }

        /// <summary>
        /// Uses the current local time as the issued date.
        /// </summary>
        public void Add(garsaTra.Common.HolderType hType, Guid HolderGUID, garsaTra.Common.DeviceType dType, string DeviceSerialNumber, Guid ActivityGUID)
        {
            Add(hType, HolderGUID, dType, DeviceSerialNumber, ActivityGUID, DateTime.Now);
        }

        /// <summary>
        /// Writes the current fields with the status left as it is, unlike Add.
        /// </summary>
        public void Update()
        {
            garsaTra.DataLayer.DeviceHolderActivity dha = new garsaTra.DataLayer.DeviceHolderActivity();
            dha.Update(ConvertToDeviceHolderActivityRow());
            dha = null;
            this.m_blnChanged = false;
        }

        public void Delete()
        {

        }

        #region Load
        /// <summary>
        /// Each read builds a new row from the current fields.
        /// </summary>
        public System.Data.DataRow DataRow
        {
            get { return ConvertToDeviceHolderActivityRow(); }
        }
        /// <summary>
        /// A null table does nothing, so the object keeps whatever it held. An empty table throws
        /// RecordNotFound, which is logged and rethrown. Otherwise only the first row is used. In
        /// every case where a table is given, it is disposed here.
        /// </summary>
        private void ProcessDataTable(garsaTra.DataLayer.garsaTraDataSet.DeviceHolderActivityDataTable dt)
        {
            if (dt != null)
            {
                try
                {
                    if (dt.Rows.Count > 0)
                    {
                        garsaTra.DataLayer.garsaTraDataSet.DeviceHolderActivityRow dr = (garsaTra.DataLayer.garsaTraDataSet.DeviceHolderActivityRow)dt.Rows[0];

                        ConvertFrom(dr);
                    }
                    else
                    {
                        throw new garsaTra.Common.RecordNotFound("Record was not found.", "");
                    }
                }
                catch (Exception e)
                {
                    garsaTra.Logging.Log.Warning(e.Message);
                    throw e;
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
        }
        public void Load()
        {
            using (garsaTra.DataLayer.DeviceHolderActivities dha = new garsaTra.DataLayer.DeviceHolderActivities())
            {
                garsaTra.DataLayer.garsaTraDataSet.DeviceHolderActivityDataTable dt = null;
                // With an empty GUID no query runs and ProcessDataTable receives null, so nothing
                // is loaded and nothing is thrown.
                if (this.m_guidDeviceHolderActivityGUID != Guid.Empty) dt = dha.Load(UserSettings.LastNameFirst, m_guidDeviceHolderActivityGUID);
                ProcessDataTable(dt);
            }
        }
        /// <summary>
        /// After a failed lookup the object stays cleared except for the GUID just assigned.
        /// </summary>
        public void Load(Guid DeviceHolderActivityGUID)
        {
            Clear();
            this.m_guidDeviceHolderActivityGUID = DeviceHolderActivityGUID;
            Load();
        }

        #endregion

        /// <summary>
        /// Uses only its arguments and ignores this object's fields.
        /// </summary>
        public bool AlreadyExists(Guid HolderGUID, Guid DeviceGUID, Guid ActivityGUID, DateTime IssuedDate)
        {
            garsaTra.DataLayer.DeviceHolderActivity dha = new garsaTra.DataLayer.DeviceHolderActivity();
            bool exists = dha.AlreadyExists(HolderGUID, DeviceGUID, ActivityGUID, IssuedDate);
            dha = null;
            return exists;
        }

        #endregion

        #endregion

        #region IData Members

        public System.Data.DataTable DataTable
        {
            get { return null; }
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            ;
        }

        #endregion
    }
}
