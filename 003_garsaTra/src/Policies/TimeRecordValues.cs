namespace garsaTra.Policies
{
    /// <summary>
    /// TimeRecordTypeId values the newer rules compare with (the adjustment types as TimeRecordBuilder
    /// writes them).
    /// </summary>
    public static class TimeRecordTypeId
    {
        public const short Work = 1;
        public const short TimeIn_ShiftVarianceAdjustment = 10;
        public const short TimeOut_ShiftVarianceAdjustment = 11;
    }

    /// <summary>
    /// TimeRecord.Status values: a live record is 1, as the policy-made records are stored.
    /// </summary>
    public enum TimeRecordStatus : short
    {
        Nothing = 0,
        Normal = 1
    }

    /// <summary>
    /// TimeRecord.TimeSpanMultiplier values: a normal record counts once.
    /// </summary>
    public enum TimeRecordBehavior : short
    {
        DayOT = 0,
        Normal = 1
    }

    /// <summary>
    /// Start/stop date types of the times a policy sets (garsaTra.Common.TimeRecordDateType.Policy, 4).
    /// </summary>
    public enum DateType : short
    {
        ProcessCalculateConfirmed = 4
    }

    public enum StartDateType : short
    {
        Adjusted = DateType.ProcessCalculateConfirmed
    }

    public enum StopDateType : short
    {
        Adjusted = DateType.ProcessCalculateConfirmed
    }
}
