/*
 * Lifecycle of a queued policy job, stored as a short: unprocessed, processing, then complete.
 */
using garsaTra.EntityFramework.Entities;
using garsaTra.Logging;
using garsaTra.EntityFramework;

namespace garsaTra.PolicyQueue
{
    public enum QueueJobStatus : short
    {
        Unprocessed = 0,
        Processing = 1,
        Complete = 2
    }
}
