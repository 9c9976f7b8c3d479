/*
 * Runs one JobClock collection pass. It finds a clock over Bluetooth discovery or USB,
 * authenticates, reads its configuration, loads daylight-saving settings from the refresh XML, and
 * builds session XML from the clock's time records for the delegate to store. It then sets the
 * clock's time and reports a result code, message and battery code. Sync fixes the order of the
 * steps. ReceiveActivityXml runs a small event loop in which each step picks the next one through
 * performEvent. Connection state (_jobClock, _authenticateInfo, _configInfo and the DST fields) is
 * filled by earlier steps and read by later ones, so the steps only work in that order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Xml;
using Common;
using garsaTra;
using garsaTra.Common.JobClock;
using garsaTra.Communication;
using garsaTra.Communication.JobClock;
// The clock's records (009), not 003's garsaTra.TimeRecord and TimeRecords.
using TimeRecord = garsaTra.Common.JobClock.TimeRecord;
using TimeRecords = garsaTra.Common.JobClock.TimeRecords;

namespace ModuleAddIns
{
    /// <summary>
    /// Implements DiscoveryManagerDelegate so Connect can pass itself to DiscoveryManager.Start and
    /// receive the address of the clock that was found.
    /// </summary>
    internal class Synchronizer : DiscoveryManagerDelegate
    {
        /// <summary>
        /// Result codes handed to SynchronizerCompleted: Sync sends CANCEL when the user cancels
        /// the search, DONE on success and ERROR on any failure.
        /// </summary>
        public const int COMMRESULT_ERROR  = 0;
        public const int COMMRESULT_DONE   = 1;
        public const int COMMRESULT_REASSIGN = 2;
        public const int COMMRESULT_CANCEL = 3;

        /// <summary>
        /// States of the ReceiveActivityXml loop. EVENT_WAIT has no case there, so it falls to the
        /// default branch, which sleeps a second and loops.
        /// </summary>
        private const int EVENT_COLLECT = 1;
        private const int EVENT_STOP = 2;
        private const int EVENT_WAIT = 3;
        private const int EVENT_SET_TIME = 4;
        private const int EVENT_CHECK_TIME = 7;
        private const int EVENT_SET_DST = 8;

        /// <summary>
        /// Polled once a second by Connect's search loop; setting it true ends the search and makes
        /// Sync report CANCEL.
        /// </summary>
        public bool IsCancelled { get; set; }

        private readonly SynchronizerDelegate _delegate;
        /// <summary>
        /// Next state of the ReceiveActivityXml loop, set by each step through performEvent.
        /// </summary>
        private int _nextEvent;
        private Authenticate _authenticateInfo;
        private GetConfiguration _configInfo;
        private Communication _jobClock;
        /// <summary>
        /// Bluetooth address recorded by OnDiscoveryComplete; any nonzero value ends Connect's
        /// polling loop and selects Bluetooth.
        /// </summary>
        private long _jobClockAddress;
        /// <summary>
        /// Daylight-saving settings filled by ProcessRefreshXml and applied by SetDst. A start or
        /// end left at MinValue makes SetDst send nothing.
        /// </summary>
        private bool _daylightSavingsObserved;
        private DateTime _daylightSavingsStart;
        private DateTime _daylightSavingsEnd;
        private int _daylightSavingsDelta;
        /// <summary>
        /// Time chosen in OnTimeDifferenceResolved and written to the clock by SetTime.
        /// </summary>
        private DateTime _jobClockNewTime;
        /// <summary>
        /// When non-null, Connect skips discovery and opens USB directly.
        /// </summary>
        private HID _hid;
        /// <summary>
        /// Set at the start of Sync and cleared after SynchronizerCompleted on the normal path;
        /// read through IsSyncing.
        /// </summary>
        private bool _isSyncing;

        public Synchronizer(SynchronizerDelegate syncDelegate)
        {
            _delegate = syncDelegate;
        }

		/// <summary>
		/// Each step is guarded by status, so the first failure skips the rest. After the guarded
		/// steps the wait dialog is hidden and Disconnect runs, even if a step threw.
		/// SynchronizerCompleted then gets the final result. Both dates at MinValue means read
		/// everything uncollected and mark it collected; any other pair reads that range and leaves
		/// the flag alone.
		/// </summary>
		public void Sync(bool resignAfterSync, byte[] refreshXml, string gatewayNickname, DateTime startDate, DateTime stopDate)
		{
            _isSyncing = true;

            LogFile.Instance.Info ( "ModuleJobClockReader.Sync()" ) ;

			string message = null ;
            int recordCount = -1 ;
            int result = Synchronizer.COMMRESULT_DONE;
            // Battery code for the delegate: 3 stays when the check never ran (failure or cancel),
            // 1 means low, 0 means normal.
            int powerCode = 3;

            bool status = true;
            // The returned id names this wait dialog in every later wait call.
            var id = _delegate.SynchronizerShowWait();

            try
            {
                if (status)
                {
                    _delegate.SynchronizerUpdateWaitStatus(id, "Looking for JobClock");
                    if ( Bluetooth.SupportedRadio ) {
                        _delegate.SynchronizerUpdateWaitCaption(id, "Enable Bluetooth on the JobClock or plug it in via USB");
                    }
                    else {
                        _delegate.SynchronizerUpdateWaitCaption(id, "Plug a JobClock into USB");
                    }
                    bool didCancel;
                    // Blocks for up to 90 s with a Bluetooth radio or 20 s without, polling
                    // IsCancelled each second.
                    status = Connect(out didCancel);
                    // On cancel, Connect has already stopped discovery and disposed its USB
                    // handle, so Sync returns at once with CANCEL and an empty message list.
                    if ( didCancel ) {
                        _delegate.SynchronizerHideWait(id) ;
                        _delegate.SynchronizerCompleted(Synchronizer.COMMRESULT_CANCEL, null, powerCode, resignAfterSync, new List<ModuleAddInViews.ModuleMessage>());
                        return ;
                    }
                    if ( !status )
                    {
                        message = "No JobClocks found. Verify the JobClock is in Bluetooth mode or connected via USB and then try syncing again.";
                        result = Synchronizer.COMMRESULT_REASSIGN ;
                    }
                    // Once the search ends, cancel is turned off in the wait dialog; no later step
                    // checks IsCancelled.
                    _delegate.SynchronizerWaitCancelDisable(id);

                    _delegate.SynchronizerUpdateWaitCaption(id, "");
                }

                if (status)
                {
                    // Authentication must succeed before configuration is read. Both results feed
                    // the battery check and the session XML later.
                    if (_jobClock.Connected)
                    {
                        _authenticateInfo = _jobClock.Authenticate("0000");
                    }
                    else
                    {
                        status = false;
                    }

                    if (_jobClock.Authenticated)
                    {
                        _configInfo = _jobClock.GetConfiguration();
                    }
                    else
                    {
                        status = false;
                    }

					// Over USB the button stays locked for the whole session; Disconnect calls
					// LockiButton(false) to release it.
					if ( _jobClock.CommunicationType == CommunicationType.Usb )
					{
						_jobClock.LockiButton(true) ;
					}
                }

                if (status)
                {
                    _delegate.SynchronizerUpdateWaitStatus(id, "Checking JobClock");
                    // A null refreshXml passes without touching the DST dates.
                    status = ProcessRefreshXml(refreshXml);
                }

                if (status)
                {
                    _delegate.SynchronizerUpdateWaitStatus(id, "Collecting Records");
					string activityXml;
                    // ReceiveActivityXml itself returns true; its failures surface as exceptions
                    // caught below.
                    status = ReceiveActivityXml(out activityXml, out recordCount, gatewayNickname, startDate, stopDate);
                    if ( status  &&  activityXml != null )
                    {
                        status = _delegate.SynchronizerStoreActivityXml(activityXml);
                    }

					// Marking happens only after the XML was stored, so a store failure leaves the
					// records uncollected for the next full read.
					if ( status  &&  startDate == DateTime.MinValue  &&  stopDate == DateTime.MinValue )
					{
						_jobClock.MarkDataCollected();
					}

					if ( status )
					{
						// Sets the clock to the PC's local time after collection.
						SetJobClockTime();

                        if ( IsBatteryLow(_authenticateInfo.Voltage, _configInfo.ModelNumber) )
                        {
							powerCode = 1;
						}
						else
						{
							powerCode = 0;
						}
					}
                }
            }
            catch (Exception ex)
            {
                LogFile.Instance.Error(ex.ToString());
                status = false;
                // Only this exception gets its own message; every other exception ends up with the
                // generic failure text chosen below.
                if ( ex is garsaTra.Communication.JobClock.ACKNotReceivedException )
                {
                    message = "Failed to collect from JobClock. Restart the SyncCenter and try again. If the problem continues contact MitaTo Support at 555-555-0100" ;
                }
            }

            _delegate.SynchronizerHideWait(id);

            try
            {
                // Runs on success and failure alike, so the clock link is released before
                // completion is reported.
                Disconnect();
            }
            catch (Exception ex)
            {
                LogFile.Instance.Error(ex.ToString());
                status = false;
            }

            var messages = new List<ModuleAddInViews.ModuleMessage>();

            if ( status )
            {
                // recordCount stays -1 when collection never ran, and special events are excluded from the
                // count, so zero or fewer reads as nothing to collect.
                if ( recordCount <= 0 ) {
                    message = "No records need to be collected";
                }
                else if ( recordCount == 1 ) {
                    message = "Collected one time record";
                }
                else {
                    message = String.Format ( "Collected {0} time records", recordCount ) ;
                }
                messages.Add( new ModuleAddInViews.ModuleMessage ( message, "success" ) );
            }
            else
            {
                // A message set earlier (no clock found, acknowledgement failure) is kept;
                // otherwise the generic failure text is used.
                if ( message == null )
                {
                    message = "Failed to collect from JobClock. Please try again and if the problem continues contact MitaTo Support at 555-555-0100";
                }
                messages.Add( new ModuleAddInViews.ModuleMessage ( message, "failure" ) );
                // Every failure path ends as ERROR here, replacing the REASSIGN set when no clock
                // was found.
                result = Synchronizer.COMMRESULT_ERROR ;
            }
            _delegate.SynchronizerCompleted(result, message, powerCode, resignAfterSync, messages);

            _isSyncing = false;
        }

        public bool IsSyncing
        {
            get { return _isSyncing; }
        }

		/// <summary>
		/// With _hid set, opens USB at once. Otherwise it starts Bluetooth discovery when a radio
		/// is supported and polls once a second until a discovered address or a USB connection
		/// appears, or time runs out. After the loop a discovered address wins, so Bluetooth is
		/// used even if USB also connected. A timeout returns false with didCancel false.
		/// </summary>
		public bool Connect(out bool didCancel)
		{
            didCancel = false;

			if ( _hid != null )
			{
				var jobClock = new Communication(CommunicationType.Usb);
				jobClock.Connect() ;
				jobClock.LockiButton(true) ;
				_jobClock = jobClock ;
				return true ;
			}

			if ( Bluetooth.SupportedRadio ) {
				DiscoveryManager.Instance().Start ( this ) ;
			}
			var usbJobClock = new Communication(CommunicationType.Usb);

			// Discovery process steals ports from serial UIM, we need more time for discovery to timeout before looking for wired
			int howLongToLook ;
			// Limits are milliseconds checked against the stopwatch: 90 s with a Bluetooth radio,
			// 20 s for USB only.
			if ( Bluetooth.SupportedRadio ) {
				howLongToLook = 90000 ;
			}
			else {
				howLongToLook = 20000 ;
			}
			var stopwatch = new Stopwatch();
			stopwatch.Start();
			while ( stopwatch.ElapsedMilliseconds < howLongToLook ) {
                if ( IsCancelled )
                {
                    didCancel = true;
                    StopDiscovery() ;
                    usbJobClock.Dispose();
                    return false;
                }

				// Written by OnDiscoveryComplete from the discovery callback while this loop runs.
				if ( _jobClockAddress != 0 ) {
					break ;
				}
				if ( usbJobClock.Connect() ) {
					break ;
				}
				Utils.Sleep ( 1000 ) ;
			}
			// Discovery is stopped on this path as well as the cancel path before any connection
			// is opened.
			StopDiscovery() ;
			if ( _jobClockAddress != 0 ) {
				_jobClock = new Communication(CommunicationType.Bluetooth);
				_jobClock.Connect(_jobClockAddress);
				return _jobClock.Connected;
			}

			if ( usbJobClock.Connected ) {
				usbJobClock.LockiButton(true) ;
				_jobClock = usbJobClock ;
				return true ;
			}
			return false ;
		}

        /// <summary>
        /// Decodes the bytes as UTF-8 and lets Utils fill the four DST fields; a false return from
        /// the extractor fails the sync. Observed is set true first and stays true when refreshXml
        /// is null. Malformed XML throws from LoadXml into Sync's catch.
        /// </summary>
        public bool ProcessRefreshXml(byte[] refreshXml)
        {
            _daylightSavingsObserved = true;
            if (refreshXml == null)
            {
                return true;
            }

            var document = new XmlDocument();
            document.LoadXml(Encoding.UTF8.GetString(refreshXml));
            var result = Utils.ExtractDaylightSavingsSettings(document, out _daylightSavingsObserved, out _daylightSavingsStart, out _daylightSavingsEnd, out _daylightSavingsDelta);
            if (!result)
            {
                LogFile.Instance.Info("Error while extracting daylight savings settings");
            }
            return result;
        }

        /// <summary>
        /// Starts at EVENT_CHECK_TIME and runs whichever step _nextEvent names until one sets
        /// EVENT_STOP. In the shown steps the path is CheckTime, Collect, SetDst, stop; SetTime is
        /// reached only through OnTimeDifferenceResolved. An unknown value keeps the loop sleeping
        /// until something sets _nextEvent.
        /// </summary>
        public bool ReceiveActivityXml(out string activityXml, out int recordCount, string gatewayNickname, DateTime startDate, DateTime stopDate)
        {
            activityXml = null;
            recordCount = 0;
            _nextEvent = EVENT_CHECK_TIME;
            bool stop = false;

            while (!stop)
            {
                switch (_nextEvent)
                {
                    case EVENT_CHECK_TIME:
                        CheckTime();
                        break;
                    case EVENT_COLLECT:
                        Collect(out activityXml, out recordCount, gatewayNickname, startDate, stopDate);
                        break;
                    case EVENT_SET_TIME:
                        SetTime();
                        break;
                        case EVENT_SET_DST:
                        SetDst();   // May set DST
                        break;
                    case EVENT_STOP:
                        stop = true;
                        break;
                    default:
                        Utils.Sleep(1000);      // Wait for status events
                        break;
                }
            }
            return true;
        }

        private void performEvent(int nextEvent)
        {
            _nextEvent = nextEvent;
        }

        /// <summary>
        /// Only model 0x02 maps to kind 0x02; every other model number maps to 0x01.
        /// </summary>
        private static short GetJobClockKind(int jobClockModel)		// Kind corresponds to the hardware variable in the XML within the TimeRecord, but its not the model read from the clock
        {
            if (jobClockModel == 0x02)	// Hornet
            {
                return 0x02;
            }
            return 0x01;
        }

        /// <summary>
        /// Thresholds are in Authenticate.Voltage's own units. For example, voltage 180 is low for
        /// model 0x02 (below 188) but not for model 0x01 (not below 177).
        /// </summary>
        private static bool IsBatteryLow(int voltage, int jobClockModel)
        {
            if ( GetJobClockKind(jobClockModel) == 0x02 )
            {
                return voltage < 188;
            }
            else
            {
                return voltage < 177;
            }
        }

		/// <summary>
		/// Errors from stopping discovery are logged and swallowed so they cannot fail Connect.
		/// </summary>
		private void StopDiscovery()
		{
			try
			{
				DiscoveryManager.Instance().Stop();
			}
			catch ( Exception ex )
			{
				LogFile.Instance.Exception(ex);
			}
		}

		/// <summary>
		/// Keeps only the first clock in the list. Calls arriving after a connection exists or an
		/// address is set are ignored, so a later result cannot switch clocks. A null or empty list
		/// leaves the address at 0, and Connect keeps polling.
		/// </summary>
		public void OnDiscoveryComplete(JobClocks jobClocks)
		{
			if ( _jobClock != null  ||  _jobClockAddress != 0 )
			{
				return;
			}

			if ( jobClocks != null  &&  jobClocks.Count > 0 )
			{
				foreach ( JobClock jobClock in jobClocks )
				{
					_jobClockAddress = jobClock.Address;
                    // Logs the address as eight hex digits, e.g. 255 becomes 000000FF.
                    LogFile.Instance.Info(String.Format("Discovered: {0}", String.Format("{0:X8}", _jobClockAddress)));
					return ;
				}
			}
		}

		/// <summary>
		/// Unlocks the USB button, closes the link if it is still open, disposes it and clears
		/// _jobClock. Exceptions are logged only.
		/// </summary>
		private void Disconnect()
        {
            try
            {
                if (_jobClock != null)
                {
                    if (_jobClock.CommunicationType == CommunicationType.Usb)
                    {
                        _jobClock.LockiButton(false);
                    }

                    if (_jobClock.Connected == true)
                    {
                        _jobClock.Disconnect();
                    }

                    _jobClock.Dispose();
                    _jobClock = null;
                }
            }
            catch (Exception ex)
            {
                LogFile.Instance.Exception(ex);
            }
        }

		/// <summary>
		/// Uses the PC clock, unlike SetTime, which writes the resolved _jobClockNewTime.
		/// </summary>
		private void SetJobClockTime()
		{
			_jobClock.SetTime(DateTime.Now);
		}

        /// <summary>
        /// Acts only for kind 0x02 clocks with both dates known; otherwise it goes straight to
        /// stop. When DST is observed, it sends both dates with the same delta, but only if both
        /// are still in the future. When it is not observed, it sends SetDaylightSavingTime(true,
        /// true).
        /// </summary>
        private void SetDst()
        {
            try
            {
                if ( GetJobClockKind(_configInfo.ModelNumber) != 0x02 )	// hornet
                {
                    performEvent(EVENT_STOP);
                    return;
                }

                if (_daylightSavingsStart == DateTime.MinValue  ||  _daylightSavingsEnd == DateTime.MinValue)
                {
                    performEvent(EVENT_STOP);
                    return;
                }

                if (_daylightSavingsObserved)
                {
                    // sanity check, jobClockTimes of MaxValue et al not being used here, we already checked
                    if (_daylightSavingsStart < DateTime.Now  ||  _daylightSavingsEnd < DateTime.Now)
                    {
                        LogFile.Instance.Error(String.Format("InvalidDST:F={0}:B={1}:N={2}", _daylightSavingsStart, _daylightSavingsEnd, DateTime.Now));
                    } 
                    else
                    {
                        _jobClock.SetDaylightSavingTime(_daylightSavingsStart, (ushort)_daylightSavingsDelta, _daylightSavingsEnd, (ushort)_daylightSavingsDelta);
                    }
                }
                else
                {
                    _jobClock.SetDaylightSavingTime(true, true);
                }
            }
            catch (Exception ex)
            {
                LogFile.Instance.Exception(ex);
            }
            // Reached after the catch too, so an exception here still ends the loop.
            performEvent(EVENT_STOP);
        }

        private void SetTime()
        {
            _jobClock.SetTime(_jobClockNewTime);
            performEvent(EVENT_COLLECT);
        }

        /// <summary>
        /// Moves straight to collection; no time comparison is made here.
        /// </summary>
        private void CheckTime()
        {
            performEvent(EVENT_COLLECT);
        }

        /// <summary>
        /// MaxValue stops without collecting, MinValue collects without changing the time, and any
        /// other value is written by SetTime before collecting.
        /// </summary>
        private void OnTimeDifferenceResolved(DateTime newJobClockTime)
        {
            if (newJobClockTime == DateTime.MaxValue)
            {
                performEvent(EVENT_STOP);
            } 
            else
            {
                if (newJobClockTime != DateTime.MinValue)
                {
                    _jobClockNewTime = newJobClockTime;
                    performEvent(EVENT_SET_TIME);
                }
                else
                {
                    performEvent(EVENT_COLLECT);
                }
            }
        }

		private void Collect(out String activityXml, out int timeRecordCount, string gatewayNickname, DateTime startDate, DateTime stopDate)
		{
			TimeRecords events;
			// Both dates MinValue means collect everything uncollected; Sync marks it collected
			// once stored. A range read leaves the collected flag alone.
			if ( startDate == DateTime.MinValue  &&  stopDate == DateTime.MinValue )
			{
				events = _jobClock.GetTimeRecords();
			}
			else
			{
				events = _jobClock.GetTimeRecords(startDate, stopDate);
			}

			int rawEventCount = 0;
			activityXml = CreateSessionXml(_jobClock, _configInfo, _authenticateInfo, events, out rawEventCount, gatewayNickname);
			// The reported count excludes special events, while the XML lists every record. For
			// example, 10 records with 2 special events report 8 but produce 10 rawEvent elements.
			timeRecordCount = CountTimeRecords(events);

			// DST is applied only after collection, and it sets the stop that ends the loop.
			performEvent(EVENT_SET_DST);
		}

		private static int CountTimeRecords(TimeRecords records)
		{
			// Collect can pass null when no records were returned; that counts as zero.
			if ( records == null )
			{
				return 0;
			}
			int count = 0;
			foreach ( TimeRecord record in records )
			{
				if ( SpecialEvent.IsSpecialEvent(record.KeytabSerialNumber) == TouchSpecialEvent.None )
				{
					count++ ;
				}
			}
			return count;
		}

		/// <summary>
		/// Creates a child with text content under parentElement and returns it for further
		/// nesting.
		/// </summary>
		private XmlElement AddElement(XmlDocument doc, XmlElement parentElement, String name, String value)
		{
			var element = doc.CreateElement(name);
			element.InnerText = value;
			parentElement.AppendChild(element);
			return element;
		}

		/// <summary>
		/// Builds a jobClockNET root holding packet, device, application, sessions/session,
		/// collector, clock and rawEvents. The XML text is returned for the delegate to store.
		/// </summary>
		private String CreateSessionXml(Communication jobClock, GetConfiguration configuration, Authenticate authenticate, TimeRecords timeRecords, out Int32 rawEventCount, string gatewayNickname)
		{
			rawEventCount = 0;

			var document = new XmlDocument();
			document.LoadXml("<?xml version=\"1.0\" encoding=\"UTF-8\" ?><jobClockNET></jobClockNET>");
			var rootElement = document.DocumentElement;

			// Packet
			var packetElements = document.CreateElement("packet");
			packetElements.SetAttribute("validation", String.Empty);
			packetElements.SetAttribute("validationType", "0");
			// Packet date uses the sortable "s" pattern of local PC time; the other dates go
			// through FormatXml.
			packetElements.SetAttribute("createdDate", String.Format("{0:s}", DateTime.Now));
			rootElement.AppendChild(packetElements);

			packetElements.AppendChild(Utils.CreatePacketDeviceElement(document, gatewayNickname));

			// Application
			var applicationElement = document.CreateElement("application");
			applicationElement.SetAttribute("schemaID", "100");
			packetElements.AppendChild(applicationElement);
			AddElement(document, applicationElement, "name", "JobClock Reader for SyncCenter");
            AddElement(document, applicationElement, "version", Assembly.GetExecutingAssembly().GetName().Version.ToString());

			// Sessions
			var sessionsElements = document.CreateElement("sessions");
			sessionsElements.SetAttribute("schemaID", "100");
			packetElements.AppendChild(sessionsElements);

			// Session
			var sessionElement = document.CreateElement("session");
			// A fresh GUID per call gives each sync a distinct session id.
			sessionElement.SetAttribute("guid", Guid.NewGuid().ToString());
			sessionElement.SetAttribute("date", FormatXml.FormatDateTime(DateTime.Now));
			sessionsElements.AppendChild(sessionElement);

			// Collector
			var collectorElement = document.CreateElement("collector");
			collectorElement.SetAttribute("type", "PC");
			// The collector and clock dates both come from the clock's authentication time, not
			// the PC.
			collectorElement.SetAttribute("date", FormatXml.FormatDateTime(authenticate.DateTime));
			sessionElement.AppendChild(collectorElement);
			AddElement(document, collectorElement, "name", gatewayNickname);
			AddElement(document, collectorElement, "version", Assembly.GetExecutingAssembly().GetName().Version.ToString());

			// Clock
			string clockType = null;
			// The first two serial characters pick the clock type; any other prefix leaves
			// clockType null. A serial shorter than two characters throws, and Sync catches it.
			switch ( configuration.SerialNumber.Substring(0, 2) )
			{
			case "50":
				clockType = "JobClock 2";
				break;
			case "51":
				clockType = "JobClock/EX";
				break;
			case "60":
				clockType = "JobClock Hornet";
				break;
			}
			var clockElement = document.CreateElement("clock");
			clockElement.SetAttribute("type", clockType);
			clockElement.SetAttribute("date", FormatXml.FormatDateTime(authenticate.DateTime));
			sessionElement.AppendChild(clockElement);
			AddElement(document, clockElement, "serialNumber", configuration.SerialNumber);
			AddElement(document, clockElement, "voltage", authenticate.Voltage.ToString() );
			AddElement(document, clockElement, "firmware", configuration.FirmwareVersion.ToString());
			AddElement(document, clockElement, "model", configuration.ModelNumber.ToString());
			AddElement(document, clockElement, "hardware", configuration.HardwareVersion.ToString());

			// Raw Events
			if (timeRecords != null)
			{
				var rawEventsElement = document.CreateElement("rawEvents");
				rawEventsElement.SetAttribute("type", "JobClock");
				sessionElement.AppendChild(rawEventsElement);

				foreach (TimeRecord timeRecord in timeRecords)
				{
					var rawEventElement = document.CreateElement("rawEvent");
					rawEventElement.SetAttribute("date", FormatXml.FormatDateTime(timeRecord.DateTime));
					rawEventsElement.AppendChild(rawEventElement);
					AddElement(document, rawEventElement, "entityID", timeRecord.KeytabSerialNumber);
				}
			}

			return document.InnerXml;
		}
	}
}
