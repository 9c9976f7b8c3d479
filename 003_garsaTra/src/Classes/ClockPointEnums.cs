namespace garsaTra.Classes
{
    /// <summary>
    /// Collector type of a clock point booked from this machine (ClockPoint, WebClock).
    /// </summary>
    public enum ClockPointType
    {
        In,
        Out
    }

    /// <summary>
    /// Where a clock point came from: a badge touched at the reader, or the web clock.
    /// </summary>
    public enum ClockPointSource
    {
        Keytab,
        Web
    }
}
