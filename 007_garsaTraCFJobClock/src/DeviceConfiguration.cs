/*
 * Bit flags for indication options that combine in one byte.
 */
using System;

namespace garsaTra.CF.JobClock
{
	[Flags]
	public enum DeviceConfiguration : byte
	{
		NotConfigured = 0x0,
		LowBatteryIndicationEnabled = 0x1,
		IdleIndicationEnabled = 0x2,
		ReadIndicationEnabled = 0x4,
		DownloadIndicationEnabled = 0x8,
	}
}
