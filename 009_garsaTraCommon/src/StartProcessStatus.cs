/*
 * Outcomes of starting a process: failed, already running, started or not found.
 */
namespace garsaTra.Common
{
    public enum StartProcessStatus
    {
        FailedToStart,
        AlreadyRunning,
        Started,
        NotFound
    }
}
