/*
 * Describes one queued policy job for an employee over a date range, with a status, debug notes
 * and an optional last-modified time.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public class PolicyQueueJob
    {
        public Guid Id { get; set; }
        public Guid EmployeeId { get; set; }
        public DateTime RangeStartDate { get; set; }
        public DateTime RangeStopDate { get; set; }
        public short Status { get; set; }
        public string DebugNotes { get; set; }
        public DateTime? ModifiedOn { get; set; }
    }
}
