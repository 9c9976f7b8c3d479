/*
 * Counter row keyed by the Type and ID strings. It holds a 64-bit count with a created time and a
 * last-accessed time.
 */
using System;

namespace garsaTra.EntityFramework.Entities
{
    public class UsageStatistics
    {
        public string Type { get; set; }
        public string ID { get; set; }
        public long Count { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime LastAccessed { get; set; }
    }
}
