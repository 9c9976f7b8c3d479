namespace garsaTra.Common
{
    /// <summary>
    /// Model number, identifies the keytab model
    /// </summary>
    public enum ModelNumber : byte
    {
        /// <summary>
        /// The byte backing keeps each model number to one byte; VKD is 1 and Cyclops is 2.
        /// </summary>
        VKD = 1, Cyclops = 2
    }
}
