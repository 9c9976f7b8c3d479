namespace garsaTra.CF.Data
{
    /// <summary>
    /// Bits of the Status column that every table carries.
    /// </summary>
    public static class EntityStatus
    {
        public const int NeverBeenSentOrEdited = 0;
        public const int ReadWrite = 0;
        public const int Sent = 1;
        public const int ReadOnly = 2;
        public const int Edited = 4;
        public const int InLastSync = 8;
        public const int Deactivated = 16;
    }
}
