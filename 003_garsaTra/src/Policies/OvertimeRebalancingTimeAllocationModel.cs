/*
 * Selects whether daily overtime rebalancing goes to records over the threshold or to all records.
 */
namespace garsaTra.Policies
{
    public enum OvertimeRebalancingTimeAllocationModel
    {
        Daily_to_time_records_in_excess_of_the_threshold = 0,
        Daily_to_all_time_records = 1
    }
}
