/*
 * Declares two event delegate types, each taking a sender and CommunicationStatusEventArgs.
 */
namespace garsaTra.Communication.JobClock
{
    public delegate void ConnectedEventHandler(object sender, CommunicationStatusEventArgs e);
    public delegate void CommunicationStatusHandler(object sender, CommunicationStatusEventArgs e);
}
