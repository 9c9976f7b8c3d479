/*
 * Whether the time values being shown are in minutes or hours.
 */
namespace garsaTra.Common
{
    public enum TimeDisplayDataIs
    {
        Minutes,
        Hours
    }
}
