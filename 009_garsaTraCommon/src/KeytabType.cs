namespace garsaTra.Common
{
    /// <summary>
    /// Retrieves the keytab type that is connected and being read, indicating which keytab model is connected
    /// </summary>
    public enum KeytabType
    {
        /// <summary>
        /// Unknown is 0, which makes it the default value of an unset KeytabType.
        /// </summary>
        Unknown,
        Keytab,
        VirtualKeytab,
        VirtualKeytabPro,
        // Names the other parts use; Standard and Normal are the plain Keytab
        Standard = Keytab,
        Normal = Keytab,
        Cyclops = 4,
        SECURITY_KEYTAB = 5,
        PrisonerID = 6
    }
}
