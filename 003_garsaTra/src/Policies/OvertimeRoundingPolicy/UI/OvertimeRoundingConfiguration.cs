using garsaTra.Policies.Controls;

namespace garsaTra.Policies.OvertimeRoundingPolicy.UI
{
    /// <summary>
    /// Settings panel of the overtime rounding rule: one named group per rounding band, each with
    /// its "MinMins", "MaxMins" and "RoundsTo" values, edited in the values grid.
    /// </summary>
    public class OvertimeRoundingConfiguration : PolicyValuesConfiguration
    {
    }
}
