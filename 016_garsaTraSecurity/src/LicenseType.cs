namespace garsaTra.Security
{
    /// <summary>
    /// Kind of licence held in the last two digits of a licence term (LicenseTerms); the code names
    /// no value, so the number read from the term is kept as it is.
    /// </summary>
    public enum LicenseType
    {
    }
}
