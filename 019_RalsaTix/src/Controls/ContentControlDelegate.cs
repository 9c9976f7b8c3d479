/*
 * Declares callbacks a content control uses to report close, update check, exit and sync.
 */
using OpenNETCF.Drawing;

namespace RalsaTix.Controls {
	public interface ContentControlDelegate {
		void ContentControlClosed(ContentControl sender);
		void ContentControlCheckForUpdate();
		void ContentControlExit();
		void ContentControlSync();
	}
}
