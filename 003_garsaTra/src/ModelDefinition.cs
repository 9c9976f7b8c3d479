namespace garsaTra
{
    /// <summary>
    /// Values of the model's master (status) columns; STATUS_ACTIVE is the active status that
    /// Common.Status.Active also gives.
    /// </summary>
    public static class ModelDefinition
    {
        public enum MasterTypes
        {
            STATUS_ACTIVE = 1
        }
    }
}
