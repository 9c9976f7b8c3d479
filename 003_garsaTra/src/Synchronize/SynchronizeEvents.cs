/*
 * Declares completion and status handler signatures for synchronization, a status callback that
 * has no sender, and SynchronizeResults, which names five outcomes.
 */
namespace garsaTra.Synchronize
{
    public delegate void CompleteEventHandler(object sender, CompleteEventArgs e);

    public delegate void StatusEventHandler(object sender, StatusEventArgs e);

    public delegate void StatusNotification(StatusEventArgs e);

    public enum SynchronizeResults
    {
        NoData,
        Successful,
        Unsuccessful,
        Canceled,
        Completed
    }
}
