namespace garsaTra.Common
{
    /// <summary>
    /// The validation types available to UDF columns.
    /// </summary>
    public enum UDFValidationType
    {
        Number = 1,
        RegEx,
        String,
        Range,
        /// <summary>
        /// None comes out as 5, after the four types numbered from 1.
        /// </summary>
        None, //Should be last option since lu_UDFValidationType starts with 1.
        ANY_DATA = None
    }
}
