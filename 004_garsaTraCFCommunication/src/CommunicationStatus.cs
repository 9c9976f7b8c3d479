/*
 * Declares the kinds of communication status that can be reported, and the delegate signatures for
 * status events and collection-progress events.
 */
namespace garsaTra.CF.Communication
{
	public enum CommunicationStatusType
	{
		Connecting=0,
		Sending=1,
		Receiving=2,
		Closing=4,
		General=5
	}


	public delegate void CommunicationStatusHandler(object sender, CommunicationStatusEventArgs e);


	public delegate void CollectionStatusHandler(object sender, CollectionStatusEventArgs e);

}
