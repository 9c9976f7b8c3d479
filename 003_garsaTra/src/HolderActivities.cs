/*
 * Keeps a table of device-holder activity rows for one holder GUID, loaded through
 * DeviceHolderActivities and written back by Update. Add builds a new assigned activity: it first
 * resolves a keytab or clock serial number to a device GUID, creating the device when it does not
 * exist yet, and then imports the converted row into the table. ImportRow and Add create an empty
 * table when needed, so rows can be gathered before any Load.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using garsaTra.DataLayer;
using garsaTra.Common;

namespace garsaTra
{
    public class HolderActivities : IDataModifiable, IDisposable
    {
        #region Constructor

        public HolderActivities()
        {

        }

        /// <summary>
        /// Loads at once, so constructing with a GUID goes to the data layer.
        /// </summary>
        public HolderActivities(Guid HolderGUID)
        {
            m_guidHolderGUID = HolderGUID;
            Load();
        }

        #endregion

        #region Private Variables

        private garsaTraDataSet.DeviceHolderActivityDataTable m_dtDeviceHolderActivity;
        private Guid m_guidHolderGUID = Guid.Empty;

        #endregion

        #region Public Properties

        public Guid HolderGUID
        {
            get { return m_guidHolderGUID; }
            set { m_guidHolderGUID = value; }
        }


        public garsaTraDataSet.DeviceHolderActivityDataTable Items
        {
            get
            {
                return m_dtDeviceHolderActivity;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Resets the holder to Guid.Empty and empties the rows but keeps the table object.
        /// </summary>
        public void Clear()
        {
            m_guidHolderGUID = Guid.Empty;

            if (m_dtDeviceHolderActivity != null)
                m_dtDeviceHolderActivity.Clear();
        }

        public bool Changed
        {
            get { return false; }
        }

        public void Add()
        {

        }

        public System.Data.DataRow DataRow
        {
            get { return null; }
        }

        /// <summary>
        /// DataTable.ImportRow copies the row with its values and row state, so the source row
        /// stays in its own table.
        /// </summary>
        public void ImportRow(DataRow dr)
        {
            if (m_dtDeviceHolderActivity == null)
            {
                m_dtDeviceHolderActivity = DeviceHolderActivities.NewDataTable();
            }

            m_dtDeviceHolderActivity.ImportRow(dr);
        }

        public void Add(HolderType hType, Guid HolderGUID, DeviceType dType, string DeviceSerialNumber, Guid ActivityGUID, DateTime IssuedDate)
        {
            // Shorthand that passes "Reassigned" as the last argument.
            this.Add(hType, HolderGUID, dType, DeviceSerialNumber, ActivityGUID, IssuedDate, "Reassigned");
        }

        public void Add(HolderType hType, Guid HolderGUID, DeviceType dType, string DeviceSerialNumber, Guid ActivityGUID, DateTime IssuedDate, String Reassigned)
        {
            HolderActivity aHolderActivity = new HolderActivity();

            try
            {
                // Each call makes a new activity GUID, so adding the same device twice gives two
                // rows.
                aHolderActivity.DeviceHolderActivityGUID = Guid.NewGuid();
                aHolderActivity.ActivityGUID = ActivityGUID;
                aHolderActivity.HolderType = hType;
                aHolderActivity.HolderGUID = HolderGUID;
                aHolderActivity.DeviceType = dType;
                aHolderActivity.IssuedDate = IssuedDate;
                aHolderActivity.Status = HolderStatusType.Assigned;

                // Only the keytab and clock cases look up a device; any other device type skips
                // the lookup and leaves DeviceGUID unset here.
                switch (dType)
                {
                    case DeviceType.Keytab:
                        {
                            Keytab keytab = new Keytab();

                            try
                            {
                                keytab.SerialNumber = DeviceSerialNumber;
                                keytab.TypeID = KeytabType.Standard;

                                // An unknown serial number is added as a new standard keytab; a
                                // known one is loaded instead of being added again.
                                if (!keytab.Exists())
                                {
                                    keytab.Add();
                                }
                                else
                                {
                                    keytab.Load();
                                }

                                aHolderActivity.DeviceGUID = keytab.GUID;
                            }
                            finally
                            {
                                // Runs even when Exists, Add or Load throws, so the keytab is
                                // disposed on every path.
                                keytab.Dispose();
                                keytab = null;
                            }
                        }
                        break;

                    case DeviceType.Clock:
                        {
                            Clock clock = new Clock();

                            try
                            {
                                clock.SerialNumber = DeviceSerialNumber;
                                clock.TypeID = ClockType.Time;
                                // Serial numbers starting with "51" are typed as extended time
                                // clocks and all others as plain time clocks. The type is set
                                // before Exists, so a newly added clock carries it.
                                if (clock.SerialNumber.StartsWith("51"))
                                    clock.TypeID = ClockType.TimeExtended;

                                if (!clock.Exists())
                                {
                                    clock.Add();
                                }
                                else
                                {
                                    clock.Load();
                                }

                                aHolderActivity.DeviceGUID = clock.GUID;
                            }
                            finally
                            {
                                clock.Dispose();
                                clock = null;
                            }
                        }
                        break;
                }

                if (m_dtDeviceHolderActivity == null)
                {
                    m_dtDeviceHolderActivity = DeviceHolderActivities.NewDataTable();
                }

                // Copies the activity's converted row into the table; the activity object itself
                // is disposed in the finally block right after.
                m_dtDeviceHolderActivity.ImportRow(aHolderActivity.ConvertToDeviceHolderActivityRow());
            }
            finally
            {
                aHolderActivity.Dispose();
                aHolderActivity = null;
            }
        }

        public void Update()
        {
            using (DeviceHolderActivities dha = new DeviceHolderActivities())
            {
                // Sends the whole table, including rows added through Add or ImportRow, with
                // whatever row state they carry.
                dha.Update(m_dtDeviceHolderActivity);
            }
        }

        public void Delete()
        {

        }

        /// <summary>
        /// Replaces any held table with the activities for the current HolderGUID, disposing the
        /// old table first.
        /// </summary>
        public void Load()
        {
            using (DeviceHolderActivities dha = new DeviceHolderActivities())
            {
                if (m_dtDeviceHolderActivity != null)
                {
                    this.m_dtDeviceHolderActivity.Dispose();
                    m_dtDeviceHolderActivity = null;
                }
                
                m_dtDeviceHolderActivity = dha.LoadByHolderGUID(UserSettings.LastNameFirst, m_guidHolderGUID, true);
            }
        }

        public void Load(Guid HolderGUID)
        {
            // Sets the holder first because the parameterless Load reads it.
            m_guidHolderGUID = HolderGUID;
            Load();
        }

        public System.Data.DataTable DataTable
        {
            get
            {
                return this.Items;
            }
        }

        public void Dispose()
        {
            if (this.m_dtDeviceHolderActivity != null)
            {
                this.m_dtDeviceHolderActivity.Dispose();
                this.m_dtDeviceHolderActivity = null;
            }
        }

        #endregion
    }
}
