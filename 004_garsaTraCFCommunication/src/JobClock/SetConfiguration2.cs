/*
 * Builds the 32-byte request that writes a device configuration, starting with command byte 9 and
 * followed by the settings in fixed order. Values come from the full constructor, the setters, or
 * the implicit conversion from a GetConfiguration2 reply. That conversion lets a configuration be
 * read, adjusted through the setters and sent back. The PIN setter normalises its input before
 * storing it. Clear resets the instance to its defaults.
 */
using System;
using System.Text.RegularExpressions;

namespace garsaTra.CF.Communication.JobClock
{
	/// <summary>
	/// Summary description for SetConfiguration2.
	/// </summary>
	public class SetConfiguration2:Command
	{
		private bool _irDA=false;
		private bool _bluetooth=false;
        private byte _touchHoldTime=0;
        private bool _wwvb=false;
        private ulong _keytabStartRange=0;
		private ulong _keytabStopRange=0;
        private DeviceConfiguration2 _configuration=DeviceConfiguration2.NotConfigured;
        private int _UTCOffset=0;
        private ushort _DSTOffset=0;
        private ushort _timeChangeThreshold=0;
		private string _pin=string.Empty;
        private byte _bluetoothTimeout=0;

		public SetConfiguration2():base(0,"Setting Configuration")
		{}

        public SetConfiguration2(bool irDA, bool bluetooth, byte touchHoldTime, bool wwvb, ulong keytabStartRange, ulong keytabStopRange, DeviceConfiguration2 configuration, 
			                     int UTCOffset, ushort DSTOffset, ushort timeChangeThreshold,string pin, byte bluetoothTimeout):this()
		{
			_irDA=irDA;
			_bluetooth=bluetooth;
			_touchHoldTime=touchHoldTime;
            _wwvb=wwvb;
            _keytabStartRange=keytabStartRange;
			_keytabStopRange=keytabStopRange;
            _configuration=configuration;
			_UTCOffset=UTCOffset;
			_DSTOffset=DSTOffset;
			_timeChangeThreshold=timeChangeThreshold;
            _bluetoothTimeout=bluetoothTimeout;
			// The PIN is assigned through the property so it is normalised the same way as a later
			// set. A null pin therefore throws here.
			PIN=pin;
		}

		/// <summary>
		/// Gets or sets wether IrDA Enabled
		/// </summary>
		public bool IrDA
		{
			get{return _irDA;}
			set{_irDA=value;}
		}
		
		/// <summary>
		/// Gets or sets whether Bluetooth is enabled
		/// </summary>
		public bool Bluetooth
		{
			get{return _bluetooth;}
			set{_bluetooth=value;}
		}

        /// <summary>
		/// Gets or sets the touch hold time for the button
		/// </summary>
		public byte TouchHoldTime
		{
			get{return _touchHoldTime;}
			set{_touchHoldTime=value;}
		}		

        /// <summary>
		/// Gets or sets whether WWVB should be active
		/// </summary>
        public bool WWVB
		{
			get{return _wwvb;}
			set{_wwvb=value;}
		}

		/// <summary>
        /// The range for iButtons that are authorized for download
		/// </summary>
        public ulong KeytabStartRange
		{
			get{return _keytabStartRange;}
			set{_keytabStartRange=value;}
		}

		/// <summary>
        /// The range for iButtons that are authorized for download
		/// </summary>
        public ulong KeytabStopRange
		{
			get{return _keytabStopRange;}
			set{_keytabStopRange=value;}
		}

		/// <summary>
		/// Gets or sets the configuration options for the device
		/// </summary>
        public DeviceConfiguration2 Configuration
		{
			get{return _configuration;}
			set{_configuration=value;}
		}

        public int UTCOffset
		{
			get{return _UTCOffset;}
			// The offset is stored as given. Only its low 3 bytes reach the device in Send.
			set{_UTCOffset=value;}
		}

        public ushort DSTOffset
		{
			get{return _DSTOffset;}
			set{_DSTOffset=value;}
		}

        public ushort TimeChangeThreshold
		{
			get{return _timeChangeThreshold;}
			set{_timeChangeThreshold=value;}
		}

		public string PIN
		{
			get{return _pin;}
			set
			{
				// The setter trims, replaces each non-digit with 0, then keeps at most four
				// characters. For example, " 12a45 " becomes 1204, and "12" stays 12 with no
				// padding. A null value throws NullReferenceException.
				_pin=Regex.Replace(value.Trim(),@"\D","0");
				if(_pin.Length>4)
				{
					_pin=_pin.Substring(0,4);
				}
			}
		}

		public byte BluetoothTimeout
		{
			get{return _bluetoothTimeout;}
			set{_bluetoothTimeout=value;}
		}

		public static implicit operator SetConfiguration2(GetConfiguration2 configuration)
		{
			// Copies every decoded field except LastWWVBSync and TouchCount, which the write
			// layout does not carry. The PIN passes through the setter, so NUL characters read
			// from the device become 0.
			return new SetConfiguration2(configuration.IrDA,
                                        configuration.Bluetooth,
                                        configuration.TouchHoldTime,
                                        configuration.WWVB,
                                        configuration.KeytabStartRange,
                                        configuration.KeytabStopRange,
                                        configuration.Configuration,
                                        configuration.UTCOffset,
                                        configuration.DSTOffset,
                                        configuration.TimeChangeThreshold,
                                        configuration.PIN,
                                        configuration.BluetoothTimeout);
		}

        public void SetMaxKeytabStopRange()
        {
				// Seven bytes of 0xFF is the largest value the 7-byte stop field in Send carries
				// intact.
				_keytabStopRange=(ulong)0xFFFFFFFFFFFFFF;
        }

		public override byte[] Send()
		{
            // Byte 0 is the command. Bytes 1 to 4 hold IrDA, Bluetooth, touch hold and WWVB. Bytes
            // 5 to 11 hold the start range and 12 to 18 the stop range. Byte 19 holds the flags,
            // 20 to 22 the UTC offset, 23 and 24 DST, 25 and 26 the threshold, 27 to 30 the PIN
            // and 31 the timeout.
            byte[] bytes = new byte[32];
            bytes[0] = 9;
			bytes[1]=Convert.ToByte(_irDA);
			bytes[2]=Convert.ToByte(_bluetooth);
			bytes[3]=_touchHoldTime;
            bytes[4] = Convert.ToByte(_wwvb);
            // Only the low 7 bytes of each range are written, so a value of 0x0100000000000001
            // goes out as 1.
            Common.GetBytes((byte)7, _keytabStartRange).CopyTo(bytes, 5);
            Common.GetBytes((byte)7, _keytabStopRange).CopyTo(bytes, 12);
            bytes[19] = (byte)_configuration;
            // Only the low 3 bytes of the offset are written, the reverse of the read side. For
            // example, 3600 goes out as 10 0E 00 and -60 as C4 FF FF.
            Common.GetBytes((byte)3, _UTCOffset).CopyTo(bytes, 20);
            BitConverter.GetBytes(_DSTOffset).CopyTo(bytes, 23);
            BitConverter.GetBytes(_timeChangeThreshold).CopyTo(bytes, 25);
            // The setter leaves at most four characters for bytes 27 to 30. A shorter PIN leaves
            // the remaining bytes zero, and an empty PIN leaves all four zero.
            System.Text.Encoding.Default.GetBytes(_pin).CopyTo(bytes, 27);
            bytes[31] = _bluetoothTimeout;
			
			return bytes;
		}
		
		public void Clear()
		{
            // Unlike the PIN setter, this assigns the empty string to the PIN directly.
            _irDA = false;
			_bluetooth=false;
			_touchHoldTime=0;
            _wwvb=false;
            _keytabStartRange=0;
			_keytabStopRange=0;
            _configuration = DeviceConfiguration2.NotConfigured;
			_UTCOffset=0;
			_DSTOffset=0;
			_timeChangeThreshold=0;
			_pin=string.Empty;
			_bluetoothTimeout=0;
		}
	}
}
