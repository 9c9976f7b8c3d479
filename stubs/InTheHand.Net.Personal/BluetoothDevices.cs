// Stand-in for the Bluetooth devices in range of this machine: device stand-ins on 127.0.0.1.
//
// The environment variable BLUETOOTH_DEVICES (or, when it is not set, the appSetting of that name) lists them as
// "name@port" separated by ';', e.g. BLUETOOTH_DEVICES=5001E23F@47011. Each is discovered under that name, with the
// port as its device address, and a serial-port connection to it is a TCP connection to that port. With no such
// setting the machine has no Bluetooth radio: no radio is listed, nothing is discovered and connecting fails.
using System;
using System.Collections.Generic;
using System.Configuration;

namespace InTheHand.Net.Bluetooth
{
	internal static class BluetoothDevices
	{
		public const string Setting = "BLUETOOTH_DEVICES";

		/// <summary>Device name by address (the port).</summary>
		public static Dictionary<long, string> InRange()
		{
			Dictionary<long, string> devices = new Dictionary<long, string>();
			string value = Environment.GetEnvironmentVariable(Setting);
			if (string.IsNullOrEmpty(value))
				value = ConfigurationManager.AppSettings[Setting];
			if (string.IsNullOrEmpty(value))
				return devices;
			foreach (string entry in value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				int at = entry.LastIndexOf('@');
				int port;
				if (at > 0 && int.TryParse(entry.Substring(at + 1), out port))
					devices[port] = entry.Substring(0, at).Trim();
			}
			return devices;
		}
	}
}
