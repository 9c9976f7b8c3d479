// Stand-in for a JobClock on USB: the JobClock stand-in behind the HID stand-in (garsaTra.HID), product id 0009 and,
// once it has restarted into its bootloader, 000A. Each reply message goes out in input reports of its own (a record
// stream fills as many 64-byte reports as it needs).
using System;
using System.Collections.Generic;
using garsaTra.HIDStandIn;

namespace JobClockDevice
{
	public class JobClockHID : HIDDevice
	{
		public const string Product = "0009";
		public const string BootloaderProduct = "000A";

		private readonly JobClock _jobClock;
		private int _port;
		private int _bootloaderPort;

		public JobClockHID(JobClock jobClock)
			: base("1CC1")
		{
			_jobClock = jobClock;
			_jobClock.ModeChanged += Replug;
		}

		/// <summary>Plugs the clock in on the given ports (0: the HID_1CC1_0009 / HID_1CC1_000A setting, else a free one).</summary>
		public void Start(int port, int bootloaderPort)
		{
			_bootloaderPort = bootloaderPort;
			_port = Plug(_jobClock.BootloaderMode ? BootloaderProduct : Product, _jobClock.BootloaderMode ? bootloaderPort : port);
		}

		public int Port
		{
			get { return _port; }
		}

		protected override IEnumerable<byte[]> Answer(string product, byte[] report)
		{
			foreach (byte[] message in _jobClock.Answer(report))
			{
				for (int offset = 0; offset < message.Length; offset += HIDPorts.ReportLength - 1)
				{
					byte[] chunk = new byte[Math.Min(HIDPorts.ReportLength - 1, message.Length - offset)];
					Array.Copy(message, offset, chunk, 0, chunk.Length);
					yield return chunk;
				}
			}
		}

		/// <summary>A restart re-enumerates the clock under the other product id.</summary>
		private void Replug(bool bootloader)
		{
			Unplug(bootloader ? Product : BootloaderProduct);
			Plug(bootloader ? BootloaderProduct : Product, bootloader ? _bootloaderPort : _port);
		}

		public override void Dispose()
		{
			_jobClock.ModeChanged -= Replug;
			base.Dispose();
		}
	}
}
