/*
 * Receives the new job clock time once a time difference is resolved.
 */
using System;
using garsaTra.CF.Util;


namespace RalsaTix.Forms {
	public interface SetClockTimeFormDelegate {
		void OnTimeDifferenceResolved(DateTime newJobClockTime);
	}
}
