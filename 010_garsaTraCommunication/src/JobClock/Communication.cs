/*
 * Drives a request/response protocol with a time clock over one transport link, chosen by type in
 * the constructor. Most public operations build a Command, write its Send() bytes, read a
 * fixed-length reply into that same object through TransmitReceive, and return it. Record
 * downloads go through ProcessTimeRecordStream instead, which reads fixed-size records until the
 * stream ends or the limit set by SetDownloadSize is reached; ResumeDownload calls continue from
 * there. A BackgroundWorker polls serial links for status packets and raises RealTime. Every
 * exchange holds the lock on this object and raises _transmitting so the poller stays out.
 * Authenticate records the authenticated state and the uncollected-record count from the device's
 * reply.
 */
using System;
using System.ComponentModel;

using garsaTra.Common;
using garsaTra.Common.JobClock;
using garsaTra.Communication.JobClock.Bluetooth;
using garsaTra.Logging;
// The device's status byte, whose Authenticated bit Authenticate reads, is DeviceStatus.
using SecurityStatus = garsaTra.Communication.JobClock.DeviceStatus;

namespace garsaTra.Communication.JobClock
{
	// 009's JobClock TimeRecords, not 003's garsaTra.TimeRecords, which the bare name finds first.
	using TimeRecords = garsaTra.Common.JobClock.TimeRecords;

	public class Communication:IDisposable
	{
		#region "Member Variables"

		/// <summary>
		/// Record count from the last successful authentication reply; CheckAuthentication resets
		/// it to 0 whenever a check fails.
		/// </summary>
		private int _uncollectedRecords;
		/// <summary>
		/// Written by CheckAuthentication or the public setter; no other member of this class reads
		/// it before sending commands.
		/// </summary>
		private bool _authenticated;
		/// <summary>
		/// Transport picked in the constructor; it stays null for a type no case matches, and
		/// Dispose clears it, after which the members that test for null return false.
		/// </summary>
		private ICommunication _comm;
		/// <summary>
		/// Record limit used by ProcessTimeRecordStream, set through SetDownloadSize; 0 means read
		/// until the device ends the stream.
		/// </summary>
		private short _recordCount;
		/// <summary>
		/// True while a command exchange or record stream is running, so the status poller does not
		/// read bytes that belong to a reply.
		/// </summary>
		private bool _transmitting;
		/// <summary>
		/// Runs the serial status poller; it reports each status packet as progress value 1.
		/// </summary>
		private BackgroundWorker _worker = new BackgroundWorker();
		#endregion "Member Variables"

		#region "Events"

		/// <summary>
		/// Raised by AddTimeRecords for each processed or rejected line, and once when the file or
		/// transport check fails.
		/// </summary>
		public event CommunicationStatusHandler Status;

		/// <summary>
		/// Raised with the 11 payload bytes of each status packet the poller reads.
		/// </summary>
		public event RealTimeEventHandler RealTime;

		#endregion "Events"

		#region "Constructor and Destructor"

		/// <summary>
		/// Maps the transport type to its ICommunication implementation and wires up the worker,
		/// but does not start it; RealTimeStart does that.
		/// </summary>
		public Communication(CommunicationType type)
		{
			switch(type)
			{
				case CommunicationType.IrDA:
					_comm = new IrDA();
					break;
				case CommunicationType.Bluetooth:
					_comm = new garsaTra.Communication.Bluetooth();
					break;
				case CommunicationType.HID:
					_comm = new HID();
					break;
				case CommunicationType.Serial:
					_comm = new Serial();
					break;
			}
			_worker.WorkerSupportsCancellation = true;
			_worker.WorkerReportsProgress = true;
			_worker.DoWork += new DoWorkEventHandler(_worker_DoWork);
			_worker.ProgressChanged +=new ProgressChangedEventHandler(_worker_ProgressChanged);
		}

		private void _worker_DoWork(object sender, DoWorkEventArgs e)
		{
			byte[] data = null;
			// Runs only on serial links and ends when the link drops or cancellation is requested;
			// on other transports DoWork returns at once.
			while(_comm.CommunicationType == CommunicationType.Serial && _comm.Connected && !_worker.CancellationPending)
			{
				System.Threading.Thread.Sleep(1000);
				// Polls every 20 ms while no exchange is running; once one starts, this loop exits
				// and the outer loop waits a second before polling resumes.
				while(!_transmitting && !_worker.CancellationPending)
				{
					System.Threading.Thread.Sleep(20);
					try
					{
						// The flag is checked again under the lock every exchange holds, so a read
						// cannot start while an exchange has the flag raised.
						lock(this)
						{
							if(_transmitting)
								continue;
							// Reads one 12-byte frame; a TimeoutException only means no packet
							// arrived, and the loop tries again.
							data = _comm.Read(12);
						}
						// Only frames whose first byte is the status-packet marker are reported,
						// and other frames are dropped; data[1..11] becomes packet[0..10].
						if(data[0] == (byte)DataSegment.StatusPacket)
						{
							byte[] packet = new byte[11];
							for(int i = 1; i < 12; i++)
								packet[i-1] = data[i];
							_worker.ReportProgress(1, packet);
						}
					}
					catch(TimeoutException)
					{
					}
					catch(Exception)
					{
						// Any other read failure requests cancellation, which ends both loops at
						// their next test.
						_worker.CancelAsync();
					}
				}
			}
		}

		private void _worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// Progress value 1 marks a status packet; the handler is invoked through the worker's
			// ProgressChanged event, not from DoWork itself.
			if(e.ProgressPercentage == 1)
				if(RealTime != null)
					RealTime(this, new RealTimeStatusEventArgs((byte[])e.UserState));
		}

		#endregion "Constructor and Destructor"

		#region "Communication"
		public bool Connected
		{
			get
			{
				if(_comm != null)
					return _comm.Connected;
				return false;
			}
		}

		public bool Connect()
		{
			if(_comm != null)
				return _comm.Connect();
			return false;
		}
		/// <summary>
		/// Bluetooth connects to the address with PIN security, serial passes the address
		/// unchanged, and other transports ignore it and connect plainly; the result is false when
		/// there is no transport.
		/// </summary>
		public bool Connect(long address)
		{
			bool connected = false;

			if(_comm != null)
			{
				switch(_comm.CommunicationType)
				{
					case CommunicationType.Bluetooth:
						connected = _comm.Connect(address, Bluetooth.Security.PIN);
						break;
					case CommunicationType.Serial:
						connected = _comm.Connect(address);
						break;
					default:
						connected = _comm.Connect();
						break;
				}
			}
			return connected;
		}

		public void Disconnect()
		{
			if(_comm != null)
				_comm.Disconnect();
		}

		public bool HasDevice
		{
			get
			{
				if(_comm != null)
					return _comm.HasDevice;
				return false;
			}
		}

		public ICommunication CommunicationObject
		{
			get
			{
				return _comm;
			}
		}
		public CommunicationType CommunicationType
		{
			get
			{
				return _comm.CommunicationType;
			}
		}

		/// <summary>
		/// The setter lets a caller overwrite the state that CheckAuthentication recorded.
		/// </summary>
		public bool Authenticated
		{
			get
			{
				return _authenticated;
			}
			set
			{
				_authenticated = value;
			}
		}

		public int UncollectedRecords
		{
			get
			{
				return _uncollectedRecords;
			}
		}

		/// <summary>
		/// Tries the given code first. If the device does not report authenticated and the code is
		/// not blank, it retries once with an empty code and returns that second reply, so the
		/// returned object and the stored state come from the retry.
		/// </summary>
		public Authenticate Authenticate(string securityCode)
		{
			Authenticate oAuthenticate = new Authenticate(securityCode);

			TransmitReceive(oAuthenticate);
			if(!CheckAuthentication(oAuthenticate))
				if(securityCode.Trim().Length != 0)
				{
					oAuthenticate = new Authenticate(string.Empty);
					
					TransmitReceive(oAuthenticate);
					CheckAuthentication(oAuthenticate);
				}
			return oAuthenticate;
		}
		/// <summary>
		/// Resets both fields before checking, so a failed attempt clears any earlier
		/// authentication. It then masks the reply's status byte with the Authenticated bit and, if
		/// that bit is set, stores the reply's record count.
		/// </summary>
		private bool CheckAuthentication(Authenticate authenticate)
		{
			_authenticated = false;
			_uncollectedRecords = 0;
			if((SecurityStatus)((byte)(authenticate.Status ) & (byte)(SecurityStatus.Authenticated)) == SecurityStatus.Authenticated)
			{
				_authenticated = true;
				_uncollectedRecords = authenticate.Records;
			}
			return _authenticated;

		}

		public GetConfiguration GetConfiguration()
		{
			GetConfiguration oGetConfiguration = new GetConfiguration();

			TransmitReceive(oGetConfiguration);
			return oGetConfiguration;
		}

		/// <summary>
		/// The address goes into the command's 6-byte buffer; longer input is cut at 6 bytes.
		/// </summary>
		public SetBluetoothAddress SetBluetoothAddress(byte[] Address)
		{
			SetBluetoothAddress oSetAddress = new SetBluetoothAddress();
			oSetAddress.Address = Address;

			TransmitReceive(oSetAddress);
			return oSetAddress;
		}

		public GetConfiguration2 GetConfiguration2()
		{
			GetConfiguration2 oGetConfiguration2 = new GetConfiguration2();
			
			TransmitReceive(oGetConfiguration2);
			return oGetConfiguration2;			
		}

		/// <summary>
		/// Both overloads build the command and send it. This one passes the code array through as
		/// given; the string overload ASCII-encodes at most 8 characters.
		/// </summary>
		public void SetConfiguration(byte[] securityCode, byte stutterTouch, byte lowBattery, DeviceConfiguration configuration)
		{
			SetConfiguration oSetConfiguration;

			oSetConfiguration = new SetConfiguration(securityCode, stutterTouch, lowBattery, configuration);
			SetConfiguration(oSetConfiguration);
		}

		public void SetConfiguration(string securityCode, byte stutterTouch, byte lowBattery, DeviceConfiguration configuration)
		{
			SetConfiguration oSetConfiguration;

			oSetConfiguration = new SetConfiguration(securityCode, stutterTouch, lowBattery, configuration);
			SetConfiguration(oSetConfiguration);
		}

		public void SetConfiguration(SetConfiguration setConfiguration)
		{
			TransmitReceive(setConfiguration);
		}

		public void SetConfiguration2(bool irDA, bool bluetooth, 
			byte touchHoldTime, bool wwvb, 
			ulong keytabStartRange, ulong keytabStopRange, 
			DeviceConfiguration2 configuration, int UTCOffset, ushort DSTOffset, ushort timeChangeThreshold, string pin, byte bluetoothTimeout)
		{
			SetConfiguration2 oSetConfiguration2;

			oSetConfiguration2 = new SetConfiguration2(irDA, bluetooth, touchHoldTime, wwvb, keytabStartRange, keytabStopRange, configuration, UTCOffset, DSTOffset, timeChangeThreshold, pin, bluetoothTimeout);
			SetConfiguration2(oSetConfiguration2);
		}

		public void SetConfiguration2(SetConfiguration2 setConfiguration2)
		{
			TransmitReceive(setConfiguration2);
		}

		#endregion "Communication"

		#region "iButton Communication"


		/// <summary>
		/// Whatever record limit the last SetDownloadSize call left in _recordCount still applies
		/// here.
		/// </summary>
		public TimeRecords GetTimeRecords()
		{
			GetUncollectedData oGetUncollectedData;

			oGetUncollectedData = GetUncollectedData();
			return oGetUncollectedData.TimeRecords;
		}

		public TimeRecords GetTimeRecords(DateTime startDate, DateTime endDate)
		{
			GetSpecificData oGetSpecificData;

			oGetSpecificData = GetSpecificData(startDate, endDate);
			return oGetSpecificData.TimeRecords;
		}

		/// <summary>
		/// The write and the whole record stream happen under one lock, so no other exchange or
		/// status poll interleaves with the records. The stream expects a leading ACK and uses the
		/// 10 s read timeout.
		/// </summary>
		public GetUncollectedData GetUncollectedData()
		{
			GetUncollectedData oGetUncollectedData = new GetUncollectedData();
			lock(this)
			{
				_comm.Write(oGetUncollectedData.Send());

				ProcessTimeRecordStream(oGetUncollectedData, true, true);
			}
			return oGetUncollectedData;
		}

		/// <summary>
		/// Sets the limit, downloads the first batch, then resumes into the same TimeRecords until
		/// the device signals the end, so the result holds every batch; on HID the limit is 0 and
		/// no resume happens.
		/// </summary>
		public GetUncollectedData GetUncollectedData(short downloadSize)
		{
			GetUncollectedData oGetUncollectedData;

			SetDownloadSize(downloadSize);
			oGetUncollectedData = GetUncollectedData();
			ContinueDownload(oGetUncollectedData.TimeRecords);
			
			return oGetUncollectedData;
		}

		/// <summary>
		/// Reads the reply to a download command already written. It gathers bytes into buffer
		/// until RecordSize have arrived and hands each full record to command.Receive. It stops on
		/// an empty read, on Receive returning -1, or after _recordCount records (0 means no
		/// limit). It returns true only when the count limit stopped it: with a limit of 50 and 120
		/// records, it returns true after 50.
		/// </summary>
		private bool ProcessTimeRecordStream(Command command, bool unCollected, bool hasACK)
		{
			bool done = false;
			int recordsCnt = 0;
			// Uncollected downloads wait 10 s per read; specific-date and resume streams wait 30
			// s.
			int timeoutTime = 10000;

			if(!unCollected) timeoutTime = 30000;

			// The callers hold the lock from the write on, which keeps out the status reader and
			// TransmitReceive; the flag also stops the status reader's polling loop.
			_transmitting = true;
			try
			{
				byte[] data;
				int index = 0;
				byte[] buffer = new byte[command.RecordSize];


				//Get ACK
				if(hasACK)
				{
					// The first byte must be the ACK byte, before any record arrives, or the
					// stream is rejected with ACKNotReceivedException.
					data = _comm.Read(1, timeoutTime);
					if(data[0] != (byte)MessageType.ACK)
						throw new ACKNotReceivedException();
				}

				data = _comm.Read(command.RecordSize, timeoutTime);
				done = data.Length == 0;
				while(!done && (_recordCount == 0 || recordsCnt < _recordCount))
				{
					// A short read leaves a partial record in buffer, and index carries it over so
					// the next read completes it.
					for(int ptr = 0; ptr < data.Length; ptr++)
					{
						buffer[index++] = data[ptr];
						if(index == buffer.Length)
						{
							// -1 marks the end-of-data record; it is not counted, and any bytes
							// left in this read are ignored.
							done = command.Receive(buffer) == -1;
							index = 0;
							if(done) break;
								
							//Increment Records Counter
							recordsCnt++;
						}
					}
					// Reads again only if the stream has not ended and the limit is not reached;
					// with a limit of 3, the loop exits after the third record without another
					// read.
					if(!done && (_recordCount == 0 || recordsCnt < _recordCount))
					{
							data = _comm.Read(command.RecordSize, timeoutTime);
							done = data.Length == 0;
					}
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
			finally
			{
				// Cleared on every path, so the status poller resumes even after an exception.
				_transmitting = false;
			}

			return !done;
		}

		public void SetTime(DateTime dateTime)
		{
			SetTime oSetTime = new SetTime(dateTime);
		
			TransmitReceive(oSetTime);		
		}


		public MarkDataCollected MarkDataCollected()
		{
			MarkDataCollected oMarkDataCollected = new MarkDataCollected();

			TransmitReceive(oMarkDataCollected);
			return oMarkDataCollected;
		}


		public GetSpecificData GetSpecificData(DateTime startDate, DateTime endDate)
		{
			GetSpecificData oGetSpecificData = new GetSpecificData();

			// The range is widened to whole days: a start at 14:30 becomes 00:00:00 of that day,
			// and the end becomes 23:59:59 of its day.
			oGetSpecificData.StartDate = new DateTime(startDate.Year, startDate.Month, startDate.Day, 0, 0,0 );
			oGetSpecificData.EndDate = new DateTime(endDate.Year, endDate.Month, endDate.Day, 23, 59,59 );
			Log.Information("GetSpecificData Communication Type: {0}, Start Date: {1}, End Date: {2}", _comm.CommunicationType, startDate, endDate);
			lock(this)
			{
				_comm.Write(oGetSpecificData.Send());
			
				ProcessTimeRecordStream(oGetSpecificData, false, true);
			}
			return oGetSpecificData;
		}

		public GetSpecificData GetSpecificData(DateTime startDate, DateTime endDate, short downloadSize)
		{
			GetSpecificData oGetSpecificData;

			SetDownloadSize(downloadSize);
			oGetSpecificData = GetSpecificData(startDate, endDate);
			ContinueDownload(oGetSpecificData.TimeRecords);
			
			return oGetSpecificData;
		}
		/// <summary>
		/// Keeps sending ResumeDownload into the same TimeRecords until a resume's last record is
		/// the end marker or no record arrives. It is skipped on HID, where the limit is forced to
		/// 0 and one call has already read everything.
		/// </summary>
		private void ContinueDownload(TimeRecords timeRecords)
		{
			if(_comm.CommunicationType != CommunicationType.HID)
			{
				ResumeDownload oResumeDownload = ResumeDownload(timeRecords);

				while(oResumeDownload.MoreRecords)
					oResumeDownload = ResumeDownload(timeRecords);
			}
		}

		public void SetDaylightSavingTime(DateTime forwardDateTime, ushort forwardDelta,
			DateTime backwardDateTime, ushort backwardDelta )
		{
			SetDaylightSavingTime oSetDST = new SetDaylightSavingTime(forwardDateTime, forwardDelta,
			backwardDateTime, backwardDelta);

			TransmitReceive(oSetDST);		
		}

		public void SetDaylightSavingTime(bool disableForward, bool disableBackward)
		{
			SetDaylightSavingTime oSetDST = new SetDaylightSavingTime(disableForward, disableBackward);

			TransmitReceive(oSetDST);		
		}

		public void SetDaylightSavingTime(SetDaylightSavingTime setDST)
		{
			TransmitReceive(setDST);
		}

		public GetDaylightSavingTime GetDaylightSavingTime()
		{
			GetDaylightSavingTime oGetDST = new GetDaylightSavingTime();

			TransmitReceive(oGetDST);

			return oGetDST;

		}

		/// <summary>
		/// Only writes the command; no reply is read.
		/// </summary>
		public void SetSleeepState()
		{
			SetSleepState oSetSleepState = new SetSleepState();

			TransmitReceive(oSetSleepState, false);
		}

		public void FactoryDefaults()
		{
			FactoryDefaults oFactoryDefaults = new FactoryDefaults();

			TransmitReceive(oFactoryDefaults);		
		}

		public void SetDownloadSize()
		{
			SetDownloadSize( (short)0);
		}

		/// <summary>
		/// The limit is kept locally, because ProcessTimeRecordStream counts against it, and is
		/// also sent to the device; HID always gets 0.
		/// </summary>
		public void SetDownloadSize(short recordCount)
		{
			if(_comm.CommunicationType == CommunicationType.HID)
				recordCount = 0;
			_recordCount = recordCount;
					
			SetDownloadSize oSetDownloadSize = new SetDownloadSize(recordCount);

			TransmitReceive(oSetDownloadSize);		
		}

		public void LockiButton(bool lockInterface)
		{
			LockiButton oLockiButton = new LockiButton(lockInterface);

			TransmitReceive(oLockiButton);
		}


		public ResumeDownload ResumeDownload()
		{
			return ResumeDownload(null);
		}

		/// <summary>
		/// Resume streams have no leading ACK and use the 30 s timeout; records are appended to the
		/// given collection, or to a new one when it is null.
		/// </summary>
		public ResumeDownload ResumeDownload(TimeRecords timeRecords)
		{
			ResumeDownload oResumeDownload = new ResumeDownload(timeRecords);

			lock(this)
			{
				_comm.Write(oResumeDownload.Send());

				ProcessTimeRecordStream(oResumeDownload, false, false);
			}
			return oResumeDownload;
		}

		private void TransmitReceive(Command command)
		{
			TransmitReceive(command, true);
		}

		/// <summary>
		/// Writes the command and, when receive is true, reads exactly ReceiveLength bytes into
		/// command.Receive. All of this runs under the lock with _transmitting raised, and
		/// exceptions from the write, read or parse reach the caller.
		/// </summary>
		private void TransmitReceive(Command command, bool receive)
		{
			lock(this)
			{
				try
				{
					_transmitting = true;

					_comm.Write(command.Send());

					if(receive)
						command.Receive(_comm.Read(command.ReceiveLength));
				}
				catch(Exception ex)
				{
					throw ex;
				}
				finally
				{
					_transmitting = false;
				}
			}
		}

		#endregion "iButton Communication"
		#region "HID Communication"

		/// <summary>
		/// Works only over HID. Each non-blank line is parsed into an AddKeytabTouch and sent, and
		/// every line is reported through Status. Processing stops at the first line that fails to
		/// parse, and the method returns false. It returns true when every line parsed, including
		/// for a file with no lines.
		/// </summary>
		public bool AddTimeRecords(string file)
		{
			bool success = false;

			file = file.Trim();
			if(file.Length > 0 &&
				System.IO.File.Exists(file) &&
				_comm.CommunicationType == CommunicationType.HID)
			{
				using(System.IO.TextReader reader = new System.IO.StreamReader(file))
				{
					success = true;
					string line = reader.ReadLine();
					// One command object serves every line; each ParseString overwrites it before
					// it is sent.
					AddKeytabTouch addKeytabTouch = new AddKeytabTouch();;
					while (line != null && success != false)
					{
						line = line.Trim();
						if(line.Length > 0)
						{
							success = addKeytabTouch.ParseString(line);
							if(success)
								TransmitReceive(addKeytabTouch);

							if(Status != null)
							{
								if(!success)
									Status(this, new CommunicationStatusEventArgs(CommunicationStatusType.General, 0,
										string.Format("Invalid Line: {0}", line)));
								else
									Status(this, new CommunicationStatusEventArgs(CommunicationStatusType.Sending, 0,
										string.Format("Processed Line: {0}", line)));
							}
						}
						line = reader.ReadLine();
					}
				}
			}
			else
				if(Status != null)
				Status(this, new CommunicationStatusEventArgs(CommunicationStatusType.General, 0,
				"File Doesn't Exists or not using HID (USB) connection."));
			return success;
		}
		#endregion "HID Communication"
		public GetCustomConfiguration GetCustomConfiguration(byte block)
		{
			GetCustomConfiguration getCustomConfiguration = new GetCustomConfiguration(block);

			TransmitReceive(getCustomConfiguration);

			return getCustomConfiguration;
		}

		public SetCustomConfiguration SetCustomConfiguration(byte block, byte[] data)
		{
			SetCustomConfiguration setCustomConfiguration = new SetCustomConfiguration(block, data);

			TransmitReceive(setCustomConfiguration);

			return setCustomConfiguration;
		}

		public SetCustomConfiguration SetCustomConfiguration(byte block, string data)
		{
			SetCustomConfiguration setCustomConfiguration = new SetCustomConfiguration(block, data);

			TransmitReceive(setCustomConfiguration);

			return setCustomConfiguration;
		}

		public SetBluetoothDeviceClass SetBluetoothDeviceClass(SetBluetoothDeviceClass deviceClass)
		{
			// Sends a new command built from the three octets and returns that new object, not the
			// one passed in.
			return SetBluetoothDeviceClass(deviceClass.Octet1, deviceClass.Octet2, deviceClass.Octet3);
		}

		public SetBluetoothDeviceClass SetBluetoothDeviceClass(byte octet1, byte octet2, byte octet3)
		{
			SetBluetoothDeviceClass oSetDeviceClass = new SetBluetoothDeviceClass(octet1, octet2, octet3);

			TransmitReceive(oSetDeviceClass);

			return oSetDeviceClass;
		}

		public GetBluetoothDeviceClass GetBluetoothDeviceClass()
		{
			GetBluetoothDeviceClass oGetDeviceClass = new GetBluetoothDeviceClass();

			TransmitReceive(oGetDeviceClass);

			return oGetDeviceClass;
		}

		public PlayTones PlayTones (Tones tones)
		{
			PlayTones playTones = new PlayTones(tones);
			TransmitReceive(playTones);
			return playTones;
		}
		/// <summary>
		/// True while DoWork runs, which on non-serial links lasts only a moment.
		/// </summary>
		public bool RealTimeRunning
		{
			get
			{
				return _worker.IsBusy;
			}
		}
		/// <summary>
		/// Returns false if the poller is already running; otherwise it starts the poller and
		/// returns true.
		/// </summary>
		public bool RealTimeStart()
		{
			bool retVal = false;
			if(!_worker.IsBusy)
			{
				_worker.RunWorkerAsync();
				retVal = true;
			}

			return retVal;
		}

		/// <summary>
		/// Only requests cancellation; the poller notices it at its next loop test.
		/// </summary>
		public void RealTimeStop()
		{
			_worker.CancelAsync();
		}


		#region IDisposable Members

		/// <summary>
		/// Disposes the transport and clears it, so a second call does nothing.
		/// </summary>
		public void Dispose()
		{
			if( _comm != null)
			{
				_comm.Dispose();
				_comm = null;
			}
			
		}

		#endregion
	}
}
