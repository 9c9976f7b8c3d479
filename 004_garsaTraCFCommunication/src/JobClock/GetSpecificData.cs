/*
 * Requests the time records within a date window, or all records, and gathers what arrives into
 * TimeRecords. Send writes the command byte followed by two 4-byte POSIX times, the start at byte
 * 1 and the end at byte 5. Receive first raises the optional collection handler with the record
 * count so far, then passes the buffer to TimeRecords.Add and returns its result.
 */
using System;
using garsaTra.Common;


namespace garsaTra.CF.Communication.JobClock
{
	public class GetSpecificData:Command
	{
		
		private TimeRecords _timeRecords=new TimeRecords();
		private DateTime _startDate=new DateTime(0);
		private DateTime _endDate=new DateTime(0);
		private byte[] _startAllDate=new byte[] {0,0,0,0};
		/// <summary>
		/// With getAll, 00 00 00 00 and FF FF FF FF span the whole 4-byte time range in place of
		/// the two dates.
		/// </summary>
		private byte[] _endAllDate=new byte[] {255,255,255,255};
		
		public GetSpecificData():base(11,"Getting Specific Time Records")
		{}

		public GetSpecificData(CollectionStatusHandler handler):this()
		{
			// Inside the class, the event's backing field is assigned directly, replacing any
			// handler already attached.
			_handler=handler;
		}

		
		public event CollectionStatusHandler _handler;
		
		
		public DateTime StartDate
		{
			get{return _startDate;}
			set{_startDate=value;}
		}


		public DateTime EndDate
		{
			get{return _endDate;}
			set{_endDate=value;}
		}

		public TimeRecords TimeRecords
		{
			get{return _timeRecords;}
		}
	 
		public override byte[] Send()
		{
			return Send(false);
		}

		public override int RecordSize
		{
			get{return 11;}
		}

		public byte[] Send(bool getAll)
		{
			byte[] bytes=new byte[9];
            bytes[0] = (byte)Commands.GetSpecificData;
			if(getAll)
			{
				_startAllDate.CopyTo(bytes,1);
				_endAllDate.CopyTo(bytes,5);
			}else
			{
				BitConverter.GetBytes(POSIX.ToPOSIX(_startDate)).CopyTo(bytes,1);
				BitConverter.GetBytes(POSIX.ToPOSIX(_endDate)).CopyTo(bytes,5);
			}
			return bytes;
		}

		public override int Receive(byte[] buffer)
		{
            if (_handler != null)
            {
                // The count reported is the one before this buffer is added.
                _handler(this, new CollectionStatusEventArgs(_timeRecords.TimeRecordCount));
            }
            return _timeRecords.Add(buffer);
   
		}
	 
	}

}
