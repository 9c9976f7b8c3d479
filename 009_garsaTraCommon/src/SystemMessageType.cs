namespace garsaTra.Common
{
    /// <summary>
    /// The name of each error message displayed on the Messages page.
    /// <remarks>These need to be in the same order as the error messages 
    /// displayed on the Messages page.</remarks>
    /// </summary>
    public enum SystemMessageType
    {
        /// <summary>
        /// Values start at 1 and follow declaration order, so reordering members changes which
        /// message each value names.
        /// </summary>
        Keytab = 1,
        JobClock,
        TouchDate,
        DST,
    }
}
