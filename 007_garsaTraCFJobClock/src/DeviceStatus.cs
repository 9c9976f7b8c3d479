/*
 * Bit flags for device state, decoded from Authenticate's reply byte.
 */
using System;

namespace garsaTra.CF.JobClock
{
	[Flags]
	public enum DeviceStatus : byte
	{
		NotAuthenticated = 0x0,
		Authenticated = 0x01,
		NotUsed = 0x02,
		Error = 0x04,
		DeviceReset = 0x08,
		ClockReset = 0x10,
	}
}
