// Stand-in for a JobClock time clock, as a program: plugs one JobClock stand-in in over the USB HID stand-in and the
// Bluetooth stand-in on 127.0.0.1 and answers until it is stopped (Ctrl+C).
//
//   mono JobClockDevice.exe [--hid PORT] [--bootloader PORT] [--bluetooth PORT] [--serial HEX8] [--code CODE] [--punches FILE]
//
// Defaults: HID 47009 (1CC1:0009), bootloader 47010 (1CC1:000A), Bluetooth 47011, serial 5001E23F, no security code.
// --punches reads punch records, one "date/time TAB 16-hex-digit keytab serial" a line. The program prints the
// settings that point the host at it (environment variables, or appSettings of the same names).
using System;
using System.Globalization;
using System.Threading;

namespace JobClockDevice
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			JobClock jobClock = new JobClock();
			int hid = 47009, bootloader = 47010, bluetooth = 47011;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
					case "--hid": hid = int.Parse(args[i + 1]); break;
					case "--bootloader": bootloader = int.Parse(args[i + 1]); break;
					case "--bluetooth": bluetooth = int.Parse(args[i + 1]); break;
					case "--serial": jobClock.DeviceID = uint.Parse(args[i + 1], NumberStyles.HexNumber); break;
					case "--code": jobClock.SetSecurityCode(args[i + 1]); break;
					case "--punches": jobClock.AddPunches(args[i + 1]); break;
					default:
						Console.Error.WriteLine("Unknown option {0}", args[i]);
						return 1;
				}
			}

			using (JobClockHID usb = new JobClockHID(jobClock))
			using (JobClockBluetooth radio = new JobClockBluetooth(jobClock))
			{
				usb.Start(hid, bootloader);
				radio.Start(bluetooth);
				Console.WriteLine("JobClock {0} with {1} punch records. Point the host at it with:", jobClock.SerialNumber, jobClock.Punches.Count);
				Console.WriteLine("  export HID_1CC1_0009={0} HID_1CC1_000A={1} BLUETOOTH_DEVICES={2}@{3}", hid, bootloader, jobClock.SerialNumber, radio.Port);
				Thread.Sleep(Timeout.Infinite);
			}
			return 0;
		}
	}
}
