/*
 * Kinds of worked hours: regular and two overtime levels, numbered 0 to 2.
 */
namespace garsaTra.Policies
{
    public enum HoursType
    {
        Regular = 0,
        Overtime = 1,
        Overtime2 = 2
    }
}
