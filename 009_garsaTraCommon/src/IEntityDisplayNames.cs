namespace garsaTra.Common
{
    /// <summary>
    /// An interface exposing methods for obtaining values of entity DisplayName columns.
    /// </summary>
    public interface IEntityDisplayNames
    {
        /// <summary>
        /// Returns a string in which all DB object DisplayName values have been replaced with
        /// their corresponding DB object Name values.
        /// </summary>
        /// <param name="searchString">The string to process.</param>
        /// <returns>A string with all DisplayName values replaced with their Name values.</returns>
        string ReplaceWithDisplayNames(string searchString);

        /// <summary>
        /// Returns a string in which all DB object Name values have been replaced with
        /// their corresponding DB object DisplayName values.
        /// </summary>
        /// <param name="searchString">The string to process.</param>
        /// <returns>A string with all Name values replaced with their DisplayName values.</returns>
        string ReplaceWithMETATags(string searchString);
    }
}
