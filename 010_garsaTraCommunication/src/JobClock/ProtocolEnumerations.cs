namespace garsaTra.Communication.JobClock
{
    /// <summary>
    /// Control bytes of the JobClock protocol. ACK, Authenticate and FactoryDefaults have the values that the
    /// Compact Framework copies send (004 Command.ACK, 007 Authenticate, SimpleCommands.FactoryDefaults); no copy in
    /// the repo fixes the others, so they are numbered on after the highest known opcode (GetCustomConfiguration, 0x14).
    /// </summary>
    public enum JobClockControlType : byte
    {
        Authenticate = 0x00,

        /// <summary>
        /// ASCII ACK, the first byte of every reply.
        /// </summary>
        ACK = 0x06,

        FactoryDefaults = 0x0B,

        GetBluetoothDeviceClass = 0x18,

        AddKeytabTouch = 0x19,

        PlayTones = 0x1A,
    }

    /// <summary>
    /// Opcodes of the custom iButton commands. MarkDataCollected, SetConfiguration, SetConfiguration2, ResumeDownload
    /// and SetCustomConfiguration have the values that 004 sends; the others are numbered on (see JobClockControlType).
    /// </summary>
    public enum Operation : byte
    {
        SetConfiguration = 0x02,

        MarkDataCollected = 0x05,

        SetConfiguration2 = 0x09,

        ResumeDownload = 0x0E,

        SetCustomConfiguration = 0x13,

        LockiButton = 0x15,

        SetBluetoothAddress = 0x16,

        SetBluetoothDeviceClass = 0x17,
    }

    /// <summary>
    /// Marker bytes of the data the device sends on its own over a serial link.
    /// </summary>
    public enum DataSegment : byte
    {
        /// <summary>
        /// Opens an 11-byte real-time status packet (the byte that Serial's handshake answers 0xC0 with).
        /// </summary>
        StatusPacket = 0xC0,
    }
}
