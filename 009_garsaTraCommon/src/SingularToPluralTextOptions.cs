namespace garsaTra.Common
{
    /// <summary>
    /// Text options for converting a string with a singular ending to plural.
    /// </summary>
    public enum SingularToPluralTextOptions
    {
        /// <summary>
        /// Each value mirrors PluralToSingularTextOptions; for example, ConvertYToIes at 5 is
        /// undone by ConvertIesToY at 5.
        /// </summary>
        Undefined = 0,
        Unchanged = 1,
        AppendS = 2,
        AppendEs = 3,
        AppendE = 4,
        ConvertYToIes = 5,
        ConvertExToIces = 6,
        ConvertUsToI = 7,
    }
}
