// TEMPORARY, built only while ResponseData (issue 17) is missing: Synchronizer.cs needs ResponseHandler,
// which writes the server's refresh through ResponseData. Until that lands this stands in for the two types
// of Synchronizer.cs that the screens use, and a sync ends at once as "could not be processed" (107).
// RalsaTix.csproj switches to Synchronizer.cs and ResponseHandler.cs by itself once src/Net/ResponseData.cs exists.
using garsaTra.CF.Util;

namespace RalsaTix.Net {
	public interface SynchronizerDelegate {
		void SynchronizerSyncComplete(int responseCode, int syncPhase, string messageText);
	}

	class Synchronizer {
		public SynchronizerDelegate Delegate;

		public Synchronizer(bool syncEvents, bool syncFieldNotes) {
		}

		public void Sync() {
			LogFile.Instance.AddInfo("Sync: not available until ResponseData is written");
			if (Delegate != null) {
				Delegate.SynchronizerSyncComplete(107, 1, "");
			}
		}
	}
}
