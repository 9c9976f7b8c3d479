namespace garsaTra.DataLayer
{
    /// <summary>
    /// Kind stored with a group; the values are those the Kind column holds (garsaTra.Common.MobileGroupKind).
    /// </summary>
    public enum GroupKind
    {
        Unknown = 0,
        Employee = 1,
        Site = 2,
        Activity = 3,
        Equipment = 4
    }
}
