/*
 * Reads back a device configuration. Send produces a one-byte request, and Receive decodes the
 * reply into read-only properties that Clear resets. Decoding starts at the offset base.Receive
 * returns and reads 38 payload bytes in fixed order. That order matches what
 * SetConfiguration2.Send writes, with a 4-byte last sync time after the flags and a 4-byte touch
 * count after the DST offset added. The implicit conversion in SetConfiguration2 turns an instance
 * back into a write request.
 */
using System;
using garsaTra.Common;


namespace garsaTra.CF.Communication.JobClock
{
	public class GetConfiguration2:Command
	{
		private bool _irDA=false;
		private bool _bluetooth=false;
        private byte _touchHoldTime = 0;
		private bool _wwvb=false;
		private DateTime _lastWWVBSync=new DateTime(0);
        private ulong _keytabStartRange = 0;
		private ulong _keytabStopRange=0;
        private DeviceConfiguration2 _configuration = DeviceConfiguration2.NotConfigured;
		private int _UTCOffset=0;
		private ushort _DSTOffset=0;
		private uint _touchCount=0;
		private ushort _timeChangeThreshold=0;
		private string _pin=string.Empty;
		private byte _bluetoothTimeout=0;
		
		
		public GetConfiguration2():base(39,"Getting Configuration")
		{}


		public bool IrDA
		{
			get{return _irDA;}
		}
		
		
		public bool Bluetooth
		{
			get{return _bluetooth;}
		}
		

		public byte TouchHoldTime
		{
			get{return _touchHoldTime;}
		}

		public bool WWVB
		{
			get{return _wwvb;}
		}

		public DateTime LastWWVBSync
		{
			get{return _lastWWVBSync;}
		}
		
        public DeviceConfiguration2 Configuration
		{
			get{return _configuration;}
		}

        public ulong KeytabStartRange
		{
			get{return _keytabStartRange;}
		}

        public ulong KeytabStopRange
		{
			get{return _keytabStopRange;}
		}

		public int UTCOffset
		{
			get{return _UTCOffset;}
		}

		public ushort DSTOffset
		{
			get{return _DSTOffset;}
		}

		public UInt32 TouchCount
		{
			get{return _touchCount;}
		}

		public ushort TimeChangeThreshold
		{
			get{return _timeChangeThreshold;}
		}

		public string PIN
		{
			get{return _pin;}
		}

		public byte BluetoothTimeout
		{
			get{return _bluetoothTimeout;}
		}

		public override byte[] Send()
		{
			byte[] bytes=new byte[1];
            bytes[0] = 10;
			return bytes;
		}

		public override int Receive(byte[] buffer)
		{
			int offset = base.Receive(buffer); 

			// BitConverter.ToBoolean treats any nonzero byte as true.
			_irDA=BitConverter.ToBoolean(buffer, offset++);
			_bluetooth=BitConverter.ToBoolean(buffer, offset++);
			_touchHoldTime = buffer[offset++];
            _wwvb = BitConverter.ToBoolean(buffer, offset++);
            // Each 7-byte range is copied into 8 bytes with a zero top byte, so it reads as
            // unsigned.
            _keytabStartRange = Common.ToUInt64(buffer, offset, 7);
			offset+=7;
			_keytabStopRange=Common.ToUInt64(buffer, offset, 7);
            offset += 7;
			_configuration=(DeviceConfiguration2)buffer[offset++];
			// offset is passed by value, so the 4-byte width of the time is added by hand on the
			// next line.
			_lastWWVBSync=POSIX.FromPOSIX(buffer,offset);
			offset+=4;
			// The 3-byte signed offset is widened to 4 bytes, with the top byte set to 0xFF when
			// the third byte's high bit is set. For example, 10 0E 00 reads as 3600.
			_UTCOffset=Common.ToInt32(buffer,offset,3);
			offset+=3;
			_DSTOffset = BitConverter.ToUInt16(buffer, offset);
			offset+=2;
			_touchCount=BitConverter.ToUInt32(buffer,offset);
			offset+=4;
			_timeChangeThreshold=BitConverter.ToUInt16(buffer, offset);
			offset+=2;
			// The PIN is decoded from exactly four bytes with Encoding.Default, so any NUL bytes
			// stay in the string.
			_pin=System.Text.Encoding.Default.GetString(buffer,offset,4);
			offset+=4;
			_bluetoothTimeout=buffer[offset++];

			// The returned offset points just past the timeout byte, 38 bytes beyond where
			// base.Receive left off.
			return offset;
		}

		/// <summary>
		/// Puts every field back to its initializer value.
		/// </summary>
		public void Clear()
		{
			_irDA=false;
			_bluetooth=false;
			_touchHoldTime=0;
            _wwvb=false;
            _keytabStartRange=0;
			_keytabStopRange=0;
			_configuration=DeviceConfiguration2.NotConfigured;
			_lastWWVBSync=new DateTime(0);
			_UTCOffset=0;
			_DSTOffset=0;
			_touchCount=0;
			_timeChangeThreshold=0;
			_pin=string.Empty;
			_bluetoothTimeout=0;
		}
	}


}
