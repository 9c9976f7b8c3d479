namespace garsaTra.Common
{
    /// <summary>
    /// The entity types that have UDF data.
    /// <remarks>These need to match the identity column in the lu_UDFEntityType table.</remarks>
    /// </summary>
    public enum UDFEntityType
    {
        /// <summary>
        /// None is 0 and lies outside the 1 through 7 identities it says must match
        /// lu_UDFEntityType.
        /// </summary>
        None = 0,
        Employee = 1,
        Activity = 2,
        Site = 3,
        Expense = 4,
        Equipment = 5,
        Material = 6,
        Vendor = 7,
        TimeCards = 8
    }
}
