using System;
using System.Collections.Generic;
using System.Text;
using garsaTra.Common;

namespace garsaTra.CF.Communication.JobClock
{
	#region Simple Command

	/// <summary>
	/// Carries any one-byte command from SimpleCommands; the enum value is the byte sent, with
	/// SetSleepState by default.
	/// </summary>
	public class SimpleCommnad : Command
	{
		private SimpleCommands _simpleCommand = SimpleCommands.SetSleepState;
		/// <summary>
		/// Initializes a new instance of the <see cref="garsaTra.CF.Communication.JobClock.SimpleCommnad">SimpleCommnad</see> class.
		/// </summary>
		/// <param name="sendingMessage">The command name for message displays</param>
		public SimpleCommnad(string sendingMessage) :
			base(0, sendingMessage)
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="garsaTra.CF.Communication.JobClock.SimpleCommnad">SimpleCommnad</see> class.
		/// </summary>
		/// <param name="command">The command used.</param>
		/// <param name="sendingMessage">The command name for message displays</param>
		public SimpleCommnad(SimpleCommands command, string sendingMessage):
			this(sendingMessage)
		{_simpleCommand = command;}

		/// <summary>
		/// Gets or sets the simple command.
		/// </summary>
		public SimpleCommands SimpleCommand
		{
			get { return _simpleCommand; }
			set { _simpleCommand = value; }
		}

		/// <summary>
		/// Builds the message holding the simple command.
		/// </summary>
		/// <returns>The send buffer</returns>
		public override byte[] Send()
		{
			byte[] sendBuffer = new byte[1];
			sendBuffer[0] = (byte)_simpleCommand;
			return sendBuffer;
		}
	}

	#region UI_MainForm_Menu_Communications_Get_DST_Menu Command

	/// <summary>
	/// Reads the clock's two daylight-saving change points, each a 32-bit POSIX time followed by a
	/// 16-bit delta.
	/// </summary>
	public class GetDaylightSavingTime : Command
	{
		/// <summary>
		/// Starts at the time for uint.MaxValue until a response has been read.
		/// </summary>
		DateTime _forwardTime = POSIX.FromPOSIX(uint.MaxValue);
		ushort _forwardDelta;
		DateTime _backwardTime = POSIX.FromPOSIX(uint.MaxValue);
		ushort _backwardDelta;

		/// <summary>
		/// Initializes a new instance of the <see cref="garsaTra.CF.Communication.JobClock.GetDaylightSavingTime">GetDaylightSavingTime</see> class.
		/// </summary>
		public GetDaylightSavingTime()
			: base(12, "Get Daylight Saving Time")
		{ }

		/// <summary>
		/// Builds the message requesting the daylight saving settings from the clock.
		/// </summary>
		/// <returns>The send buffer</returns>
		public override byte[] Send()
		{
			byte[] sendBuffer = new byte[1];
			sendBuffer[0] = 16;
			return sendBuffer;
		}

		/// <summary>
		/// Gets the DST forward date time.
		/// </summary>
		/// <value>The forward date time.</value>
		public DateTime ForwardDateTime
		{
			get { return _forwardTime; }
		}

		/// <summary>
		/// Gets a value indicating whether the forward time is enabled.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if forward is enabled; otherwise, <c>false</c>.
		/// </value>
		public bool ForwardTimeEnabled
		{
			// A change point counts as disabled only when it equals the time for uint.MaxValue,
			// garsaTra.CF.JobClock SetDaylightSavingTime.DisabledTime.
			get
			{ return _forwardTime != POSIX.FromPOSIX(uint.MaxValue); }
		}

		/// <summary>
		/// Gets the forward delta.
		/// </summary>
		/// <value>The forward delta.</value>
		public ushort ForwardDelta
		{
			get { return _forwardDelta; }
		}

		/// <summary>
		/// Gets the backward date time.
		/// </summary>
		/// <value>The backward date time.</value>
		public DateTime BackwardDateTime
		{
			get { return _backwardTime; }
		}

		/// <summary>
		/// Gets a value indicating whether backward time is enabled.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if backward is enabled; otherwise, <c>false</c>.
		/// </value>
		public bool BackwardTimeEnabled
		{
			get { return _backwardTime != POSIX.FromPOSIX(uint.MaxValue); }
		}

		/// <summary>
		/// Gets the backward delta.
		/// </summary>
		/// <value>The backward delta.</value>
		public ushort BackwardDelta
		{
			get { return _backwardDelta; }
		}

		/// <summary>
		/// Receives the specified buffer.
		/// </summary>
		/// <param name="buffer">The buffer.</param>
		/// <returns>The position in the buffer after the data read.</returns>
		public override int Receive(byte[] buffer)
		{
			// Fields start at the offset the base Receive returns; four, two, four and two bytes
			// make the 12 bytes passed to the base constructor.
			int result = base.Receive(buffer);
			// BitConverter follows the handheld's byte order, so the clock's bytes must use the
			// same order.
			_forwardTime = POSIX.FromPOSIX(BitConverter.ToUInt32(buffer,result));
			result += sizeof(UInt32);
			_forwardDelta= BitConverter.ToUInt16(buffer,result);
			result += sizeof(UInt16);
			_backwardTime = POSIX.FromPOSIX(BitConverter.ToUInt32(buffer, result));
			result += sizeof(UInt32);
			_backwardDelta = BitConverter.ToUInt16(buffer, result);
			result += sizeof(UInt16);
			return result;
		}

		/// <summary>
		/// Clears this instance of data.
		/// </summary>
		public void Clear()
		{
			// Brings the fields back to their starting values so the instance can be used for
			// another read.
			_forwardTime = POSIX.FromPOSIX(uint.MaxValue);
			_forwardDelta = 0;
			_backwardTime = POSIX.FromPOSIX(uint.MaxValue);
			_backwardDelta = 0;
		}
	}
	#endregion

	#region SetConfiguration Command

	/// <summary>
	/// Writes the security code, stutter touch timeout, low battery threshold and configuration to
	/// the clock as one 12-byte message.
	/// </summary>
	public class SetConfiguration : Command
	{
		private byte _stutterTouch;
		private byte _lowBattery;
		private DeviceConfiguration _configuration;
		private byte[] _securityCode = new byte[8];

		/// <summary>
		/// Initializes a new instance of the <see cref="garsaTra.CF.Communication.JobClock.SetConfiguration">SetConfiguration</see> class.
		/// </summary>
		public SetConfiguration() :
			base(0, "Setting Configuration")
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="garsaTra.CF.Communication.JobClock.SetConfiguration">SetConfiguration</see> class.
		/// </summary>
		/// <param name="securityCode">The security code.</param>
		/// <param name="stutterTouch">The stutter touch timeout value.</param>
		/// <param name="lowBattery">The low battery threshold value.</param>
		/// <param name="configuration">The configuration.</param>
		public SetConfiguration(byte[] securityCode, byte stutterTouch, byte lowBattery, DeviceConfiguration configuration) :
			this()
		{
			// The caller's array is kept as it is, not copied; Send copies it from offset 1, so
			// more than 8 bytes overrun the message.
			_securityCode = securityCode;
			_stutterTouch = stutterTouch;
			_lowBattery = lowBattery;
			_configuration = configuration;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="garsaTra.CF.Communication.JobClock.SetConfiguration">SetConfiguration</see> class.
		/// </summary>
		/// <param name="securityCode">The ASCII security code.</param>
		/// <param name="stutterTouch">The stutter touch timeout value.</param>
		/// <param name="lowBattery">The low battery threshold value.</param>
		/// <param name="configuration">The configuration.</param>
		public SetConfiguration(string securityCode, byte stutterTouch, byte lowBattery, DeviceConfiguration configuration) :
			this()
		{
			SetSecurityCodeFromASCII(securityCode);
			_stutterTouch = stutterTouch;
			_lowBattery = lowBattery;
			_configuration = configuration;
		}

		/// <summary>
		/// Casts the config object into the command object
		/// </summary>
		/// <param name="configuration">The config object to cast.</param>
		/// <returns>The cast SetConfiguration command</returns>
		public static implicit operator SetConfiguration(GetConfiguration configuration)
		{
			// The code read back is not carried over; it comes out all zero, since an empty string
			// writes no bytes.
			return new SetConfiguration(String.Empty, configuration.StutterTouchTimeout, configuration.LowBatteryThreshold, configuration.Configuration);
		}

		/// <summary>
		/// Gets or sets the security code.
		/// </summary>
		/// <value>The byte security code.</value>
		public byte[] SecurityCode
		{
			get { return _securityCode; }
			set { _securityCode = value; }
		}

		/// <summary>
		/// Sets the security code from ASCII.
		/// </summary>
		/// <param name="securityCode">The security code.</param>
		public void SetSecurityCodeFromASCII(string securityCode)
		{
			// Only the first 8 characters are used; a shorter code overwrites only its own length
			// and leaves earlier bytes in place.
			int length = securityCode.Length;
			if (length > 8)
				length = 8;
			System.Text.Encoding.ASCII.GetBytes(securityCode, 0, length, _securityCode, 0);
		}

		/// <summary>
		/// Gets the ASCII security code.
		/// </summary>
		public string GetASCIISecurityCode
		{
			// All 8 bytes are decoded, so unused zero bytes become NUL characters in the string.
			get { return System.Text.Encoding.ASCII.GetString(_securityCode, 0, _securityCode.Length); }
		}

		/// <summary>
		/// Gets or sets the stutter touch timeout.
		/// </summary>
		/// <value>The stutter touch timeout.</value>
		public byte StutterTouchTimeout
		{
			get { return _stutterTouch; }
			set { _stutterTouch = value; }
		}

		/// <summary>
		/// Gets or sets the low battery threshold.
		/// </summary>
		/// <value>The low battery threshold.</value>
		public byte LowBatteryThreshold
		{
			get { return _lowBattery; }
			set { _lowBattery = value; }
		}

		/// <summary>
		/// Gets or sets the configuration.
		/// </summary>
		/// <value>The configuration.</value>
		public DeviceConfiguration Configuration
		{
			get { return _configuration; }
			set { _configuration = value; }
		}

		/// <summary>
		/// Builds the message that sets the security configuration on the clock.
		/// </summary>
		/// <returns>The send buffer</returns>
		public override byte[] Send()
		{
			// Layout: command byte, 8 security code bytes at 1 to 8, then stutter touch, low
			// battery and configuration at 9, 10 and 11.
			byte[] sendBuffer = new byte[12];

			sendBuffer[0] = 2;
			_securityCode.CopyTo(sendBuffer, 1);
			sendBuffer[9] = (byte)_stutterTouch;
			sendBuffer[10] = (byte)_lowBattery;
			sendBuffer[11] = (byte)_configuration;
			return sendBuffer;
		}
		/// <summary>
		/// Clears the configuration.
		/// </summary>
		public void Clear()
		{
			_securityCode = new byte[8];
			_stutterTouch = 0;
			_lowBattery = 0;
			_configuration = DeviceConfiguration.NotConfigured;
		}
	}
	#endregion

	#endregion
}
