/*
 * Gives the hours still missing from a minimum; for example, a minimum of 4 less 1.5 leaves 2.5.
 */
namespace garsaTra.Policies.CalloutPolicy.Behavior
{
    public class CalloutCalculations
    {
        public static decimal CalculateValuesForAdjustmentTimeRecord(decimal originalTimeRecordTotalHours,
            decimal minimumHours)
        {
            return minimumHours - originalTimeRecordTotalHours;
        }
    }
}
