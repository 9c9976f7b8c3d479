namespace garsaTra.Communication
{
    public enum CommunicationType
    {
        IrDA,
        Bluetooth,
        HID,
        Serial
    }

    public enum CommunicationStatusType
    {
        Connecting,
        Sending,
        Receiving,
        /// <summary>
        /// Closing is pinned to 4, leaving 3 unused; General follows as 5.
        /// </summary>
        Closing = 4,
        General
    }
}
