namespace garsaTra.Common
{
    /// <summary>
    /// Values taken from Web Library WebSite.ProductID column
    /// </summary>
    public enum WebProductID
    {
        /// <summary>
        /// Values are not contiguous, so none can be derived from its position.
        /// </summary>
        PocketClock = 3,
        TimeSummit = 4,
        AccountLinx = 5,
        RemoteLinx = 9,
        TimeSummitReporter = 17,
        EZJCM = 22,
        ClockPoint = 23,
        ClockPointSolo = 24
    }
}
