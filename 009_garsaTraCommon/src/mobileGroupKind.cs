/*
 * Lists group kinds; Employees and Sites alias Employee and Site.
 */
namespace garsaTra.Common
{
    public enum MobileGroupKind
    {
        None,
        Employee,
        Site,
        Activity,
        Equipment,
        Employees = Employee,
        Sites = Site
    }
}
