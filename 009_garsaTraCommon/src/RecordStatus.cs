namespace garsaTra.Common
{
    /// <summary>
    /// Status stamped on a record as it is written (HolderActivity.Add): NEW is an active record,
    /// matching Status.Active.
    /// </summary>
    public enum RecordStatus
    {
        NEW = 1
    }
}
