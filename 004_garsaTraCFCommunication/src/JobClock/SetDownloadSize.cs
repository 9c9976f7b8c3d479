/*
 * Builds the 3-byte request that sets the download size: command 13 followed by the record count
 * as a 2-byte short in BitConverter order.
 */
using System;

namespace garsaTra.CF.Communication.JobClock
{
	/// <summary>
	/// Summary description for SetDownloadSize.
	/// </summary>
	public class SetDownloadSize:Command
	{
		private short _recordCount=0;

		public SetDownloadSize():base(0,"Setting Download Size")
		{}

		public SetDownloadSize(short recordCount):this()
		{
			_recordCount=recordCount;
		}

		public short RecordCount
		{
			get{return _recordCount;}
			set{_recordCount=value;}
		}


		public override byte[] Send()
		{
			byte[] bytes=new byte[3];
            bytes[0] = 13;
			// On a little-endian platform, a count of 300 goes out as 2C 01.
			BitConverter.GetBytes(_recordCount).CopyTo(bytes,1);
			return bytes;
		}
	}
}
