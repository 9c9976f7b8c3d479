// Stand-in for a VKD device, as a program: plugs one VKD stand-in in over the USB HID stand-in on 127.0.0.1 and answers
// until it is stopped (Ctrl+C).
//
//   mono VKDDevice.exe [--hid PORT] [--bootloader PORT] [--serial HEX8] [--model 1|2]
//
// Defaults: HID 47002 (1CC1:0002), bootloader 47008 (1CC1:0008 for model 2, 0003 for model 1), serial 00C0FFEE,
// model 2. The program prints the settings that point the host at it (environment variables, or appSettings).
using System;
using System.Globalization;
using System.Threading;

namespace VKDDevice
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			using (VKD vkd = new VKD())
			{
				int hid = 47002, bootloader = 47008;
				for (int i = 0; i + 1 < args.Length; i += 2)
				{
					switch (args[i])
					{
						case "--hid": hid = int.Parse(args[i + 1]); break;
						case "--bootloader": bootloader = int.Parse(args[i + 1]); break;
						case "--serial": vkd.SerialNumber = uint.Parse(args[i + 1], NumberStyles.HexNumber); break;
						case "--model": vkd.Model = byte.Parse(args[i + 1]); break;
						default:
							Console.Error.WriteLine("Unknown option {0}", args[i]);
							return 1;
					}
				}
				vkd.Start(hid, bootloader);
				Console.WriteLine("VKD {0:X8} (model {1}). Point the host at it with:", vkd.SerialNumber, vkd.Model);
				Console.WriteLine("  export HID_1CC1_0002={0} HID_1CC1_{1}={2}", hid, vkd.BootloaderProduct, bootloader);
				Thread.Sleep(Timeout.Infinite);
			}
			return 0;
		}
	}
}
