namespace garsaTra.DataLayer
{
    /// <summary>
    /// Names of the counters kept by usp_GetNextID; the member name is sent as the counter name.
    /// </summary>
    public enum GetNextID
    {
        Employee
    }
}
