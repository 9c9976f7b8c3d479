/*
 * Imports handheld and clock data, then runs pay policies, on a background thread. A caller starts
 * it once through Now() or through a watcher thread that polls every WatchInterval seconds. A run
 * processes temporary clock rows, then raw time events unless the OEM application is EZJCM, and
 * then automatic policies. Processing raw events fills the shared _employees table and the
 * _startDate/_endDate range, and RunAutoPolicies and ProcessAutoPolicies read them. Progress goes
 * out through the StatusNotification delegate, the Status event and the log. Interactive runs show
 * a modal status dialog, which the import thread closes through Invoke when the run finishes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using garsaTra.Common;
using garsaTra.DataLayer;
using garsaTra.Policies;
using System.Threading;
using System.Data.SqlClient;
using garsaTra.Logging;
using ApplicationSettings = garsaTra.Common.SystemSettings;

namespace garsaTra.Synchronize
{
    /// <summary>
    /// Summary description for Synchronization Local Class
    /// </summary>
	public class LocalSynchronization : IDisposable
	{
		private const int _TotalSteps = 5;
		/// <summary>
		/// When true, ImportData shows the modal SynchronizationStatus dialog on the calling thread
		/// while the import thread runs. The watcher thread sets this to false before each of its
		/// runs.
		/// </summary>
		private bool			  _Interactive = false;
		private bool			  _Active = false;
		/// <summary>
		/// Set at the start of StartImportData and cleared at its end. Now() checks it so a second
		/// run cannot start, and the watcher loop checks it too.
		/// </summary>
		private bool			  _Synchronizing = false;
		/// <summary>
		/// Stage label from the last message-only StatusMessage call. Count-only progress updates
		/// reuse it, so they keep the current stage name.
		/// </summary>
		private string			  _LastMessage = string.Empty;
		/// <summary>
		/// Seconds between watcher checks. Each unit is one Thread.Sleep(1000) in Start().
		/// </summary>
		private int				  _WatchInterval = 15;
		/// <summary>
		/// Background thread running Start(). WatchForSynchronization creates it and joins it.
		/// </summary>
		private Thread			  _Watching = null;
		/// <summary>
		/// Created on the first interactive run and kept for later runs. CloseUI closes it but does
		/// not clear it.
		/// </summary>
		private SynchronizationStatus   _UI = null;
		private StatusNotification	_StatusNotification;

        // Import / process params
        private DataTable _employees;
        /// <summary>
        /// A default DateTime (Ticks == 0) means "never set". ProcessRawEvents widens this range to
        /// the earliest and latest touch dates, and ProcessAutoPolicies moves it to pay-week
        /// boundaries.
        /// </summary>
        private DateTime _startDate = new DateTime();
        private DateTime _endDate = new DateTime();
        // New instance each time Synchronization class is created.
        private Dictionary<RawEventType, bool> _applicationInstalled = new Dictionary<RawEventType, bool>();
        // Delegate event logging
        public event EventHandler Started;
        /// <summary>
        /// Raised near the end of StartImportData on the import thread, carrying the final result,
        /// before the dialog is closed.
        /// </summary>
        public event CompleteEventHandler Complete;
        /// <summary>
        /// Raised by StatusMessage for every status or progress update, on whichever thread is
        /// processing.
        /// </summary>
        public event StatusEventHandler Status;

        /// <summary>
        /// Signature of the policy step that RunAutoPolicies calls once its employee and date
        /// checks pass.
        /// </summary>
        public delegate SynchronizeResults SynchronizeResultsDelegate();

		#region Constructors
		public LocalSynchronization()
		{
		}
		
		/// <summary>
		/// Passing true makes each Now() call block behind a modal status dialog until the import
		/// thread closes it.
		/// </summary>
		public LocalSynchronization(bool Interactive) : this()
		{
			_Interactive = Interactive;
		}
		#endregion

		#region Properties
        /// <summary>
        /// In seconds
        /// </summary>
		public int WatchInterval
		{
			// There is no range check. A value of 0 or less means the watcher skips the one-second
			// sleeps and checks on every pass of its loop.
			get { return _WatchInterval; }
			set 
			{
				_WatchInterval = value;
			}
		}

		public bool Interactive
		{
			set { _Interactive = value; }
			get { return _Interactive; }
		}

		public StatusNotification StatusNotification
		{
			set { _StatusNotification = value; }
		}

		public bool Synchronizing
		{
			get 
			{
				return _Synchronizing;
			}
		}

		/// <summary>
		/// Setting true starts a new watcher thread. Setting false lets Start() leave its loop at
		/// its next check of _Active, and then waits for that thread to end.
		/// </summary>
		public bool WatchForSynchronization
		{
			set 
			{
				_Active = value;
				if(_Active)
				{
					StartWatching();
				}
				else
				{
					// Join blocks the caller until the watcher's current one-second sleep, or its
					// current Now call, returns.
					if (_Watching != null && _Watching.IsAlive)
					{ 
						_Watching.Join();
					}
				}
			}
			get { return _Active; }
		}
		#endregion

        /// <summary>
        /// 
        /// </summary>
        private void Now(bool ThrowError)
        {
            // The _Synchronizing flag guards within this instance, and
            // Settings.SyncCompleteAndNotRunning is a second condition that must also hold. If the
            // second condition fails, the call silently does nothing.
            if (!_Synchronizing) // No point in running more then once :)
            {
                if (Settings.SyncCompleteAndNotRunning())
                {
                    // Started is raised with null event args before the import thread is created.
                    if (this.Started != null) // Raise an event to anyone/everyone who wants to know we have started.
                        this.Started(this, null);

                    Log.Verbose("Looking for new data to synchronize");
                    ImportData();
                }
            }
            else
            {
                Log.Warning("Synchronization Already Running");
                // Only the public Now() throws. The watcher passes false, so an overlap there is
                // only logged.
                if (ThrowError)
                    throw new SynchronizationAlreadyRunning();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        private void CheckRawEvents()
        {
            // Runs after every import pass, whatever the result, to look for import errors. The
            // using block disposes the checker afterwards.
            using (RawEventErrors _errors = new RawEventErrors())
            {
                _errors.CheckForImportErrors();
            }
        }

		#region Methods
		/// <summary>
		/// The public entry point. It throws SynchronizationAlreadyRunning if a run is in progress.
		/// </summary>
		public void Now()
		{
			this.Now(true);
		}

		private void StartWatching()
		{
			// Each call creates a new thread. Setting WatchForSynchronization to true twice starts
			// two watcher loops that share _Active.
			_Watching = new Thread(new ThreadStart(Start));
			_Watching.Name = "Local Synchronization";
			_Watching.Priority = ThreadPriority.Lowest;
			_Watching.Start();
		}

		private void Start()
		{			
			Log.Information("Start Watching for new Handheld Data");

			int _CheckCount = 0;

			while(_Active)
			{
				// With an interval of 15, counts 0 to 14 each sleep one second. On the 16th pass
				// the count is 15, so a check runs and the count resets to 0, giving about one
				// check per 15 seconds plus the time the check takes.
				if(_CheckCount++ < _WatchInterval)
				{
					Thread.Sleep(1000);
				}
				else
				{
					if(!_Synchronizing)
					{
						// Forces non-interactive mode so the watcher thread never opens the modal
						// dialog. This also changes the setting for later Now() calls made by the
						// owner.
						_Interactive = false;
						Now(false);
					}
					_CheckCount = 0;
				}
			}
		}

        /// <summary>
        /// 
        /// </summary>
        private void ImportData()
        {
            // The import runs on its own thread. In non-interactive mode ImportData returns as
            // soon as that thread starts.
            Thread ThreadOne = new Thread(new ThreadStart(StartImportData));
            ThreadOne.Name = "Local Import";
            ThreadOne.Priority = ThreadPriority.Normal;
            ThreadOne.Start();

            if (_Interactive)
            {
                if (_UI == null)
                    _UI = new SynchronizationStatus(this);

                // ShowDialog blocks this thread until CloseUI, called from the import thread,
                // closes the form.
                _UI.ShowDialog();
            }
        }

		private void StartImportData()
		{		
			// Marks the run before anything else, so overlapping Now() calls see it. The Settings
			// values record which machine and user are syncing and when.
			_Synchronizing = true;            
            using (Settings set = new Settings())
            {
                set.SyncRunning = 1;
                set.SyncComputer = System.Environment.MachineName;
                set.SyncUser = System.Environment.UserName;
                set.LastSyncStart = System.DateTime.Now;
            }

            // Temporary clock rows are processed first. A failure there skips raw events and
            // policies entirely.
            SynchronizeResults _result = SynchronizeResults.Successful;

            _result = ProcessTempClocks();

            // Raw events and automatic policies are skipped when the OEM application is EZJCM.
            if (_result == SynchronizeResults.Successful && OEM.ApplicationID != OEMApplicationID.EZJCM)
            {
                try
                {
                    // Clearing the cache makes CanProcessRawEventType check again, once in this
                    // run, which handheld applications are installed.
                    _applicationInstalled.Clear();

                    _result = ProcessRawEvents();
                }
                catch (FormatException Ex) 
                {
                    Log.Error(Ex);
                    _result = SynchronizeResults.Unsuccessful;
                }
                catch (Exception ex)
                {
                    Log.Error(ex);
                    _result = SynchronizeResults.Unsuccessful;
                }
                finally
                {
                    // Runs even after an exception. Its return value replaces _result, so the
                    // final result is the policy outcome or Unsuccessful.
                    _result = RunAutoPolicies(_result, new SynchronizeResultsDelegate(ProcessAutoPolicies));                
                }
            }

            Log.Verbose("Looking for synchronization issues.");
            CheckRawEvents();            

            if (Complete != null)
                Complete(this, new CompleteEventArgs(_result));

            // Complete fires before the dialog closes, so handlers run while the UI is still open.
            CloseUI();

		    // The flag is cleared before SyncRunning is reset in Settings. A Now() call in that
		    // gap passes the flag check but still depends on Settings.SyncCompleteAndNotRunning.
		    _Synchronizing = false;
            using (Settings set = new Settings())
            {
                set.SyncRunning = 0;               
            }
		}

        /// <summary>
        /// Validates the state built by ProcessRawEvents before calling the policy step. The
        /// incoming result is replaced in both branches: Unsuccessful if a reason was found,
        /// otherwise whatever the delegate returns.
        /// </summary>
        private SynchronizeResults RunAutoPolicies(SynchronizeResults result, SynchronizeResultsDelegate ProcessAutoPoliciesMethod)
        {         
            string _reason = string.Empty;
            // The date checks below run afterwards and can overwrite this reason. With no
            // employees and unset dates, the logged reason is the date message.
            if (_employees == null || _employees.Rows.Count == 0)
            {
                _reason = "Employee Count Was 0";
            }
            if (_startDate.Ticks == 0 || _endDate.Ticks == 0)
            {
                _reason = "Start Date and End Date were never set.";
            }
            else if (_startDate > _endDate)
            {
                // For example, a start of 5/10 and an end of 5/3 logs "Start Date was Greater than
                // the End Date: 5/10 5/3".
                _reason = String.Format("Start Date was Greater than the End Date: {0:d} {1:d}.", _startDate, _endDate);
            }

            if (_reason.Length > 0)
            {
                result = SynchronizeResults.Unsuccessful;
                Log.Error("AutoPolicies Will Not Run due to:  {0}", _reason);
            }
            else
            {
                result = ProcessAutoPoliciesMethod(); 
            }

            // NoData, for example when automatic policies are off, does not produce the
            // "Completed" status message.
            if (result == SynchronizeResults.Successful || result == SynchronizeResults.Completed)
                StatusMessage("Completed");

            return result;
        }

        /// <summary>
        /// Lets outside callers run a policy step over their own employee table and date range. It
        /// overwrites the instance's shared fields before validating them.
        /// </summary>
        public SynchronizeResults RunAutoPolicies(SynchronizeResults Result, DataTable Employees, DateTime StartDate, DateTime EndDate, SynchronizeResultsDelegate ProcessAutoPoliciesMethod)
        {
            this._employees = Employees;
            this._startDate = StartDate;
            this._endDate = EndDate;

            return this.RunAutoPolicies(Result, ProcessAutoPoliciesMethod);
        }

		private void CloseUI()
		{
			// The import thread does not own the form, so Close is marshalled to the form's thread
			// through Invoke.
			if(_UI != null)
				_UI.Invoke(new MethodInvoker(_UI.Close));
		}

		#region Process Data
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        private SynchronizeResults ProcessTempKeytabs()
        {
            // Turns temporary keytab rows into keytabs, activities, employees and holder-activity
            // records. The temporary rows are then deleted whether or not processing succeeded.
            StatusMessage("Processing Keytabs");

            SynchronizeResults result = SynchronizeResults.Successful;
            // The loaded table is passed back to _temp.Delete in the finally block, so every
            // loaded row is removed even after an exception.
            TempKeytab _temp = new TempKeytab();
            garsaTraDataSet.TempKeytabsDataTable _keytabs = _temp.Load();
            try
            {
                #region Process Temp Keytabs
                Activity _activity = new Activity();
                Keytab _keytab = new Keytab();
                Employee _employee = new Employee();
                HolderActivity _ha = new HolderActivity();
                int _idx = 0;
                foreach (garsaTraDataSet.TempKeytabsRow _row in _keytabs.Rows)
                {
                    StatusMessage(++_idx, _keytabs.Rows.Count);

                    string _activityName = _row.ActivityName.Trim();

                    #region Keytab
                    // A keytab serial number not yet known is added as a PrisonerID keytab. A
                    // known one is loaded, so the same object serves every row.
                    if (_keytab.Exists(_row.SerialNumber))
                        _keytab.Load(_row.SerialNumber);
                    else
                    {
                        _keytab.Clear();
                        _keytab.SerialNumber = _row.SerialNumber;
                        _keytab.TypeID = KeytabType.PrisonerID;
                        _keytab.Add();
                    }
                    #endregion

                    #region ActivityName
                    _activity.Clear();
                    try
                    {
                        // "in" and "out" in any case are normalised and mapped to the fixed In and
                        // Out activity GUIDs without a database lookup. Other names are loaded by
                        // description.
                        if (_activityName.Equals("In", StringComparison.InvariantCultureIgnoreCase))
                        {
                            _activityName = "In";
                            _activity.ActivityGUID = Activities.InGUID;
                        }
                        else if (_activityName.Equals("Out", StringComparison.InvariantCultureIgnoreCase))
                        {
                            _activityName = "Out";
                            _activity.ActivityGUID = Activities.OutGUID;
                        }
                        else
                            _activity.Load(_activityName);
                    }
                    catch (RecordNotFound)
                    {
                        _activity.Clear();
                        // An activity name that is not found is created, except "Unassigned",
                        // which is left without an activity.
                        if (!_activityName.Equals("Unassigned", StringComparison.InvariantCultureIgnoreCase))
                        {
                            _activity.Description = _activityName;
                            _activity.ActivityType = (_activityName.ToUpper() == "OUT") ? ActivityType.Out : ActivityType.Detail;
                            _activity.Add();
                        }
                    }
                    #endregion

                    #region HolderActivity
                    // A holder record is written only when the keytab's current issue date differs
                    // from the row's, meaning the handheld reassigned it, and only when an
                    // activity was resolved.
                    if (_keytab.CurrentIssuedDate() != _row.IssuedDate && _activity.ActivityGUID != Guid.Empty)
                    {
                        // Reassignment occurred  
                        string _first = string.Empty;
                        string _last = string.Empty;
                        string _number = string.Empty;
                        try
                        {
                            // The trimmed keytab name is tried as a whole first. If it fails, the
                            // name is parsed into first, last and number and looked up by first
                            // and last name. If that also fails, a new employee is created from
                            // the parsed parts.
                            _employee.Load(_row.KeytabName.Trim());
                        }
                        catch (RecordNotFound)
                        {
                            CommonMethods.ParseName(_row.KeytabName, out _first, out _last, out _number);
                            try
                            {
                                _employee.Load(_first, _last);
                            }
                            catch (RecordNotFound)
                            {
                                _employee.Clear();
                                _employee.FirstName = _first;
                                _employee.LastName = _last;
                                _employee.EmployeeNumber = _number;
                                _employee.Add();
                            }
                        }

                        // AlreadyExists matches on employee, keytab, activity and issue date, so
                        // importing the same row again does not add a second holder record.
                        if (!_ha.AlreadyExists(_employee.EmployeeGUID, _keytab.GUID, _activity.ActivityGUID, _row.IssuedDate))
                        {
                            _ha.Clear();
                            _ha.ActivityGUID = _activity.ActivityGUID;
                            _ha.HolderGUID = _employee.EmployeeGUID;
                            _ha.HolderType = HolderType.Employee;
                            _ha.DeviceGUID = _keytab.GUID;
                            _ha.DeviceType = DeviceType.Keytab;
                            _ha.IssuedDate = _row.IssuedDate;
                            _ha.ReturnCode = string.Format("Reassigned to: {0} on handheld device.", _employee.DisplayName); // internal strings don't get localized.
                            _ha.Add();
                        }
                    }
                    #endregion

                    // A DBConcurrencyException from deleting the row is ignored. The finally block
                    // removes the rows through _temp.Delete anyway.
                    try
                    {
                        _row.Delete();
                    }
                    catch (DBConcurrencyException)
                    {
                    }

                    // Every 10th row (_idx 10, 20, ...) sleeps 10 ms to give up the CPU during
                    // long imports.
                    if (_idx % 10 == 0)
                    {
                        Thread.Sleep(10);
                    }               
                }
                _activity.Dispose(); _activity = null;
                _keytab.Dispose(); _keytab = null;
                _employee.Dispose(); _employee = null;
                _ha.Dispose(); _ha = null;
                #endregion
            }
            catch
            {
                // Any exception ends the loop and marks the keytab pass as Unsuccessful. The
                // finally block still deletes all loaded temporary rows.
                result = SynchronizeResults.Unsuccessful;
            }
            finally
            {
                if (_keytabs != null)
                {
                    _temp.Delete(_keytabs);
                    _keytabs.Dispose();
                    _keytabs = null;
                }

                _temp = null;
            }

            return result;            
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        private SynchronizeResults ProcessTempClocks()
        {
            // Handles temporary clock rows the same way keytabs are handled, but the holder is a
            // site named after the clock, and no activity is involved.
            StatusMessage("Processing Clocks");

            SynchronizeResults result = SynchronizeResults.Successful;
            TempClock _temp = new TempClock();
            garsaTraDataSet.TempClocksDataTable _clocks = _temp.Load();
            try
            {
                #region Process Temp Clocks
                Clock clock = new Clock();
                Site site = new Site();
                HolderActivity ha = new HolderActivity();
                // Loop through the clocks
                int idx = 0;
                foreach (garsaTraDataSet.TempClocksRow row in _clocks.Rows)
                {
                    StatusMessage(++idx, _clocks.Rows.Count);

                    #region Clock
                    // New serial numbers are added with the row's clock type. Existing clocks get
                    // the row's type and are only updated when the Changed flag says the value
                    // differs.
                    if (!clock.Exists(row.SerialNumber))
                    {
                        clock.Clear();
                        clock.SerialNumber = row.SerialNumber;
                        clock.TypeID = (ClockType)row.ClockTypeID;
                        clock.Add();
                    }
                    else
                    {
                        clock.Load(row.SerialNumber);
                        clock.TypeID = (ClockType)row.ClockTypeID;
                        if(clock.Changed)
                            clock.Update();
                    }
                    #endregion

                    #region HolderActivity
                    // If clock is assigned to a site - update the holderactivity table
                    if (clock.CurrentIssuedDate() != row.IssuedDate)
                    {
			            try
			            {
                            // A blank or whitespace clock name becomes "(no name)", so all unnamed
                            // clocks share one site.
                            if (row.ClockName.Trim() == string.Empty) // No error checking for Blank Clock Names
                                row.ClockName = "(no name)";

				            // A site is looked up by the clock name and created when missing.
				            // Site, like clock and ha, is one object reused for every row.
				            site.Load(row.ClockName);
			            }
			            catch (RecordNotFound)
			            {
				            site.Clear();
				            site.Name = row.ClockName;
				            site.Add();
			            }

                        // Holder records for sites carry Guid.Empty as the activity, and the
                        // existence check uses the same empty GUID.
                        if (!ha.AlreadyExists(site.SiteGUID, clock.GUID, Guid.Empty, row.IssuedDate))
                        {
                            ha.Clear();
                            ha.ActivityGUID = Guid.Empty;
                            ha.HolderGUID = site.SiteGUID;
                            ha.HolderType = HolderType.Site;
                            ha.DeviceGUID = clock.GUID;
                            ha.DeviceType = DeviceType.Clock;
                            ha.IssuedDate = row.IssuedDate;
                            ha.ReturnCode = string.Format("Reassigned to: {0} on handheld device.", site.Name); // internal strings don't get localized.
                            ha.Add();
                        }
                    }
                    #endregion

                    try
                    {
                        row.Delete();
                    }
                    catch (DBConcurrencyException)
                    {
                    }

                    // Yields 10 ms after every 10th clock row.
                    if (idx % 10 == 0)
                    {
                        Thread.Sleep(10);
                    }
                }

                // No use for these anymore
                clock.Dispose();
                clock = null;

                site.Dispose();
                site = null;

                ha.Dispose();
                ha = null;
                #endregion
            }
            catch
            {
                // Any exception marks the clock pass Unsuccessful. StartImportData then skips raw
                // events and policies.
                result = SynchronizeResults.Unsuccessful;
            }
            finally
            {
                if (_clocks != null)
                {
                    _temp.Delete(_clocks);
                    _clocks.Dispose();
                    _clocks = null;
                }

                _temp = null;
            }

            return result;
        }
        #endregion


        /// <summary>
        /// Turns pending raw events into time records and, as it goes, builds the employee table
        /// and touch-date range used by the policy step. Only SqlException is caught here, and
        /// other exceptions reach StartImportData.
        /// </summary>
        private SynchronizeResults ProcessRawEvents()
        {
            StatusMessage("Processing Time Records");
            SynchronizeResults result = SynchronizeResults.Successful;
            using (RawEvents _raws = new RawEvents())
            {                
                #region Process Raw Events
                RawEvent _event = new RawEvent();
                RawEventsTimeRecord _timeRecord = new RawEventsTimeRecord();
                // CheckYear runs before LoadForProcessing, and _raws.Items then holds the rows to
                // process in list order. The order matters because special-event detection looks
                // at the next row.
                _raws.CheckYear();
                _raws.LoadForProcessing();
                DuplicateRawEvent _dupEvent = new DuplicateRawEvent();
                try
                {
                    // With no rows, no import session is recorded, and _employees and the date
                    // range keep whatever values they already had.
                    if (_raws.Items.Rows.Count > 0)
                    {
                        // One import session GUID is shared by every time record and duplicate
                        // written in this pass.
                        Guid _importSessionGUID = Guid.NewGuid();
                        Guid _timeRecordActivityGUID = Guid.Empty;
                        Guid _serialNumber = Guid.Empty;
                        Guid _clockSerialNumber = Guid.Empty;
                        Guid _timeRecordGUID = Guid.Empty;

                        // Records the session with this machine, user and start time before any
                        // row is processed.
                        ImportSession.Insert(_importSessionGUID, System.Environment.MachineName, System.Environment.UserName, System.DateTime.Now);
                        // Grab employees from processed records.
                        if (_employees != null) { _employees.Dispose(); _employees = null; } 
                        // Rebuilt for each pass, with EmployeeGUID as the primary key. Adding the
                        // same value twice would raise a constraint error, which is why the Select
                        // check below comes first.
                        _employees = new DataTable("Employees");
                        _employees.Columns.Add(new DataColumn("EmployeeGUID", typeof(string))); // since employees are distinct these should be too
                        _employees.PrimaryKey = new DataColumn[] { _employees.Columns["EmployeeGUID"] };
                        // Resetting both dates to default makes Ticks == 0 mean "no touch
                        // processed yet" for the range tracking and for RunAutoPolicies.
                        _startDate = new DateTime();
                        _endDate = new DateTime();

                        int _index = 0;
                        // The GUID variables above are declared outside the loop, so a row that
                        // does not assign them still sees values from an earlier row.
                        for (int _idx = 0; _idx < _raws.Items.Count; _idx++)
                        {                     
                            garsaTraDataSet.RawEventsRow _row = _raws.Items[_idx];

                            String _theActivityGUID = _row.IsActivityGUIDNull() ? String.Empty : _row.ActivityGUID; 
                            // The duplicate check uses the keytab serial, the clock serial (empty
                            // if null), the activity (empty if null) and the touch date.
                            // Duplicates go to InsertDuplicate instead of being processed.
                            if (!_dupEvent.isDuplicate(_row.KeytabSerialNumber, _row.IsClockSerialNumberNull() ? string.Empty : _row.ClockSerialNumber, _theActivityGUID, _row.TouchDate))
                            {
                                bool isSpecialEvent = false;
                                RawEventType ret = ((RawEventType)_row.RawEventsTypeID);
                                bool hasOtherData = false;
                                TimeRecordDateType dt = TimeRecordDateType.Local;
                                // Sets the date handling and the other-data flag for the type. Its
                                // installed result only gates the generic branch below, not the
                                // HandheldOld3200 or TRocket branch.
                                bool canProcess = CanProcessRawEventType(ret, out dt, out hasOtherData);                                
										                          
                                // Parse the record (use the activity to determine if it is an IN/OUT)							
                                if (ret == RawEventType.HandheldOld3200 || ret == RawEventType.TRocket)
                                {
                                    // A row counts as a special event when its own keytab serial
                                    // is any known special event, meaning not Unknown.
                                    isSpecialEvent = (Common.JobClock.SpecialEvent.IsSpecialEvent(_row.KeytabSerialNumber) != Common.JobClock.TouchSpecialEvent.Unknown);
                                    if (isSpecialEvent == false)
                                    {
                                        // Otherwise the following row is checked. Only the Default
                                        // special event touched right after marks this row
                                        // special. The last row has no following row, so it stays
                                        // normal.
                                        int _previous = _idx + 1; // Special event was touched after clock was touched.
                                        if (_previous < _raws.Items.Count) // Check on last item in list, special event was not last touched.
                                        {
                                            isSpecialEvent = (Common.JobClock.SpecialEvent.IsSpecialEvent(_raws.Items[_previous].KeytabSerialNumber) == Common.JobClock.TouchSpecialEvent.Default);    
                                        }
                                    }
                                    // Normal rows are parsed by RawEvent, which returns the time
                                    // record, activity, keytab and clock GUIDs. Special rows are
                                    // only passed to ProcessSpecialEvent.
                                    if (isSpecialEvent == false)
                                    {
                                        _event.ParseRecord(dt, _importSessionGUID, _row.RawEventsGUID, out _timeRecordGUID, out _timeRecordActivityGUID, out _serialNumber, out _clockSerialNumber);
                                    }
                                    else
                                    {
                                        _event.ProcessSpecialEvent(new Guid(_row.RawEventsGUID));
                                    }
                                }
                                else if (canProcess)
                                {
                                    // Serial and activity are parsed with new Guid. A malformed
                                    // string throws FormatException, which ends the whole
                                    // raw-event pass.
                                    _serialNumber = new Guid(_row.KeytabSerialNumber);
                                    _timeRecordActivityGUID = new Guid(_row.ActivityGUID);
                                    if (_row.IsClockSerialNumberNull())
                                        _clockSerialNumber = Guid.Empty;
                                    else
                                        _clockSerialNumber = new Guid(_row.ClockSerialNumber);

                                    _event.ProcessRecord(dt, _importSessionGUID, _row.RawEventsGUID, _row.TouchDate, _serialNumber, _timeRecordActivityGUID, _clockSerialNumber, out _timeRecordGUID);                            
                                }
                                else
                                {
                                    // Reached when the application for this type is not installed.
                                    // The row is logged and skipped, and it produces no new time
                                    // record.
                                    Log.Error("{0} Record Detected, but {0} doesn't have a valid serial number entered into {1}.", ret, ApplicationSettings.ApplicationName);
                                }

                                // Transfer the data to the time record
                                if (_timeRecordGUID == Guid.Empty)
                                {
                                    // An empty time record GUID resets the duplicate tracker, so
                                    // the next row is not compared against this one.
                                    _dupEvent.Reset();
                                }
                                else
                                {
                                    // SqlExceptions while attaching data to a time record are
                                    // logged with the GUIDs involved, and the loop goes on with
                                    // the next row.
                                    try
                                    {
                                        if (!isSpecialEvent) // Nothing to do here
                                        {
                                            // Parsed record == successful, add to data 
                                            if (_startDate.Ticks == 0 || _row.TouchDate < _startDate)
                                            {
                                                // The range spans the earliest and latest touch of
                                                // the parsed non-special rows. For touches at 3/2
                                                // 9:00, 3/1 8:00 and 3/4 17:00, it ends as 3/1 8:00
                                                // to 3/4 17:00.
                                                _startDate = _row.TouchDate;
                                            }
                                            if (_endDate < _row.TouchDate)
                                            {
                                                _endDate = _row.TouchDate;
                                            }

                                            // Empty GUID means the TRocket TimeRecord was manually completed.
                                            if (_timeRecordActivityGUID != Guid.Empty)
                                            {
                                                // If field data is being uploaded
                                                if (hasOtherData == true)
                                                {
                                                    // Field data and equipment are attached only for the
                                                    // mobile types that CanProcessRawEventType marks
                                                    // with hasOtherData.
                                                    _event.ProcessOtherData(new Guid(_row.RawEventsGUID), _timeRecordGUID, _timeRecordActivityGUID);

                                                    // process the equipment
                                                    _event.ProcessEquipment(new Guid(_row.RawEventsGUID), _timeRecordGUID, _timeRecordActivityGUID);
                                                }

                                                // Data-type items are attached for every parsed row
                                                // that has a time-record activity.
                                                _event.ProcessDataTypeItems(new Guid(_row.RawEventsGUID), _timeRecordGUID);
                                            }

                                            // ReconcileStopSite runs for every parsed non-special
                                            // row, including those with an empty activity. The
                                            // finally block disposes the TimeRecord even if it
                                            // throws.
                                            TimeRecord _time = new TimeRecord();
                                            try
                                            {
                                                _time.ReconcileStopSite(_timeRecordGUID);
                                            }
                                            finally
                                            {
                                                if (_time != null)
                                                    _time.Dispose();
                                            }
                                        }
                                    }
                                    catch (SqlException Ex)
                                    {
                                        Log.Error("Process Other Data: {0}, {1}, {2}, {3}", _row.RawEventsGUID, _timeRecordGUID.ToString(), _timeRecordActivityGUID.ToString(), Ex.Message);
                                    }
                                }

                                // Found an employee, we need to grab their status from scheduling
                                if (_serialNumber != Guid.Empty)
                                {
                                    // The keytab serial GUID is stored in the EmployeeGUID column.
                                    // The Select filter keeps each value once, so a later Rows.Add
                                    // does not violate the primary key.
                                    string sGuid = _serialNumber.ToString();
                                    if (_employees.Select("EmployeeGUID = '" + sGuid + "'").Length == 0)
                                    {
                                        _employees.Rows.Add(new object[] { sGuid });
                                    }
                                }
                            }
                            else
                            {
                                // Duplicates are recorded under this import session together with
                                // the time-record GUIDs currently held.
                                _timeRecord.InsertDuplicate(_row.RawEventsGUID, _timeRecordGUID, _timeRecordActivityGUID, _importSessionGUID);
                            }

                            // Reports progress and sleeps 10 ms when _index is 0, 14, 28 and so on
                            // before it is incremented, so the reported counts are 1, 15, 29 and
                            // so on.
                            if ((_index++) % 14 == 0)
                            {
                                StatusMessage(_index, _raws.Items.Rows.Count);
                                Thread.Sleep(10);
                            }
                        }

                        // A final total/total update, because the every-14-rows reporting usually
                        // stops short of the last row.
                        StatusMessage(_raws.Items.Rows.Count, _raws.Items.Rows.Count);
                    }
                }
                catch (SqlException Ex)
                {
                    // A SQL error outside the per-row block ends the pass as Unsuccessful. Rows
                    // already processed stay processed.
                    Log.Error("Process Raw Event: {0}", false, Ex.Message);
                    result = SynchronizeResults.Unsuccessful;
                }
                _event = null;
                _timeRecord = null;
                #endregion
            }

            return result;            
        }

        /// <summary>
        /// Based on the raw event type - determine whether or not we should process this event.  If PocketClock, then
        /// check to see if any PocketClient's are actually installed.
        /// </summary>
        /// <param name="ret"></param>
        /// <param name="dt"></param>
        /// <param name="hasOtherData"></param>
        /// <returns></returns>
        private bool CanProcessRawEventType(RawEventType ret, out TimeRecordDateType dt, out bool hasOtherData)
        {
            // Returns whether this run should process the event type. Each type's installed flag
            // is computed once per run into _applicationInstalled, which StartImportData clears.
            bool result = false;
            dt = TimeRecordDateType.Local;
            hasOtherData = false;

            // ClockPoint uses server dates and TRocket uses device dates. HandheldOld3200 uses
            // local dates. The mobile types use LocalChk and also carry field data.
            switch(ret)
            {
                case RawEventType.ClockPoint:
                    // ClockPoint.Installed is read only the first time this type appears in a run,
                    // and later rows reuse the cached value.
                    if (!_applicationInstalled.ContainsKey(ret))
                    {
                        _applicationInstalled.Add(ret, ClockPoint.Installed);
                    }
                    dt = TimeRecordDateType.Server;
                    break;
                case RawEventType.HandheldOld3200:
                    if (!_applicationInstalled.ContainsKey(ret))
                    {
                        _applicationInstalled.Add(ret, true);
                    }
                    dt = TimeRecordDateType.Local;
                    break;
                // A WindowsMobile event is processed if either the Windows Mobile or the Palm
                // client is installed.
                case RawEventType.WindowsMobile:
                    if (!_applicationInstalled.ContainsKey(ret))
                    {
                        _applicationInstalled.Add(ret, PocketClock.WindowsMobile || PocketClock.Palm);
                    }
                    dt = TimeRecordDateType.LocalChk;
                    hasOtherData = true;
                    break;
                case RawEventType.BlackBerry:
                    if (!_applicationInstalled.ContainsKey(ret))
                    {
                        _applicationInstalled.Add(ret, PocketClock.BlackBerry);
                    }
                    dt = TimeRecordDateType.LocalChk;
                    hasOtherData = true;
                    break;
                case RawEventType.iPhone:
                    if (!_applicationInstalled.ContainsKey(ret))
                    {
                        _applicationInstalled.Add(ret, PocketClock.iPhone);
                    }
                    dt = TimeRecordDateType.LocalChk;
                    hasOtherData = true;
                    break;
                case RawEventType.Android:
                    if (!_applicationInstalled.ContainsKey(ret))
                    {
                        _applicationInstalled.Add(ret, PocketClock.Android);
                    }
                    dt = TimeRecordDateType.LocalChk;
                    hasOtherData = true;
                    break;
                case RawEventType.WindowsPhone:
                    if (!_applicationInstalled.ContainsKey(ret))
                    {
                        _applicationInstalled.Add(ret, PocketClock.WindowsPhone);
                    }
                    dt = TimeRecordDateType.LocalChk;
                    hasOtherData = true;
                    break;
                // SmartPhone, TRocket and HandheldOld3200 are cached as installed without any
                // check.
                case RawEventType.SmartPhone:
                    if (!_applicationInstalled.ContainsKey(ret))
                    {
                        _applicationInstalled.Add(ret, true);
                    }
                    dt = TimeRecordDateType.LocalChk;
                    hasOtherData = true;
                    break;
                case RawEventType.TRocket:
                    if (!_applicationInstalled.ContainsKey(ret))
                    {
                        _applicationInstalled.Add(ret, true);
                    }
                    dt = TimeRecordDateType.Device;
                    break;
            }
            // A type not handled in the switch has no entry, so this indexer throws
            // KeyNotFoundException. StartImportData's general catch then turns that into
            // Unsuccessful.
            result = _applicationInstalled[ret];
       
            return result;
        }        

		#region 2.0
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        private SynchronizeResults ProcessAutoPolicies()
        {
            // Stays NoData when automatic policies are off or the collected data does not qualify.
            // It becomes Successful only after the calculator has started.
            SynchronizeResults result = SynchronizeResults.NoData;
            StatusMessage("Processing Policies");

            using (Settings set = new Settings())
            {
                // The settings switch is read on each run, so turning it off takes effect on the
                // next synchronization.
                if (set.AutoPolicies)
                {
                    Log.Information("AutoPolcies are on");
                    // Needs a non-empty employee table and a set start date no later than the end
                    // date, the same conditions RunAutoPolicies checked.
                    if (_startDate <= _endDate && _employees != null && _employees.Rows.Count > 0 && _startDate.Ticks != 0)
                    {
                        // SetDateToDayOfWeek is called with -1 for the start and 1 for the end,
                        // relative to StartPayWeek. The end then drops one day, and both dates are
                        // cut to midnight with .Date.
                        _startDate = DateTimeMethods.SetDateToDayOfWeek(set.StartPayWeek, _startDate, -1, false).Date;
                        _endDate = DateTimeMethods.SetDateToDayOfWeek(set.StartPayWeek, _endDate, 1, true).AddDays(-1).Date;

                        // Align on Two Week Cycles
                        set.WeeklyOT2WeekDate = DateTimeMethods.AlignTo2Weeks(set.StartPayWeek, set.WeeklyOT2WeekDate, ref _startDate, ref _endDate);

                        // AlignTo2Weeks moves both dates by ref and returns the new value for
                        // WeeklyOT2WeekDate. If the adjusted start is not before the end, no
                        // policies run.
                        if (_startDate < _endDate)
                        {                        
                            Log.Information("Starting AutoPolicies for Synchronization  Start Date: {0:d}  End Date: {1:d}", _startDate, _endDate);
                            Log.Information("For Employees: {0}", garsaTra.Common.XML.GenerateEmployeeXML(_employees.DefaultView, "EmployeeGUID").OuterXml); // not localizable

                            using (TimeRecords _records = new TimeRecords())
                            {
                                // The employee view is passed both to TimeRecords.ProcessPolicies
                                // and to the calculator, for the same adjusted range, using the
                                // StartPayWeek setting.
                                PolicyCalculator _policies = new PolicyCalculator(_records.ProcessPolicies(_employees.DefaultView, _startDate, _endDate, true), _records.NewDataTable(), false, set.StartPayWeek, "EmployeeGUID", "HoursWorked", "WorkDate", "", "", _startDate, _endDate, _employees.DefaultView, "EmployeeGUID");
                                _policies.Start();
                                result = SynchronizeResults.Successful;
                                // The table is released after a successful start. A later run
                                // without new raw events therefore fails the employee check in
                                // RunAutoPolicies.
                                _employees.Dispose();
                                _employees = null;
                            }                       
                        }
                        else
                        {
                            Log.Warning("Start Date: {0:d} < End Date: {1:d}", _startDate, _endDate);
                        }

                        Log.Information("Sync AutoPolicies Result: {0}", result.ToString());
                    }
                }
                else
                {
                    Log.Information("AutoPolcies are off");
                }
            }

            return result;
        }
		#endregion
		#endregion

		#region Dispose
		/// <summary>
		/// Stopping the watcher comes first and joins its thread, so the watcher cannot start a new
		/// run while the employee table and dialog are being released.
		/// </summary>
		public void Dispose()
		{
			this.WatchForSynchronization = false;
			
			if(_employees != null)
			{
				_employees.Dispose();
			    _employees = null;
			}

			if(_UI != null)
			{
				_UI.Dispose();
				_UI = null;
			}
		}
		#endregion

		#region Output

		#region StatusMessage
		/// <summary>
		/// Progress-only update. It keeps the current stage label from _LastMessage.
		/// </summary>
		private void StatusMessage(int current, int total)
		{
			this.StatusMessage(_LastMessage, current, total);
		}

		/// <summary>
		/// Stage-only update. It sends 0/0 as the counts and becomes the label for later progress
		/// updates.
		/// </summary>
		private void StatusMessage(string message)
		{
			this.StatusMessage(message, 0, 0);
		}

		/// <summary>
		/// Both the StatusNotification delegate and the Status event receive the update, each with
		/// its own StatusEventArgs, on the calling thread. That is usually the import thread, so UI
		/// handlers must marshal.
		/// </summary>
		private void StatusMessage(string message, int current, int total)
		{		
			_LastMessage = message;

			if(_StatusNotification != null)
			{
				_StatusNotification(new StatusEventArgs(message, current, total));
			}

            // Delegate events log
            if (this.Status != null)
            {
                this.Status(this, new StatusEventArgs(message, current, total));                
            }

            // Every update is also written to the verbose log as "message current/total", for
            // example "Processing Clocks 10/42".
            Log.Verbose("{0} {1}/{2}", message, current, total);
		}
		#endregion
		#endregion

	}

}
