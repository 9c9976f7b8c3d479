using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net.Sockets;
using InTheHand.Net;
using InTheHand.Net.Sockets;

namespace garsaTra.CF.Communication.JobClock
{
	#region Mark Data Collected

	/// <summary>
	/// Sends only the single-byte command code and expects no response record.
	/// </summary>
	public class MarkDataCollected : Command
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="garsaTra.CF.Communication.JobClock.MarkDataCollected">MarkDataCollected</see> class.
		/// </summary>
		public MarkDataCollected() :
			base(0, "Marking Collected")
		{
		}

		/// <summary>
		/// Builds the message telling the clock to mark its data as collected.
		/// </summary>
		/// <returns>The send buffer</returns>
		public override byte[] Send()
		{
			byte[] sendBuffer = new byte[1];
			sendBuffer[0] = 5;
			return sendBuffer;
		}
	}

	#endregion
	#region Get Uncollected Data

	/// <summary>
	/// Sends the download request, then adds each received 11-byte record to one TimeRecords
	/// collection kept for the life of the command.
	/// </summary>
	public class GetUncollectedData : Command
	{
		private TimeRecords _timeRecords = new TimeRecords();
		#region CollectionStatus Event

		private garsaTra.CF.Communication.CollectionStatusHandler _statusHandler;

		/// <summary>
		/// Indicating the current progress when downloading timerecords from a jobclock
		/// </summary>
		public event garsaTra.CF.Communication.CollectionStatusHandler _handler
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				_statusHandler = (garsaTra.CF.Communication.CollectionStatusHandler)System.Delegate.Combine(_statusHandler, value);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				_statusHandler = (garsaTra.CF.Communication.CollectionStatusHandler)System.Delegate.Remove(_statusHandler, value);
			}
		}

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="garsaTra.CF.Communication.JobClock.GetUncollectedData">GetUncollectedData</see> class.
		/// </summary>
		public GetUncollectedData() :
			base(11, "Collecting Time Records")
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="garsaTra.CF.Communication.JobClock.GetUncollectedData">GetUncollectedData</see> class.
		/// </summary>
		/// <param name="handler">The <see cref="CollectionStatusHandler">CollectionStatusHandler</see> referenced.</param>
		public GetUncollectedData(CollectionStatusHandler handler) :
			this()
		{
			// Replaces rather than adds to any handler, though the constructor chain has set none
			// yet.
			_statusHandler = handler;
		}

		/// <summary>
		/// Gets the size of the expected response.
		/// </summary>
		/// <value>The size of the expected response.</value>
		public override int RecordSize
		{
			get
			{
				return 11;
			}
		}

		/// <summary>
		/// Builds the message requesting the uncollected time records from the clock.
		/// </summary>
		/// <returns>The send buffer</returns>
		public override byte[] Send()
		{
			byte[] sendBuffer = new byte[1];
			sendBuffer[0] = 4;
			return sendBuffer;
		}

		/// <summary>
		/// Receives the specified buffer.
		/// </summary>
		/// <param name="buffer">The buffer.</param>
		/// <returns>The result of adding the buffer to the time records.</returns>
		public override int Receive(byte[] buffer)
		{
			// The count reported is taken before this buffer is added, so it lags one record
			// behind.
			if (_statusHandler != null)
				_statusHandler(this, new CollectionStatusEventArgs(_timeRecords.TimeRecordCount));
			return _timeRecords.Add(buffer);
		}

        /// <summary>
        /// Returns the <see cref="TimeRecords">Timerecords</see> of the jobclock
        /// </summary>
        /// <value>The <see cref="TimeRecords">Timerecord</see></value>
        public TimeRecords TimeRecords
        {
            get
            {
                return _timeRecords;
            }
        }

	}
	#endregion

	#region Resume Download

	/// <summary>
	/// Continues a download into a passed-in collection, or a new one when null, so records from
	/// both commands can gather in one set.
	/// </summary>
	public class ResumeDownload : Command
	{
		private TimeRecords _timeRecords;
		private bool _moreRecords;

		/// <summary>
		/// Initializes a new instance of the <see cref="garsaTra.CF.Communication.JobClock.ResumeDownload">ResumeDownload</see> class.
		/// </summary>
		public ResumeDownload() :
			base(11, "Resuming Download")
		{
			_timeRecords = new TimeRecords();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="garsaTra.CF.Communication.JobClock.ResumeDownload">ResumeDownload</see> class.
		/// </summary>
		/// <param name="timeRecords">The time records responded to.</param>
		public ResumeDownload(TimeRecords timeRecords) :
			this()
		{
			if (timeRecords == null)
				_timeRecords = new TimeRecords();
			else
				_timeRecords = timeRecords;
		}

		/// <summary>
		/// Gets the size of the expected response from the jobclock.
		/// </summary>
		/// <value>The size of the expected response.</value>
		public override int RecordSize
		{
			get
			{
				return 11;
			}
		}

		/// <summary>
		/// Gets the time records from the timerecord.
		/// </summary>
		/// <value>The time records.</value>
		public TimeRecords TimeRecords
		{
			get
			{
				return _timeRecords;
			}
		}

		/// <summary>
		/// Gets a value indicating whether there are more records.
		/// </summary>
		/// <value><c>true</c> if there are; otherwise, <c>false</c>.</value>
		public bool MoreRecords
		{
			get
			{
				return _moreRecords;
			}
		}

		/// <summary>
		/// Receives the specified buffer.
		/// </summary>
		/// <param name="buffer">The buffer.</param>
		/// <returns>The result of adding the buffer to the time records.</returns>
		public override int Receive(byte[] buffer)
		{
			int result = _timeRecords.Add(buffer);
			// Any result other than -1 from Add means the clock may still have records to send.
			_moreRecords = result != -1 ? true : false;
			return result;
		}

		/// <summary>
		/// Builds the message asking the clock to resume the download.
		/// </summary>
		/// <returns>The send buffer</returns>
		public override byte[] Send()
		{
			byte[] sendBuffer = new byte[1];
			sendBuffer[0] = 14;
			return sendBuffer;
		}
	}

	#endregion
}
