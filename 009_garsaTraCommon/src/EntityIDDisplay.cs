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
        After,
        // Names the settings and screens of the other parts use: name only, ID first, name first, and the GPS ID
        Name = None,
        NoDisplay = None,
        IDAndName = Before,
        Both = Before,
        NameAndID = After,
        NameFirst = After,
        GPSID = 3
    }
}
