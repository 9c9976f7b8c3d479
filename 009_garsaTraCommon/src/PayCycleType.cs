namespace garsaTra.Common
{
    /// <summary>
    /// The type of pay cycle this employees utilizes.
    /// </summary>
    public enum PayCycleType //make sure these adhere to values in lu_PayCycleType
    {
        /// <summary>
        /// Each value is the number of pay periods in a year, 26 or 52, rather than a sequential
        /// index.
        /// </summary>
        BiWeekly = 26,
        Weekly = 52
    }
}
