namespace garsaTra.CF.Data
{
    /// <summary>
    /// Kinds of the basic entities, numbered as Group.Kind and FetchEntityWithGuid(int, Guid) take them.
    /// </summary>
    public static class EntityKind
    {
        public const int EMPLOYEE = 1;
        public const int JOBSITE = 2;
        public const int ACTIVITY = 3;
        public const int EQUIPMENT = 4;
    }
}
