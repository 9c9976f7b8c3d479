namespace garsaTra.Common
{
    /// <summary>
    /// Used to determine if or where to include the EntityID in the display text.
    /// </summary>
    public enum EntityIDDisplay
    {
        /// <summary>
        /// Entity ID will not be displayed.
        /// </summary>
        None,
        /// <summary>
        /// Entity ID will display before the display text.
        /// </summary>
        Before,
        /// <summary>
        /// Entity ID will display after the display text.
        /// </summary>
        After
    }
}
