/*
 * Bit flags for a second byte; only compatibility mode is defined.
 */
using System;

namespace garsaTra.CF.JobClock
{
	[Flags]
	public enum DeviceConfiguration2 : byte
	{
		NotConfigured = 0x0,
		CompatibilityMode = 0x1,
	}
}
