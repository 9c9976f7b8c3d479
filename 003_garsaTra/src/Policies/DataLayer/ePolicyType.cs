namespace garsaTra.Policies.DataLayer
{
    /// <summary>
    /// EmployeeAndSite is 3, the bitwise OR of Employee and Site.
    /// </summary>
    public enum ePolicyType
    {
        Employee = 1,
        Site = 2,
        EmployeeAndSite = 3 //For Consecutive Day policy
    }
}
