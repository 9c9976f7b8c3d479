/*
 * Holds one time record with an employee and a start and a stop point, each point having a site,
 * an activity, a date and location extras, and moves it between private fields and a typed data
 * row. Setters that compare old and new values raise a change flag. Before Update, Add or row
 * conversion pass the object on, NullOvertime reads that flag to reset the policy status and the
 * Regular, OT1 and OT2 totals. Related Employee, Site, Activity and RawEvents objects are built
 * lazily on first read, and their GUIDUpdated callbacks write back through the GUID setters. Load
 * fetches a row and ConvertFrom copies it in after Clear, which calls Dispose to drop every cached
 * object.
 */
using System;
using System.Data;
using garsaTra.Logging;
using garsaTra.Common;
using System.Xml;
using garsaTra.DataLayer;

namespace garsaTra
{
    #region TimeRecord

    /// <summary>
    /// Only the GUID, date, Comments, Reconciled, Status and type-ID setters raise _Changed, and
    /// only when the value differs. Regular, OT1, OT2, PolicyStatus, Exported and EquipmentName can
    /// be set without marking the record changed.
    /// </summary>
    public class TimeRecord : IDataModifiable
    {
        #region Local Variables

        private Guid _TimeRecordGUID = System.Guid.Empty;
        /// <summary>
        /// Clear resets this to 1, so a cleared record has the same value as a new one.
        /// </summary>
        private short _TimeRecordDateTypeID = 1;
        private Guid _EmployeeGUID = System.Guid.Empty;
        private Employee _Employee = null;

        private Guid _StartSiteGUID = System.Guid.Empty;
        private Site _StartSite = null;
        private Guid _StartActivityGUID = System.Guid.Empty;
        private Activity _StartActivity = null;
        /// <summary>
        /// DateTime with zero ticks marks an unset date. WorkDate and OrderDate test Ticks == 0 to
        /// fall back to the stop date.
        /// </summary>
        private DateTime _StartDate = new DateTime(0);
        /// <summary>
        /// Undefined is written to the row as DBNull. Assigning a different StartDate switches it
        /// to Calculated.
        /// </summary>
        private TimeRecordDateType _StartDateType = TimeRecordDateType.Undefined;

        private Guid _StopSiteGUID = System.Guid.Empty;
        private Site _StopSite = null;
        private Guid _StopActivityGUID = System.Guid.Empty;
        private Activity _StopActivity = null;
        private DateTime _StopDate = new DateTime(0);
        private TimeRecordDateType _StopDateType = TimeRecordDateType.Undefined;

        private string _Comments = String.Empty;
        private long _Reconciled = 0;
        private short _Status = 1;

        /// <summary>
        /// -1 is the value Clear and NullOvertime give Regular, OT1 and OT2. ConvertToTimeRecordRow
        /// passes it through Database.DecimalToDB.
        /// </summary>
        private decimal _Regular = -1;
        private decimal _OT1 = -1;
        private decimal _OT2 = -1;

        /// <summary>
        /// Reset to 0 together with the totals whenever the record has changed.
        /// </summary>
        private ulong _PolicyStatus = 0;

        private bool _exported = false;

        /// <summary>
        /// Created on first read of RawEvents and released by Dispose.
        /// </summary>
        private RawEvents _rawEvents = null;
        private bool _Changed = false;

        private bool _startHasGEOCoordinate = false;
        private bool _stopHasGEOCoordinate = false;
        private bool _startHasBlobs = false;
        private bool _stopHasBlobs = false;
        /// <summary>
        /// Parsed XML from the row, or null when the column is null. It goes back to the row as
        /// OuterXml, or as DBNull when null.
        /// </summary>
        private XmlDocument _startOtherData = null;
        private XmlDocument _stopOtherData = null;
        /// <summary>
        /// Kept at 0 rather than -1: ConvertFrom replaces -1 read from the row with 0.
        /// </summary>
        private decimal _startDistance = 0;
        private decimal _startGEOFenceRadius = 0;
        private decimal _stopDistance = 0;
        private decimal _stopGEOFenceRadius = 0;
        private string _equipmentName = String.Empty;
        #endregion
        #region Public Variables
        public TimeRecord() { }

        /// <summary>
        /// Loads immediately and throws RecordNotFound when no row has this GUID.
        /// </summary>
        public TimeRecord(Guid TimeRecordGUID)
        {
            Load(TimeRecordGUID);
        }

        #endregion
        #region Public Properties
        public Guid TimeRecordGUID
        {
            get { return _TimeRecordGUID; }
            // Assigning the current value leaves _Changed alone, so re-setting fields from a form
            // does not force the totals to be reset.
            set
            {
                if (_TimeRecordGUID != value)
                {
                    _Changed = true;
                }
                _TimeRecordGUID = value;
            }
        }
        public short TimeRecordDateTypeID
        {
            get { return _TimeRecordDateTypeID; }
            set
            {
                if (_TimeRecordDateTypeID != value)
                {
                    _Changed = true;
                }
                _TimeRecordDateTypeID = value;
            }
        }
        public DateTime WorkDate
        {
            // Uses the start date when set, else the stop date, and drops the time. A record with
            // only a stop at 17:30 gives that stop day at midnight.
            get { return (_StartDate.Ticks == 0) ? _StopDate.Date : _StartDate.Date; }
        }
        public Guid EmployeeGUID
        {
            get { return _EmployeeGUID; }
            set
            {
                if (_EmployeeGUID != value)
                {
                    _Changed = true;
                }
                _EmployeeGUID = value;
            }
        }
        public Employee Employee
        {
            get
            {
                // On first read the Employee is created and its GUIDUpdated callback is wired
                // before loading. An empty GUID clears the object instead of loading it.
                if (_Employee == null)
                {
                    _Employee = new Employee();
                    // A GUID pushed through this callback is written back via the EmployeeGUID
                    // setter, so a different value marks this record changed.
                    _Employee.GUIDUpdated = EmployeeGUIDUpdated;

                    if (_EmployeeGUID != Guid.Empty)
                    {
                        _Employee.Load(_EmployeeGUID);
                    }
                    else
                    {
                        _Employee.Clear();
                    }
                }
                // Re-syncs the cached object when EmployeeGUID was set after it was built,
                // reloading it in place rather than creating a new one.
                if (_EmployeeGUID != _Employee.EmployeeGUID)
                {
                    _Employee.Load(_EmployeeGUID);
                }
                return _Employee;
            }
        }
        public Guid StartSiteGUID
        {
            get { return _StartSiteGUID; }
            set
            {
                if (_StartSiteGUID != value)
                {
                    _Changed = true;
                }
                _StartSiteGUID = value;
            }
        }
        public Site StartSite
        {
            get
            {
                // Same lazy pattern as Employee: build, wire the callback, then load by GUID or
                // clear.
                if (_StartSite == null)
                {
                    _StartSite = new Site();
                    _StartSite.GUIDUpdated = StartSiteGUIDUpdated;

                    if (_StartSiteGUID != Guid.Empty)
                    {
                        _StartSite.Load(_StartSiteGUID);
                    }
                    else
                    {
                        _StartSite.Clear();
                    }
                }
                // Reloads the cached site when StartSiteGUID changed after the first read.
                if (_StartSiteGUID != _StartSite.SiteGUID)
                {
                    _StartSite.Load(_StartSiteGUID);
                }
                return _StartSite;
            }
        }
        public Guid StartActivityGUID
        {
            get { return _StartActivityGUID; }
            set
            {
                if (_StartActivityGUID != value)
                {
                    _Changed = true;
                }
                _StartActivityGUID = value;
            }
        }
        public Activity StartActivity
        {
            get
            {
                // Same lazy pattern, with the callback feeding StartActivityGUID.
                if (_StartActivity == null)
                {
                    _StartActivity = new Activity();
                    _StartActivity.GUIDUpdated = StartActivityGUIDUpdated;

                    if (_StartActivityGUID != Guid.Empty)
                    {
                        _StartActivity.Load(_StartActivityGUID);
                    }
                    else
                    {
                        _StartActivity.Clear();
                    }
                }
                if (_StartActivityGUID != _StartActivity.ActivityGUID)
                {
                    _StartActivity.Load(_StartActivityGUID);
                }
                return _StartActivity;
            }
        }
        public DateTime StartDate
        {
            get { return _StartDate; }
            set
            {
                // Only a real change to the date marks the type Calculated. ConvertFrom and Clear
                // are the other writers of _StartDateType.
                if (_StartDate != value)
                {
                    _Changed = true;
                    _StartDateType = TimeRecordDateType.Calculated;
                }
                _StartDate = value;
            }
        }
        public TimeRecordDateType StartDateType
        {
            get { return _StartDateType; }
        }
        public Guid StopSiteGUID
        {
            get { return _StopSiteGUID; }
            set
            {
                if (_StopSiteGUID != value)
                {
                    _Changed = true;
                }
                _StopSiteGUID = value;
            }
        }
        public Site StopSite
        {
            get
            {
                // Same lazy pattern as StartSite, wired to StopSiteGUIDUpdated.
                if (_StopSite == null)
                {
                    _StopSite = new Site();
                    _StopSite.GUIDUpdated = StopSiteGUIDUpdated;

                    if (_StopSiteGUID != Guid.Empty)
                    {
                        _StopSite.Load(_StopSiteGUID);
                    }
                    else
                    {
                        _StopSite.Clear();
                    }
                }
                if (_StopSiteGUID != _StopSite.SiteGUID)
                {
                    _StopSite.Load(_StopSiteGUID);
                }
                return _StopSite;
            }
        }
        public Guid StopActivityGUID
        {
            get { return _StopActivityGUID; }
            set
            {
                if (_StopActivityGUID != value)
                {
                    _Changed = true;
                }
                _StopActivityGUID = value;
            }
        }
        public Activity StopActivity
        {
            get
            {
                // Same lazy pattern, wired to StopActivityGUIDUpdated.
                if (_StopActivity == null)
                {
                    _StopActivity = new Activity();
                    _StopActivity.GUIDUpdated = StopActivityGUIDUpdated;

                    if (_StopActivityGUID != Guid.Empty)
                    {
                        _StopActivity.Load(_StopActivityGUID);
                    }
                    else
                    {
                        _StopActivity.Clear();
                    }
                }
                if (_StopActivityGUID != _StopActivity.ActivityGUID)
                {
                    _StopActivity.Load(_StopActivityGUID);
                }
                return _StopActivity;
            }
        }
        public RawEvents RawEvents
        {
            get
            {
                // Loaded by the record GUID on first read. The cache is not refreshed when
                // _TimeRecordGUID changes later, for example after Add assigns a new GUID; only
                // Dispose or Clear drops it.
                if (_rawEvents == null)
                {
                    _rawEvents = new RawEvents();

                    if (_TimeRecordGUID != Guid.Empty)
                    {
                        _rawEvents.LoadByTimeRecordGUID(_TimeRecordGUID);
                    }
                    else
                    {
                        _rawEvents.Clear();
                    }
                }
                return _rawEvents;
            }
        }
        public DateTime StopDate
        {
            get { return _StopDate; }
            set
            {
                // Mirrors StartDate: a different value marks the record changed and the stop type
                // Calculated.
                if (_StopDate != value)
                {
                    _Changed = true;
                    _StopDateType = TimeRecordDateType.Calculated; ;
                }
                _StopDate = value;
            }
        }
        public TimeRecordDateType StopDateType
        {
            get { return _StopDateType; }
        }
        public string Comments
        {
            get { return _Comments; }
            set
            {
                if (_Comments != value)
                {
                    _Changed = true;
                }
                // Stored trimmed, so leading and trailing spaces never reach the row.
                _Comments = value.Trim();
            }
        }
        public Int64 Reconciled
        {
            get { return _Reconciled; }
            set
            {
                if (_Reconciled != value)
                {
                    _Changed = true;
                }
                _Reconciled = value;
            }
        }
        public short Status
        {
            get { return _Status; }
            set
            {
                if (_Status != value)
                {
                    _Changed = true;
                }
                _Status = value;
            }
        }
        public decimal Regular
        {
            get { return _Regular; }
            // No change flag here, so totals can be stored without triggering their own reset on
            // the next Update.
            set { _Regular = value; }
        }
        public decimal OT1
        {
            get { return _OT1; }
            set { _OT1 = value; }
        }
        public decimal OT2
        {
            get { return _OT2; }
            set { _OT2 = value; }
        }
        public DateTime OrderDate
        {
            // Same start-else-stop fallback as WorkDate, but the time of day is kept.
            get { return (_StartDate.Ticks == 0) ? _StopDate : _StartDate; }
        }
        public int TimeSpan
        {
            // Whole minutes from start to stop, rounded by Convert.ToInt32. Start 08:00 and stop
            // 16:30 give 510, and 7.5 minutes rounds to 8. With StopDate unset the result is a
            // large negative number.
            get { return Convert.ToInt32((_StopDate - _StartDate).TotalMinutes); }
        }
        public ulong PolicyStatus
        {
            get { return _PolicyStatus; }
            set { _PolicyStatus = value; }
        }
        public bool Exported
        {
            get { return _exported; }
            set { _exported = value; }
        }
        public bool Changed
        {
            // Read-only. Only setters raise the flag, and Delete, Update, Add, Load and Clear
            // lower it.
            get { return _Changed; }
        }
        public bool StartHasGEOCoordinate
        {
            get { return _startHasGEOCoordinate; }
        }
        public bool StartHasBlobs
        {
            get { return _startHasBlobs; }
        }
        public decimal StartDistance
        {
            get { return _startDistance; }
        }
        public decimal StartGEOFenceRadius
        {
            get { return _startGEOFenceRadius; }
        }
        public XmlDocument StartOtherData
        {
            get { return _startOtherData; }
        }
        public bool StopHasGEOCoordinate
        {
            get { return _stopHasGEOCoordinate; }
        }
        public bool StoptHasBlobs
        {
            get { return _stopHasBlobs; }
        }
        public decimal StopDistance
        {
            get { return _stopDistance; }
        }
        public decimal StopGEOFenceRadius
        {
            get { return _stopGEOFenceRadius; }
        }
        public XmlDocument StopOtherData
        {
            get { return _stopOtherData; }
        }
        public string EquipmentName
        {
            get { return _equipmentName; }
            set { _equipmentName = value; }
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Each callback goes through the public setter so that change tracking also applies to
        /// GUIDs changed on the related object.
        /// </summary>
        void EmployeeGUIDUpdated(Guid Guid) { EmployeeGUID = Guid; }
        void StartSiteGUIDUpdated(Guid Guid) { StartSiteGUID = Guid; }
        void StartActivityGUIDUpdated(Guid Guid) { StartActivityGUID = Guid; }
        void StopSiteGUIDUpdated(Guid Guid) { StopSiteGUID = Guid; }
        void StopActivityGUIDUpdated(Guid Guid) { StopActivityGUID = Guid; }
        #endregion
        #region Conversion Operators
        public static implicit operator TimeRecord(garsaTraDataSet.TimeRecordRow tr)
		{
            // Builds a fresh record from the row. Clear inside ConvertFrom leaves _Changed false.
            TimeRecord t = new TimeRecord();
            t.ConvertFrom(tr);
			return t;
		}
        public static implicit operator garsaTraDataSet.TimeRecordRow(TimeRecord tr)
        {
            // Each conversion builds a new detached row. It calls NullOvertime on the source, so
            // converting a changed record also resets its totals.
            return ConvertToTimeRecordRow(tr);
        }
        public static implicit operator DataRow(TimeRecord tr)
        {
            return ConvertToTimeRecordRow(tr);
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Clear runs first, so cached related objects are disposed and every field not read below
        /// keeps its default.
        /// </summary>
        public void ConvertFrom(garsaTraDataSet.TimeRecordRow tr)
        {
            //Null Out Everything First
            Clear();

            //GUIDs
            _TimeRecordGUID = new Guid(tr.TimeRecordGUID);
            // The row's TimeRecordTypeID column feeds TimeRecordDateTypeID.
            _TimeRecordDateTypeID = tr.TimeRecordTypeID;
            _EmployeeGUID = new Guid(tr.EmployeeGUID);
            // Nullable columns are read by name through the Database helpers. Required ones use
            // the typed row properties.
            _StartSiteGUID = Database.DBToGUID(tr["StartSiteGUID"]);
            _StartActivityGUID = Database.DBToGUID(tr["StartActivityGUID"]);
            _StartDate = Database.DBToDateTime(tr["StartDate"]);
            _StartDateType = (TimeRecordDateType)Database.DBToShort(tr["StartDateTypeID"]);
            _StopSiteGUID = Database.DBToGUID(tr["StopSiteGUID"]);
            _StopActivityGUID = Database.DBToGUID(tr["StopActivityGUID"]);
            _StopDate = Database.DBToDateTime(tr["StopDate"]);
            _StopDateType = (TimeRecordDateType)Database.DBToShort(tr["StopDateTypeID"]);
            _Comments = Database.DBToString(tr["Comments"]);
            _Reconciled = tr.Reconciled;
            _Status = tr.Status;
            _PolicyStatus = tr.PolicyStatus;
            _exported = tr.Exported;
            _startHasGEOCoordinate = Database.DBToBoolean(tr["StartHasGEOCoordinate"]);
            _stopHasGEOCoordinate = Database.DBToBoolean(tr["StopHasGEOCoordinate"]);
            _startHasBlobs = Database.DBToBoolean(tr["StartHasBlobs"]);
            _stopHasBlobs = Database.DBToBoolean(tr["StopHasBlobs"]);
            _equipmentName = Database.DBToString(tr["EquipmentName"]);
            _startDistance = Database.DBToDecimal(tr["StartDistance"]);
            // A -1 from the row becomes 0 for distances and radii, while Regular, OT1 and OT2 keep
            // -1.
            if (_startDistance == -1) { _startDistance = 0; }
            _startGEOFenceRadius = Database.DBToDecimal(tr["StartGEOFenceRadius"]);
            if (_startGEOFenceRadius == -1) { _startGEOFenceRadius = 0; }
            _stopDistance = Database.DBToDecimal(tr["stopDistance"]);
            if (_stopDistance == -1) { _stopDistance = 0; }
            _stopGEOFenceRadius = Database.DBToDecimal(tr["stopGEOFenceRadius"]);
            if (_stopGEOFenceRadius == -1) { _stopGEOFenceRadius = 0; }
            _Regular = Database.DBToDecimal(tr["Regular"]);
            _OT1 = Database.DBToDecimal(tr["OT1"]);
            _OT2 = Database.DBToDecimal(tr["OT2"]);
            if (!tr.IsStartOtherDataNull())
            {
                _startOtherData = new XmlDocument();
                // Without a resolver, external entities or DTDs referenced by the stored XML are
                // not fetched while parsing.
                _startOtherData.XmlResolver = null;
                // Malformed XML throws here, leaving the fields above already filled.
                _startOtherData.LoadXml(tr.StartOtherData);
            }
            if (!tr.IsStopOtherDataNull())
            {
                _stopOtherData = new XmlDocument();
                _stopOtherData.XmlResolver = null;
                _stopOtherData.LoadXml(tr.StopOtherData);
            }
        }
        public void ConvertFrom(DataRow dr)
        {
            // Throws InvalidCastException when the row is not a TimeRecordRow.
            ConvertFrom((garsaTraDataSet.TimeRecordRow)dr);
        }
        private static garsaTraDataSet.TimeRecordRow ConvertToTimeRecordRow(TimeRecord tr)
        {
            garsaTraDataSet.TimeRecordDataTable dt = garsaTra.DataLayer.TimeRecords.NewDataTable();
            garsaTraDataSet.TimeRecordRow TimeRecordRow = null;
            try
            {
                // Runs first so the reset totals and policy status are the values copied into the
                // row.
                tr.NullOvertime();
                // Positional arguments must follow the table's column order. Reading StartSite,
                // StartActivity, StopSite and StopActivity here triggers their lazy loads, and the
                // user context supplies the last three values.
                TimeRecordRow = dt.AddTimeRecordRow(tr.TimeRecordGUID.ToString(), tr.TimeRecordDateTypeID, tr.WorkDate, tr.EmployeeGUID.ToString(), "", tr.StartSiteGUID.ToString(), tr.StartSite.Name, tr.StartActivityGUID.ToString(), tr.StartActivity.Description, tr.StartActivity.Color.ToArgb(), new DateTime(0), tr.StartDate, 0, tr.StopSiteGUID.ToString(), tr.StopSite.Name, tr.StopActivityGUID.ToString(), tr.StopActivity.Description, tr.StopActivity.Color.ToArgb(), new DateTime(0), tr.StopDate, 0, tr.Comments, tr.Reconciled, tr.Status, tr.OrderDate, tr.TimeSpan, 0, 0, tr.Regular, tr.OT1, tr.OT2, tr.PolicyStatus, tr.Exported, tr.StartHasGEOCoordinate, tr.StartHasBlobs, tr.StartDistance, tr.StartGEOFenceRadius, String.Empty, tr.StopHasGEOCoordinate, tr._stopHasBlobs, tr.StopDistance, tr.StopGEOFenceRadius, String.Empty, tr.EquipmentName, UserContext.LoggedInUser, (short)UserContext.DeviceType, UserContext.DeviceName);
                // Nullable columns are rewritten through the Database helpers after the row is
                // added, because the typed add method takes plain values and cannot receive
                // DBNull.
                TimeRecordRow["Regular"] = Database.DecimalToDB(tr.Regular);
                TimeRecordRow["OT1"] = Database.DecimalToDB(tr.OT1);
                TimeRecordRow["OT2"] = Database.DecimalToDB(tr.OT2);
                TimeRecordRow["StartSiteGUID"] = Database.GUIDToDB(tr.StartSiteGUID);
                TimeRecordRow["StartActivityGUID"] = Database.GUIDToDB(tr.StartActivityGUID);
                TimeRecordRow["StartDate"] = Database.DateTimeToDB(tr.StartDate);
                // Undefined becomes DBNull; any other type is stored as the boxed enum.
                TimeRecordRow["StartDateTypeID"] = (tr.StartDateType == TimeRecordDateType.Undefined) ? DBNull.Value : (object)tr.StartDateType;
                TimeRecordRow["StopSiteGUID"] = Database.GUIDToDB(tr.StopSiteGUID);
                TimeRecordRow["StopActivityGUID"] = Database.GUIDToDB(tr.StopActivityGUID);
                TimeRecordRow["StopDate"] = Database.DateTimeToDB(tr.StopDate);
                TimeRecordRow["StopDateTypeID"] = (tr.StopDateType == TimeRecordDateType.Undefined) ? DBNull.Value : (object)tr.StopDateType;
                TimeRecordRow["Comments"] = Database.StringToDB(tr.Comments);
                if (tr.StartOtherData != null)
                {
                    TimeRecordRow["StartOtherData"] = tr.StartOtherData.OuterXml;
                }
                else
                {
                    TimeRecordRow["StartOtherData"] = DBNull.Value;
                }
                if (tr.StopOtherData != null)
                {
                    TimeRecordRow["StopOtherData"] = tr.StopOtherData.OuterXml;
                }
                else
                {
                    TimeRecordRow["StopOtherData"] = DBNull.Value;
                }

            }
            catch (Exception e)
            {
                // The warning is logged before the exception is rethrown to the caller. The table
                // is still disposed by the finally block.
                Log.Warning(e.Message);
                throw e;
            }
            finally
            {
                dt.Dispose();
                dt = null;
            }
            return TimeRecordRow;
        }
        public void Delete()
        {
            //Delete this record
            garsaTra.DataLayer.TimeRecord tr = new garsaTra.DataLayer.TimeRecord();
            // The data layer receives this object; afterwards the flag is cleared but the fields
            // keep their values.
            tr.Delete(this);
            tr = null;
            _Changed = false;

        }
        private void NullOvertime()
        {
            // Only an edited record loses its totals. Loaded values stay untouched when nothing
            // changed.
            if (_Changed)
            {
                //Something has been changed, the overtime policies will need to be reprocessed
                _PolicyStatus = 0;
                Regular = -1;
                OT1 = -1;
                OT2 = -1;
            }
        }
        public void Update()
        {
            NullOvertime();
            // An empty GUID means the record was never saved, so it goes through Add. NullOvertime
            // then runs a second time with the same result.
            if (_TimeRecordGUID == Guid.Empty)
            {
                //No GUID so this is a new record
                Add();
            }
            else
            {
                //Update the record
                garsaTra.DataLayer.TimeRecord tr = new garsaTra.DataLayer.TimeRecord();
                // Hands the whole object to the data layer, then clears the flag.
                tr.Update(this); ;
                tr = null;
                _Changed = false;
            }
        }
        public void Add()
        {
            NullOvertime();
            // A new GUID is assigned on every Add, even if the record already had one.
            _TimeRecordGUID = Guid.NewGuid();
            //Insert the record
            garsaTra.DataLayer.TimeRecord tr = new garsaTra.DataLayer.TimeRecord();
            tr.Add(this);
            tr = null;
            _Changed = false;
        }
        public DataRow DataRow
        {
            // Uses the implicit conversion, so each read builds a new row and may reset the
            // totals.
            get { return this; }
        }
        public void Clear()
        {
            // Drops cached related objects so later reads reload them for the reset GUIDs.
            // _exported is left as it was.
            Dispose();
            _TimeRecordGUID = System.Guid.Empty;
            _TimeRecordDateTypeID = 1;
            _EmployeeGUID = System.Guid.Empty;
            _StartSiteGUID = System.Guid.Empty;
            _StartActivityGUID = System.Guid.Empty;
            _StartDate = new DateTime(0);
            _StartDateType = TimeRecordDateType.Undefined;
            _StopSiteGUID = System.Guid.Empty;
            _StopActivityGUID = System.Guid.Empty;
            _StopDate = new DateTime(0);
            _StopDateType = TimeRecordDateType.Undefined;
            _Comments = String.Empty;
            _Reconciled = 0;
            _Status = 1;
            _Regular = -1;
            _OT1 = -1;
            _OT2 = -1;
            _PolicyStatus = 0;
            _startHasGEOCoordinate = false;
            _stopHasGEOCoordinate = false;
            _startHasBlobs = false;
            _stopHasBlobs = false;
            _startOtherData = null;
            _stopOtherData = null;
            _startDistance = 0;
            _startGEOFenceRadius = 0;
            _stopDistance = 0;
            _stopGEOFenceRadius = 0;
            _equipmentName = String.Empty;
            _Changed = false;
        }
        public System.Data.DataTable DataTable
        {
            get
            {
                //No Underlying DataTable to this class
                return null;
            }
        }
        public void Load()
        {
            garsaTra.DataLayer.TimeRecord tr = new garsaTra.DataLayer.TimeRecord();
            using (garsaTraDataSet.TimeRecordDataTable t = tr.Load(false, _TimeRecordGUID))
            {
                // The flag is lowered before ConvertFrom, which also ends with it false.
                _Changed = false;
                if ((t != null) && (t.Rows.Count > 0))
                {
                    ConvertFrom(t.Rows[0]);
                }
                else
                {
                    // Thrown when the data layer returns null or an empty table. The table is
                    // still disposed by the using block.
                    throw new RecordNotFound("Time Record Not Found");
                }
            }
        }
        public void Load(Guid TimeRecordGUID)
        {
            // The GUID is stored before loading, so it stays set even when Load throws.
            _TimeRecordGUID = TimeRecordGUID;
            Load();
        }
        public void Dispose()
        {
            // Each cached object is disposed and set to null, so the next property read builds and
            // loads a new one.
            if (_rawEvents != null)
            {
                _rawEvents.Dispose();
                _rawEvents = null;
            }
            if (_Employee != null)
            {
                _Employee.Dispose();
                _Employee = null;
            }
            if (_StartSite != null)
            {
                _StartSite.Dispose();
                _StartSite = null;
            }
            if (_StartActivity != null)
            {
                _StartActivity.Dispose();
                _StartActivity = null;
            }
            if (_StopSite != null)
            {
                _StopSite.Dispose();
                _StopSite = null;
            }
            if (_StopActivity != null)
            {
                _StopActivity.Dispose();
                _StopActivity = null;
            }
        }
        public void ReconcileStopSite(Guid timeRecordGUID)
        {
            garsaTra.DataLayer.TimeRecord t = new garsaTra.DataLayer.TimeRecord();
            // Passes the given GUID straight to the data layer. No field of this object is updated
            // afterwards.
            t.ReconcileStopSite(timeRecordGUID);
            t = null;
        }
        public void ReconcileStopSite()
        {
            // Reconciles this record's own GUID, which is empty until Add or Load has set it.
            ReconcileStopSite(_TimeRecordGUID);
        }
        #endregion

    }
    #endregion
}
