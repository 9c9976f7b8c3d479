/*
 * Single callback telling the implementer that a read form was cancelled.
 */
namespace RalsaTix.Forms {
	public interface ReadFormDelegate {
		void OnReadFormCancelled();
	}
}
