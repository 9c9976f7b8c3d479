/*
 * Declares PreferredDaysRebalancing, a class with no members or behavior.
 */
using garsaTra.EntityFramework.Entities;
using garsaTra.Policies.OvertimeRebalancingPolicy.Models;

namespace garsaTra.Policies.OvertimeRebalancingPolicy.Behavior
{
    public class PreferredDaysRebalancing
    {
    }
}
