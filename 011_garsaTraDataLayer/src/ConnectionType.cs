namespace garsaTra.DataLayer
{
    /// <summary>
    /// Where Connections reads and writes the database settings.
    /// </summary>
    public enum ConnectionType
    {
        Registry,
        XML
    }
}
