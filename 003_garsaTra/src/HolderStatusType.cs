namespace garsaTra
{
    /// <summary>
    /// Status values of a device-holder activity (HolderActivity.Status is a short): Assigned is an
    /// active assignment, matching Common.Status.Active.
    /// </summary>
    public static class HolderStatusType
    {
        public const short Assigned = 1;
    }
}
