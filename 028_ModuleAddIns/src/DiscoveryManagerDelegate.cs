/*
 * Lets a discovery run hand the JobClocks it found back to a listener.
 */
using garsaTra.Communication.JobClock;

namespace ModuleAddIns
{
    public interface DiscoveryManagerDelegate
    {
        void OnDiscoveryComplete(JobClocks jobClocks);
    }
}
