/*
 * Defines protocol commands as Command subclasses, each building its request frame in Send: byte 0
 * is the Operation code, and the parameters follow at fixed offsets. Communication writes these
 * frames and, when a reply is expected, passes the reply bytes into Receive. ResumeDownload
 * overrides Receive to append each record to a TimeRecords collection and to track whether more
 * records follow. Several setters have implicit conversions from the matching Get command, so a
 * configuration read from the device can be edited and sent back.
 */
using System;

using garsaTra.Common.JobClock;

namespace garsaTra.Communication.JobClock
{
	// 009's JobClock TimeRecords, not 003's garsaTra.TimeRecords, which the bare name finds first.
	using TimeRecords = garsaTra.Common.JobClock.TimeRecords;

	/// <summary>
	/// Two-byte frame: the operation code, then 1 to lock or 0 to unlock, from Convert.ToByte on
	/// the flag.
	/// </summary>
	public class LockiButton : Command
	{
		private bool _lockInterface;

		public LockiButton()
			: base( 1, "Lock iButton Interface" )
		{
		}

		public LockiButton(bool lockInterface)
			: this()
		{
			_lockInterface = lockInterface;
		}

		public bool LockInterface
		{
			get { return _lockInterface; }
			set { _lockInterface = value; }
		}

		public override byte[] Send()
		{
			byte[] sendCommand = new byte[2];
			sendCommand[0] = (byte)Operation.LockiButton;
			sendCommand[1] = System.Convert.ToByte( _lockInterface );
			return sendCommand;
		}
	}

	public class MarkDataCollected : Command
	{
		public MarkDataCollected()
			: base( 0, "Marking Collected" )
		{
		}

		public override byte[] Send()
		{
			byte[] sendCommand = new byte[1];
			sendCommand[0] = (byte)Operation.MarkDataCollected;
			return sendCommand;
		}
	}

	/// <summary>
	/// Continues a download that SetDownloadSize limited; every record goes into the collection
	/// passed in, so consecutive resumes build one list.
	/// </summary>
	public class ResumeDownload : Command
	{
		private TimeRecords _timeRecords;
		private bool _moreRecords;

		public ResumeDownload()
			: base( 11, "Resuming Download" )
		{
			_timeRecords = new TimeRecords();
		}

		public ResumeDownload ( TimeRecords timeRecords )
			: this()
		{
			// A null collection gets a fresh one, so Receive always has a list to add to.
			if (timeRecords == null)
				_timeRecords = new TimeRecords();
			else
				_timeRecords = timeRecords;
		}

		/// <summary>
		/// ProcessTimeRecordStream reads and buffers the stream in units of this size.
		/// </summary>
		public override int RecordSize
		{
			get
			{
				return 11;
			}
		}

		public TimeRecords TimeRecords
		{
			get
			{
				return _timeRecords;
			}
		}

		public bool MoreRecords
		{
			get
			{
				return _moreRecords;
			}
		}

		/// <summary>
		/// Returns the collection's result for the record. -1 marks the end of data and sets
		/// MoreRecords false; any other value leaves it true, as when the stream stops at the
		/// record limit.
		/// </summary>
		public override int Receive(byte[] buffer)
		{
			int retVal = _timeRecords.Add(buffer);
			_moreRecords = (retVal != -1);
			return retVal;
		}

		public override byte[] Send()
		{
			byte[] sendCommand = new byte[1];
			sendCommand[0] = (byte)Operation.ResumeDownload;
			return sendCommand;
		}
	}

	/// <summary>
	/// Seven-byte frame: the operation code followed by the six stored address bytes.
	/// </summary>
	public class SetBluetoothAddress : Command
	{
		private byte[] _address = new byte[6];

		public SetBluetoothAddress()
			: base(0, "Setting Blueooth Address")
		{
		}

		public override byte[] Send()
		{
			byte[] sendCommand = new byte[7];
			sendCommand[0] = (byte)Operation.SetBluetoothAddress;
			this.Address.CopyTo(sendCommand, 1);
			return sendCommand;
		}

		public byte[] Address
		{
			set
			{
				// Allow the user to passin null for a clean setting.
				if(value != null)
				{
					// Copies at most 6 bytes into the existing buffer, so a shorter array keeps
					// the older bytes: 4 input bytes replace positions 0-3 and leave 4-5
					// unchanged.
					for(int i = 0; i < value.Length && (i < _address.Length); i++)
					{
						_address[i] = value[i];
					}
				}
				else
				{
					// Set the record to a clean state.
					_address = new byte[6];
				}

			}
			get
			{
				return _address;
			}
		}
	}

	/// <summary>
	/// Four-byte frame: the operation code, then Octet1, Octet2 and Octet3 in that order.
	/// </summary>
	public class SetBluetoothDeviceClass : Command
	{
		public SetBluetoothDeviceClass()
			: base(0, "Setting Bluetooth Device Class")
		{
		}

		public SetBluetoothDeviceClass(byte octet1, byte octet2, byte octet3)
			: this()
		{
			this.Octet1 = octet1;
			this.Octet2 = octet2;
			this.Octet3 = octet3;
		}

		public byte Octet1 { get; set; }

		public byte Octet2 { get; set; }

		public byte Octet3 { get; set; }

		/// <summary>
		/// Lets a GetBluetoothDeviceClass reply be used where a setter is expected, by copying its
		/// three octets.
		/// </summary>
		public static implicit operator SetBluetoothDeviceClass(GetBluetoothDeviceClass deviceClass)
		{
			return new SetBluetoothDeviceClass(deviceClass.Octet1, deviceClass.Octet2, deviceClass.Octet3);
		}

		public override byte[] Send()
		{
			byte[] sendCommand = new byte[4];
			sendCommand[0] = (byte)Operation.SetBluetoothDeviceClass;
			sendCommand[1] = this.Octet1;
			sendCommand[2] = this.Octet2;
			sendCommand[3] = this.Octet3;
			return sendCommand;
		}

		public void Clear()
		{
			this.Octet1 = 0;
			this.Octet2 = 0;
			this.Octet3 = 0;
		}
	}

	/// <summary>
	/// Twelve-byte frame: the operation code, 8 security-code bytes at 1-8, then the stutter-touch
	/// timeout, the low-battery threshold and the configuration at 9, 10 and 11.
	/// </summary>
	public class SetConfiguration : Command
	{
		private byte[] _securityCode = new byte[8];
		private byte _stutterTouch;
		private byte _lowBattery;
		private DeviceConfiguration _configuration;

		public SetConfiguration()
			: base( 0, "Setting Configuration" )
		{
		}

		public SetConfiguration( byte[] securityCode, byte stutterTouch, byte lowBattery, DeviceConfiguration configuration )
			: this()
		{
			// The array is stored as given. Send copies it to offset 1 before writing bytes 9-11,
			// so bytes past the eighth are overwritten there, more than 11 make CopyTo throw, and
			// fewer leave the later code bytes 0.
			_securityCode = securityCode;
			_stutterTouch = stutterTouch;
			_lowBattery = lowBattery;
			_configuration = configuration;
		}

		public SetConfiguration( string securityCode, byte stutterTouch, byte lowBattery, DeviceConfiguration configuration )
			: this()
		{
			SetSecurityCodeFromASCII( securityCode );
			_stutterTouch = stutterTouch;
			_lowBattery = lowBattery;
			_configuration = configuration;
		}

		public static implicit operator SetConfiguration(GetConfiguration configuration )
		{
			// Only the timeout, the threshold and the configuration are carried over from the
			// reply; no security code is copied.
			return new SetConfiguration( string.Empty, configuration.StutterTouchTimeout, configuration.LowBatteryThreshold, configuration.Configuration );
		}

		public byte[] SecurityCode
		{
			get
			{
				return _securityCode;
			}
			set
			{
				_securityCode = value;
			}
		}

		/// <summary>
		/// ASCII-encodes at most the first 8 characters into the existing buffer; a shorter code
		/// leaves the later bytes as they were, and non-ASCII characters become '?'.
		/// </summary>
		public void SetSecurityCodeFromASCII( string securityCode )
		{
			int oldStringLength = securityCode.Length;
			if (oldStringLength > 8)
				oldStringLength = 8;

			System.Text.Encoding.ASCII.GetBytes( securityCode, 0, oldStringLength, _securityCode, 0 );
		}

		/// <summary>
		/// Decodes the whole buffer, so trailing zero bytes appear as NUL characters.
		/// </summary>
		public string GetASCIISecurityCode
		{
			get
			{
				return System.Text.Encoding.ASCII.GetString( _securityCode );
			}
		}

		public byte StutterTouchTimeout
		{
			get
			{
				return _stutterTouch;
			}
			set
			{
				_stutterTouch = value;
			}
		}

		public byte LowBatteryThreshold
		{
			get
			{
				return _lowBattery;
			}
			set
			{
				_lowBattery = value;
			}
		}

		public DeviceConfiguration Configuration
		{
			get
			{
				return _configuration;
			}
			set
			{
				_configuration = value;
			}
		}

		public override byte[] Send()
		{
			byte[] sendCommand = new byte[12];
			sendCommand[0] = (byte)Operation.SetConfiguration;
			_securityCode.CopyTo( sendCommand, 1 );
			sendCommand[9] = _stutterTouch;
			sendCommand[10] = _lowBattery;
			sendCommand[11] = (byte)_configuration;
			return sendCommand;
		}

		public void Clear()
		{
			_securityCode = new byte[8];
			this._stutterTouch = (byte)0;
			this._lowBattery = (byte)0;
			this._configuration = DeviceConfiguration.NotConfigured;
		}
	}

	/// <summary>
	/// Builds a 32-byte frame: flags for IrDA, Bluetooth and WWVB plus the touch-hold time at 1-4,
	/// the keytab range, the configuration, the time offsets, the PIN and the Bluetooth timeout.
	/// </summary>
	public class SetConfiguration2 : Command
	{
		private bool _irDA;
		private bool _bluetooth;
		private byte _touchHoldTime;
		private bool _wwvb;
		private ulong _keytabStartRange;
		private ulong _keytabStopRange;
		private DeviceConfiguration2 _configuration;
		private Int32 _UTCOffset;
		private UInt16 _DSTOffset;
		private UInt16 _timeChangeThreshold;
		private String _pin = String.Empty;
		private byte _bluetoothTimeout;

		public SetConfiguration2()
			: base(0, "Setting Configuration")
		{
		}

		public SetConfiguration2(bool irDA, bool bluetooth,
			byte touchHoldTime, bool wwvb,
			ulong keytabStartRange, ulong keytabStopRange,
			DeviceConfiguration2 configuration, int UTCOffset, ushort DSTOffset, ushort timeChangeThreshold, String pin, byte bluetoothTimeout)
			: this()
		{
			_irDA = irDA;
			_bluetooth = bluetooth;
			_touchHoldTime = touchHoldTime;
			_wwvb = wwvb;
			_keytabStartRange = keytabStartRange;
			_keytabStopRange = keytabStopRange;
			_configuration = configuration;
			_UTCOffset = UTCOffset;
			_DSTOffset = DSTOffset;
			_timeChangeThreshold = timeChangeThreshold;
			_bluetoothTimeout = bluetoothTimeout;
			this.PIN = pin;
		}

		public bool IrDA
		{
			get
			{
				return _irDA;
			}
			set
			{
				_irDA = value;
			}
		}

		public bool Bluetooth
		{
			get
			{
				return _bluetooth;
			}
			set
			{
				_bluetooth = value;
			}
		}

		public byte TouchHoldTime
		{
			get
			{
				return _touchHoldTime;
			}
			set
			{
				_touchHoldTime = value;
			}
		}

		public bool WWVB
		{
			get
			{
				return _wwvb;
			}
			set
			{
				_wwvb = value;
			}
		}

		public ulong KeytabStartRange
		{
			get
			{
				return _keytabStartRange;
			}
			set
			{
				_keytabStartRange = value;
			}
		}

		public ulong KeytabStopRange
		{
			get
			{
				return _keytabStopRange;
			}
			set
			{
				_keytabStopRange = value;
			}
		}

		public DeviceConfiguration2 Configuration
		{
			get
			{
				return _configuration;
			}
			set
			{
				_configuration = value;
			}
		}

		public Int32 UTCOffset
		{
			get
			{ return _UTCOffset;}
			set
			{ _UTCOffset = value;}
		}

		public UInt16 DSTOffset
		{
			get
			{ return _DSTOffset;}
			set
			{ _DSTOffset = value;}
		}

		public UInt16 TimeChangeThreshold
		{
			get
			{ return _timeChangeThreshold;}
			set
			{_timeChangeThreshold = value;}
		}

		public byte BluetoothTimeout
		{
			get
			{ return _bluetoothTimeout;}
			set
			{_bluetoothTimeout = value;}
		}

		public String PIN
		{
			get
			{
				return _pin;
			}
			set
			{
				// Trims the input, replaces every non-digit with '0' and keeps the first 4
				// characters, so " 12a4567 " becomes "1204"; a null value throws at Trim.
				_pin = System.Text.RegularExpressions.Regex.Replace(value.Trim(), @"\D", "0");
				if(_pin.Length > 4)
					_pin = _pin.Substring(0, 4);
			}
		}

		public static implicit operator SetConfiguration2(GetConfiguration2 configuration)
		{
			return new SetConfiguration2(configuration.IrDA, configuration.Bluetooth,configuration.TouchHoldTime, 
				configuration.WWVB, configuration.KeytabStartRange, configuration.KeytabStopRange,
				configuration.Configuration, configuration.UTCOffset, configuration.DSTOffset, 
				configuration.TimeChangeThreshold, configuration.PIN, configuration.BluetoothTimeout);
		}

		/// <summary>
		/// Sets the stop range to 56 one-bits, the largest value its 7-byte field at Send offsets
		/// 12-18 can hold.
		/// </summary>
		public void SetMaxKeytabStopRange()
		{
			this._keytabStopRange = 0xFFFFFFFFFFFFFF;
		}

		public override byte[] Send()
		{
			byte[] sendCommand = new byte[32];
			sendCommand[0] = (byte) Operation.SetConfiguration2;
			sendCommand[1] = System.Convert.ToByte(this._irDA);
			sendCommand[2] = System.Convert.ToByte(_bluetooth);
			sendCommand[3] = _touchHoldTime;
			sendCommand[4] = System.Convert.ToByte(_wwvb);		//WWVB
			// Each keytab range takes 7 bytes, at 5-11 and 12-18; the UTC offset takes 3 bytes at
			// 20-22, and the DST offset and the threshold take 2 bytes each at 23-24 and 25-26.
			Common.GetBytes((byte) 7, _keytabStartRange).CopyTo(sendCommand,5);
			Common.GetBytes((byte) 7, _keytabStopRange).CopyTo(sendCommand,12);
			sendCommand[19] = (byte) _configuration;
			Common.GetBytes((byte)3,_UTCOffset).CopyTo(sendCommand, 20);
			BitConverter.GetBytes(_DSTOffset).CopyTo(sendCommand, 23);
			BitConverter.GetBytes(_timeChangeThreshold).CopyTo(sendCommand, 25);
			// The PIN, at most 4 digits after the PIN setter, fills bytes 27-30; a shorter PIN
			// leaves the rest zero.
			System.Text.Encoding.Default.GetBytes(_pin).CopyTo(sendCommand, 27);
			sendCommand[31] = this._bluetoothTimeout;
			
			return sendCommand;
		}

		public void Clear()
		{
			this._irDA = false;
			this._bluetooth = false;
			this._touchHoldTime = 0;
			this._wwvb = false;;
			this._keytabStartRange = 0;
			this._keytabStopRange = 0;
			this._configuration = DeviceConfiguration2.NotConfigured;
			this._UTCOffset = 0;
			this._DSTOffset = 0;
			this._timeChangeThreshold = 0;
			this._pin = String.Empty;
			this._bluetoothTimeout = 0;
		}
	}

	/// <summary>
	/// 64-byte frame: the operation code, the block number, then the 62-byte data block.
	/// </summary>
	public class SetCustomConfiguration : Command
	{
		byte _block;
		byte[] _data = new byte[62];

		public SetCustomConfiguration()
			: base(0, "Setting Custom Configuration")
		{
		}

		public SetCustomConfiguration(byte block, byte[] data)
			: this()
		{
			this.Block = block;
			this.Data = data;
		}
		
		/// <summary>
		/// The string is converted with ByteConverter.StringToBytes and then handled like the byte
		/// array form.
		/// </summary>
		public SetCustomConfiguration(byte block, string data)
			: this(block, ByteConverter.StringToBytes(data))
		{
		}

		public override byte[] Send()
		{
			byte[] command = new byte[64];
			command[0] = (byte)Operation.SetCustomConfiguration;
			command[1] = _block;
			for (int i = 0; i < _data.Length; i++)
				command[i+2] = this._data[i];
			return command;
		}
			
		public byte Block
		{
			get
			{
				return this._block;
			}
			set
			{
				_block = value;
			}
		}

		public byte[] Data
		{
			get
			{
				return _data;
			}
			set
			{
				// Always allocates a fresh 62-byte buffer and copies up to 62 bytes, so shorter
				// input is zero-padded and longer input is cut; a null value throws at
				// value.Length.
				_data = new byte[62];
				for (int i = 0; i < value.Length && i < 62; i++)
					_data[i] = value[i];
			}
		}
	}
}
