using System;
using garsaTra.Common;
using JobClockDevice;

namespace Communication.Tests
{
	/// <summary>
	/// A JobClock stand-in plugged in on free ports of 127.0.0.1 over USB (HID stand-in) and Bluetooth, with the
	/// settings of this process pointing garsaTra.HID and the Bluetooth stand-in at it; unplugged on Dispose.
	/// </summary>
	public sealed class StandIn : IDisposable
	{
		public readonly JobClock Clock = new JobClock();
		private readonly JobClockHID _usb;
		private readonly JobClockBluetooth _radio;

		public StandIn()
		{
			Environment.SetEnvironmentVariable(JobClockBluetooth.Setting, null);
			_usb = new JobClockHID(Clock);
			_usb.Start(0, 0);
			_radio = new JobClockBluetooth(Clock);
			_radio.Start(0);
		}

		/// <summary>The address under which the Bluetooth stand-in lists the clock.</summary>
		public long BluetoothAddress
		{
			get { return _radio.Port; }
		}

		/// <summary>A keytab serial as the host shows it: family 01, the six id bytes, and its CRC.</summary>
		public static string Keytab(string id)
		{
			string serial = "01" + id;
			return serial + new KeytabCRC().GenerateCRC(serial);
		}

		public void Dispose()
		{
			_usb.Dispose();
			_radio.Dispose();
			Environment.SetEnvironmentVariable(JobClockBluetooth.Setting, null);
		}
	}
}
