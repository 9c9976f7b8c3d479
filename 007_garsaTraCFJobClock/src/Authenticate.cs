/*
 * Sends an eight-byte security code and decodes the device's reply into status, clock time,
 * battery reading and record count. Receive fills the read-only properties, and Clear resets them
 * but keeps the security code.
 */
using System;
using garsaTra.CF.Communication.JobClock;
using garsaTra.Common;

namespace garsaTra.CF.JobClock
{
	public class Authenticate : Command
	{
		private byte _voltage;
		private DeviceStatus _status;
		private DateTime _dateTime = new DateTime(0);
		private short _records;

		private byte[] _securityCode = new byte[8];

		public Authenticate() : base (8, "Authenticating")
		{}

		public Authenticate(string securityCode) : this() 
		{
			// A string of any other length is ignored, and the code keeps its initial contents.
			if (securityCode.Length == 8)
				System.Text.Encoding.ASCII.GetBytes(securityCode, 0, 8, _securityCode, 0);
		}

		public Authenticate(byte[] securityCode) : this()
		{
			securityCode.CopyTo(_securityCode, 0);
		}

		public byte[] SecurityCode
		{
			get { return _securityCode; }
			// Send copies this whole array after the command byte, so it must hold at most eight
			// bytes.
			set { _securityCode = value; }
		}

		public byte Voltage
		{
			get { return _voltage; }
		}

		public string BatteryVoltage
		{
			// The raw byte is scaled so that 255 maps to 3.705; for example, 200 gives 2.906,
			// shown as "2.91".
			get { return String.Format("{0:F2}", _voltage / 255.0 * 3.705); }
		}

		public DeviceStatus Status
		{
			get { return _status; }
		}

		public DateTime DateTime
		{
			get { return _dateTime; }
		}

		public short Records
		{
			get { return _records; }
		}

		public override string ToString()
		{
			return "Authenticating";
		}

		public override byte[] Send()
		{
			// Byte 0 is the command code, and bytes 1 to 8 hold the security code.
			byte[] send = new byte[9];
			send[0] = 0x00;
			_securityCode.CopyTo(send, 1);
			return send;
		}

		public override int Receive(byte[] buffer)
		{
			// Status takes 1 byte, time 4, voltage 1 and records 2, which is eight bytes, the same
			// 8 passed to the base.
			int index = base.Receive(buffer);

			_status = (DeviceStatus) buffer[index++];

			_dateTime = POSIX.FromPOSIX(buffer, index);
			index += 4;

			_voltage = buffer[index++];

			// Reads two bytes and advances the index past both.
			_records = BitConverter.ToInt16(buffer, index);
			index += 2;

			return index;
		}

		public void Clear()
		{
			_voltage = 0;
			_status = DeviceStatus.NotAuthenticated;
			_dateTime = new DateTime(0);
			_records = 0;
		}

	}
}
