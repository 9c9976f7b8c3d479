/*
 * Reports a reader thread's result code, message, clock serial, battery state and record count.
 */
using System;
using RalsaTix.Net;

namespace RalsaTix.Forms {
	public interface ReaderThreadDelegate {
		void OnReaderThreadComplete(int responseCode, String message, String jobClockSerialNumber, bool batteryOk, int recordsCollected);
	}
}
