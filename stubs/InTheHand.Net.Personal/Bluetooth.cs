// Stand-in for 32feet.NET InTheHand.Net.Bluetooth (radio, security, services): a radio is listed only while
// BLUETOOTH_DEVICES names device stand-ins (see BluetoothDevices); pairing succeeds with a device in range.
using System;

namespace InTheHand.Net.Bluetooth
{
	public enum RadioMode
	{
		PowerOff = 0,
		Connectable = 1,
		Discoverable = 2
	}

	public enum Manufacturer
	{
		Unknown = 0xFFFF
	}

	public class BluetoothFactory
	{
		public object BluetoothSecurity
		{
			get { return null; }
		}
	}

	public class BluetoothRadio
	{
		private BluetoothRadio()
		{
		}

		public static bool IsSupported
		{
			get { return AllRadios.Length > 0; }
		}

		public static BluetoothRadio[] AllRadios
		{
			get { return BluetoothDevices.InRange().Count > 0 ? new[] { new BluetoothRadio { Mode = RadioMode.Connectable } } : new BluetoothRadio[0]; }
		}

		/// <summary>null when the machine has no radio, as with the real library.</summary>
		public static BluetoothRadio PrimaryRadio
		{
			get { return AllRadios.Length > 0 ? AllRadios[0] : null; }
		}

		public RadioMode Mode { get; set; }

		public Manufacturer Manufacturer
		{
			get { return Manufacturer.Unknown; }
		}

		public BluetoothFactory StackFactory
		{
			get { return new BluetoothFactory(); }
		}
	}

	public static class BluetoothSecurity
	{
		public static bool PairRequest(BluetoothAddress device, string pin)
		{
			return BluetoothDevices.InRange().ContainsKey(device.ToInt64());
		}

		public static bool RemoveDevice(BluetoothAddress device)
		{
			return BluetoothDevices.InRange().ContainsKey(device.ToInt64());
		}
	}

	public static class BluetoothService
	{
		/// <summary>The Serial Port Profile service class.</summary>
		public static readonly Guid SerialPort = new Guid("00001101-0000-1000-8000-00805F9B34FB");
	}
}
