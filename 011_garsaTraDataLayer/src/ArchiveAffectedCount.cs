using System;

namespace garsaTra.DataLayer
{
    /// <summary>
    /// Counts returned by usp_RawEventsGetAffectedCount for an archive up to a date.
    /// </summary>
    public class ArchiveAffectedCount
    {
        public long RawEvents { get; set; }
        public long DataSize { get; set; }
        public long JCNetHistory { get; set; }
        public long RawDuplicates { get; set; }
        public DateTime OldestRawEventDate { get; set; }
    }
}
