namespace garsaTra.EntityFramework.Enums
{
    /// <summary>
    /// Status column values as stored (garsaTra.Common.Status: Inactive 0, Active 1); Deleted is numbered on.
    /// </summary>
    public enum StatusFlag : short
    {
        Active = 1,
        Deleted = 2
    }

    /// <summary>
    /// Status values compared directly with the short Status columns of the entities.
    /// </summary>
    public static class StatusOptions
    {
        public const short Inactive = 0;
        public const short Active = 1;
    }

    /// <summary>
    /// PolicyQueueJob.Status; Completed is the value the queue manager stores for a finished job (QueueJobStatus.Complete).
    /// </summary>
    public enum JobStatus : short
    {
        Completed = 2
    }

    public enum CategoryStatus : byte
    {
        Active = 1
    }

    /// <summary>
    /// Policy.PolicyTypeID bits; a site policy is 2, as the policy engine stores it (ePolicyType.Site).
    /// </summary>
    public enum PolicyType : byte
    {
        SitePolicy = 2
    }
}

namespace garsaTra.EntityFramework.Entities
{
    public enum EntityStatus : short
    {
        Active = 1
    }

    /// <summary>
    /// TimeRecordTypeID values by the names 003 and 012 use. AdjustmentTime is the record the negative advanced auto
    /// lunch writes (garsaTra.Common.TimeRecordType.NegativeAdvancedAutoLunch, 6). 7 to 12 and 15 are the policy
    /// records and punches (overtime rounding, callout, shift variance), so Breaks and Transits are numbered on past 15.
    /// </summary>
    public enum TimeRecordTypes : short
    {
        AdjustmentTime = 6,
        Breaks = 16,
        Transits = 17
    }
}
