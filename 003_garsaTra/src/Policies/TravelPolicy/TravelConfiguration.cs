using garsaTra.Policies.Controls;

namespace garsaTra.Policies.TravelPolicy
{
    /// <summary>
    /// Settings panel of the travel rule: its stored values ("Travel Cost Code", "Starting
    /// Jobsite", "Travel Apply Cost Code", "Travel Entry Span") edited in the values grid.
    /// </summary>
    public class TravelConfiguration : PolicyValuesConfiguration
    {
    }
}
