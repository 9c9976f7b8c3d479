using System;
using System.Threading;
using garsaTra.CF.Communication;
using garsaTra.CF.Communication.JobClock;
using garsaTra.CF.Communication.JobClock.Bluetooth;
using garsaTra.CF.Data;
using garsaTra.CF.JobClock;
using garsaTra.CF.Util;
using InTheHand.Net.Sockets;

namespace RalsaTix.Forms
{
	/// <summary>
	/// Reads a JobClock over Bluetooth on a worker thread while a ReadForm shows the progress: finds
	/// the clocks in range, authenticates with the first, downloads its records (kind 0: the
	/// uncollected ones, then marks them collected when MarkRecordsCollected is set; kind 1: those
	/// between two dates) and stores them as a Session with its RawEvents, which the next sync sends.
	/// The owner is told through ReaderThreadDelegate: response code 0 when nothing was read, 1 when
	/// the clock is assigned to a location, 2 when it is not.
	/// </summary>
	public class ReaderThread : ReadFormDelegate
	{
		private ReaderThreadDelegate _delegate;
		private int _kind;
		private DateTime _minDate;
		private DateTime _maxDate;
		private ReadForm _readForm;
		private Bluetooth _bluetooth;
		private volatile bool _cancelled;

		private ReaderThread(ReaderThreadDelegate owner, int kind, DateTime minDate, DateTime maxDate)
		{
			_delegate = owner;
			_kind = kind;
			_minDate = minDate;
			_maxDate = maxDate;
		}

		/// <summary>
		/// Shows the read form and starts reading. kind 0 collects the uncollected records, kind 1
		/// recollects the records from minDate to maxDate.
		/// </summary>
		public static void Show(ReaderThreadDelegate owner, int kind, DateTime minDate, DateTime maxDate)
		{
			ReaderThread reader = new ReaderThread(owner, kind, minDate, maxDate);
			reader._readForm = new ReadForm("Searching for JobClocks...", "JobClock Reader");
			reader._readForm.Delegate = reader;
			FormStack.Instance.ShowForm(reader._readForm);

			Thread thread = new Thread(new ThreadStart(reader.Run));
			thread.IsBackground = true;
			thread.Start();
		}

		public void OnReadFormCancelled()
		{
			_cancelled = true;
		}

		private void Run()
		{
			int responseCode = 0;
			string message;
			string serialNumber = null;
			bool batteryOk = true;
			int recordsCollected = 0;

			try
			{
				if (!Bluetooth.SupportedRadio)
				{
					message = "No Bluetooth radio is available";
				}
				else
				{
					_bluetooth = new Bluetooth();
					JobClocks clocks = new JobClocks();
					foreach (BluetoothDeviceInfo device in _bluetooth.DiscoverDevices())
					{
						clocks.Add(device.DeviceName, device.DeviceAddress.ToInt64());
					}

					JobClock clock = null;
					foreach (JobClock found in clocks)
					{
						clock = found;
						break;
					}

					if (_cancelled)
					{
						message = "Cancelled";
					}
					else if (clock == null)
					{
						message = "No JobClock was found";
					}
					else if (!_bluetooth.Connect(clock.Address))
					{
						message = String.Format("Unable to connect to JobClock {0}", clock.Name);
					}
					else
					{
						serialNumber = clock.Name;
						_readForm.SetStatus(String.Format("Reading JobClock {0}...", serialNumber));
						_readForm.HideInstructions(null);
						recordsCollected = Read(serialNumber, out batteryOk);
						responseCode = Jobsite.FindJobsiteWithActiveJobClock(null, serialNumber, DateTime.Now) != null ? 1 : 2;
						message = String.Format("{0} record{1} collected from JobClock {2}", recordsCollected, recordsCollected != 1 ? "s" : "", serialNumber);
					}
				}
			}
			catch (Exception e)
			{
				LogFile.Instance.AddException(e);
				responseCode = 0;
				message = "The JobClock could not be read. Please try again";
			}
			finally
			{
				if (_bluetooth != null)
				{
					_bluetooth.Dispose();
				}
			}

			_readForm.CloseNow();
			if (_delegate != null)
			{
				_delegate.OnReaderThreadComplete(responseCode, message, serialNumber, batteryOk, recordsCollected);
			}
		}

		/// <summary>
		/// Downloads the records of the connected clock and stores them; returns their count.
		/// </summary>
		private int Read(string serialNumber, out bool batteryOk)
		{
			Authenticate authenticate = new Authenticate(String.Empty);
			Transmit(authenticate);

			GetConfiguration configuration = new GetConfiguration();
			Transmit(configuration);
			batteryOk = authenticate.Voltage > configuration.LowBatteryThreshold;

			TimeRecords records;
			if (_kind == 1)
			{
				GetSpecificData command = new GetSpecificData();
				command.StartDate = _minDate;
				command.EndDate = _maxDate;
				ReceiveRecords(command);
				records = command.TimeRecords;
			}
			else
			{
				GetUncollectedData command = new GetUncollectedData(new CollectionStatusHandler(OnCollectionStatus));
				ReceiveRecords(command);
				records = command.TimeRecords;
			}

			Session session = Session.InsertNew(null, AppSettings.Instance.EmployeeGuid, serialNumber,
				authenticate.Voltage, records.Count, 0, 0, 0, 0, authenticate.DateTime);
			foreach (TimeRecord record in records)
			{
				RawEvent.InsertNew(null, AppSettings.Instance.EmployeeGuid, session.Guid, record.DateTime, serialNumber, record.KeytabSerialNumber);
			}

			// Records are marked collected on the clock only once they are stored here.
			if (_kind == 0 && AppSettings.Instance.MarkRecordsCollected)
			{
				Transmit(new MarkDataCollected());
			}
			return records.Count;
		}

		private void OnCollectionStatus(object sender, CollectionStatusEventArgs e)
		{
			_readForm.SetStatus(String.Format("Collecting records ({0})...", e.RecordCount));
		}

		/// <summary>Writes a command and reads its reply: the ACK byte and ReceiveLength bytes in all.</summary>
		private void Transmit(Command command)
		{
			_bluetooth.Write(command.Send());
			command.Receive(_bluetooth.Read(command.ReceiveLength));
		}

		/// <summary>
		/// Writes a download command and reads its reply: the ACK byte, then records of RecordSize
		/// bytes until the empty record that ends them.
		/// </summary>
		private void ReceiveRecords(Command command)
		{
			_bluetooth.Write(command.Send());
			if (_bluetooth.Read(1)[0] != Command.ACK)
			{
				throw new garsaTra.CF.Communication.JobClock.ACKNotReceivedException();
			}
			while (!_cancelled && command.Receive(_bluetooth.Read(command.RecordSize)) != -1)
			{
			}
		}
	}
}
