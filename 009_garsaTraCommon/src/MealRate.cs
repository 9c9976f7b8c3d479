namespace garsaTra.Common
{
    /// <summary>
    /// Values are explicit from 0 to 3, so their numeric order follows the rate tiers.
    /// </summary>
    public enum MealRate
    {
        /// <summary>
        /// None.
        /// </summary>
        None = 0,
        /// <summary>
        /// Regular rate.
        /// </summary>
        Regular = 1,
        /// <summary>
        /// Overtime rate.
        /// </summary>
        Overtime = 2,
        /// <summary>
        /// Doubletime rate.
        /// </summary>
        Doubletime = 3,
        // Short names the policy screens use
        Reg = Regular,
        OT1 = Overtime,
        OT2 = Doubletime,
        Overtime1 = Overtime,
        Overtime2 = Doubletime
    }
}
