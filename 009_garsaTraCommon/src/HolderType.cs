namespace garsaTra.Common
{
    /// <summary>
    /// Employee is pinned to 1 and Site follows as 2, so default(HolderType) matches no member.
    /// </summary>
    public enum HolderType
    {
        Employee = 1,
        Site,
        // Names the other parts use; EMPLOYEE is Employee
        EMPLOYEE = Employee,
        CONTACT = 3,
        COMPANY = 4
    }
}
