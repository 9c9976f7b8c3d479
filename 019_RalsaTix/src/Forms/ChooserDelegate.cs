/*
 * Receives the ChooserSelection once a chooser completes its selection.
 */
namespace RalsaTix.Forms {
	public interface ChooserDelegate {
		void OnChooserSelectionComplete(ChooserSelection selection);
	}
}
