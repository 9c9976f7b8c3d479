namespace garsaTra.Communication
{
    public enum CommunicationType
    {
        IrDA,
        Bluetooth,
        HID,
        Serial,
        // The name 028's JobClock reader uses for the USB HID link.
        Usb = HID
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
