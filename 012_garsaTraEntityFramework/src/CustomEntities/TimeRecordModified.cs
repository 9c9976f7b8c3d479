/*
 * Plain data holder with a time record's GUID, short type ID and optional modified date.
 */
using System;

namespace garsaTra.EntityFramework.CustomEntities
{
    public class TimeRecordModified
    {
        public Guid TimeRecordGuid { get; set; }
        
        public short TimeRecordTypeId { get; set; }

        public DateTime? ModifiedDate { get; set; }
    }
}
