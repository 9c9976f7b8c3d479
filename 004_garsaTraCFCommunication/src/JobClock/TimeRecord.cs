/*
 * Holds one touch read from the device: a 32-bit POSIX time, an iButton family code and a button
 * ID, plus a keytab serial string derived from them. Setting ButtonID rebuilds the serial from the
 * family code held at that moment, so the family code has to be set first, as the full constructor
 * does. SpecialEvent and DateTime are computed on each read from the stored bytes and time.
 */
using garsaTra.CF.Communication.JobClock;
using garsaTra.Common;
using System;
using System.Text;

namespace garsaTra.CF.Communication.JobClock
{
	public class TimeRecord
	{
		private uint _time=0;
		private byte _familyCode=0;
		private byte[] _buttonID=null;
		string _keytabSerialNumber=string.Empty;

		#region Constructors

		public TimeRecord()
		{}


		public TimeRecord(uint time, byte familyCode, byte[] buttonID)
		{
			Time=time;
			FamilyCode=familyCode;
			ButtonID=buttonID;
		}

		#endregion


		public uint Time
		{
			get{return _time;}
			set{_time=value;}
		}


		public DateTime DateTime
		{
			get
			{
				return POSIX.FromPOSIX(_time);
			}
			set
			{
				Time=POSIX.ToPOSIX(value);
			}
		}


		/// <summary>
		/// The family code of the iButton
		/// </summary>
		public byte FamilyCode
		{
			get{return _familyCode;}
			set{_familyCode=value;}
		}


		/// <summary>
		/// Button Id of the iButton
		/// </summary>
		public byte[] ButtonID
		{
			get{return _buttonID;}
			set{_buttonID=value;CreateKeytabSerialNumber();}
		}

		public TouchSpecialEvent SpecialEvent
		{
			get{return garsaTra.CF.Communication.JobClock.SpecialEvent.IsSpecialEvent(this);}
		}


		/// <summary>
		/// Creates the serial num
		/// </summary>
		private void CreateKeytabSerialNumber()
		{
			StringBuilder serial=new StringBuilder(16);
			serial.Append(String.Format("{0:X2}",_familyCode));
			// Dashes are removed and the loop walks hex pairs from the end, so ID bytes 01 02 03
			// with family 0A build 0A030201 before the CRC text is appended.
			char[] chars=BitConverter.ToString(_buttonID).Replace("-","").ToCharArray();
			for(int i=chars.Length-1;i>0;i-=2)
			{
				serial.Append(chars[i-1].ToString());
				serial.Append(chars[i].ToString());
				
			}

			KeytabCRC crc=new KeytabCRC();
			serial.Append(crc.GenerateCRC(serial.ToString()));
            crc = null;
			

			_keytabSerialNumber = serial.ToString();
		}

		public string KeytabSerialNumber
		{
			get
			{
				return _keytabSerialNumber;
			}
		}
		 

	}
}
