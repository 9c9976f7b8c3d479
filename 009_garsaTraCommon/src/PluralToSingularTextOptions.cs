namespace garsaTra.Common
{
    /// <summary>
    /// Text options for converting a string with a plural ending to singular ending.
    /// </summary>
    public enum PluralToSingularTextOptions
    {
        /// <summary>
        /// Undefined is 0, so an unset option never reads as Unchanged; each value pairs with the
        /// same number in SingularToPluralTextOptions.
        /// </summary>
        Undefined = 0,
        Unchanged = 1,
        DropS = 2,
        DropEs = 3,
        DropE = 4,
        ConvertIesToY = 5,
        ConvertIcesToEx = 6,
        ConvertIToUs = 7,
    }
}
