using System;

namespace garsaTra.Communication.JobClock
{
    /// <summary>
    /// JobClock Simple Commands
    /// </summary>
    /// <remarks>Add 0x40 for Compatibility Mode</remarks>
    public enum SimpleCommands : byte
    {
        /// <summary>
        /// Marks data collected on JobClock, actually deletes
        /// </summary>
        MarkDataCollected = 0x05,

        SetSleepState = 0x07,

        CleaAuthorizedDownloadiButtonList = 0x09,

        FactoryDefaults = 0x0b,

        /// <summary>
        /// Shares its code with Commands.Bootloader, 0x0c, so either enum sends the same byte.
        /// </summary>
        InvokeBootloader = (byte)Commands.Bootloader,
    }

    /// <summary>
    /// JobClock Commands
    /// </summary>
    /// <remarks>Add 0x40 for Compatibility Mode</remarks>
    public enum Commands : byte
    {
        SetTime = 0x01,
        GetConfiguration = 0x03,
        GetUncollectedData = 0x04,
        GetSpecificData = 0x06,
        Bootloader = 0x0c
    }

    /// <summary>
    /// Operation Status Code
    /// </summary>
    public enum Status : byte
    {
        Failed = 0x00,
        Successful = 0x01
    }

    /// <summary>
    /// Device Status bit values
    /// </summary>
    /// <remarks>These are bit values. They are OR'ed together to create a mask</remarks>
    [Flags]
    public enum DeviceStatus : byte
    {
        /// <summary>
        /// Zero value meaning no bits set, so HasFlag(NotAuthenticated) is always true; compare for
        /// equality instead.
        /// </summary>
        NotAuthenticated = 0x00,

        Authenticated = 0x01,

        NotUsed = 0x02,

        Error = 0x04,

        DeviceReset = 0x08,

        /// <summary>
        /// Example mask: Authenticated with ClockReset gives 0x11.
        /// </summary>
        ClockReset = 0x10,
    }

    /// <summary>
    /// Device Configuration bit mask values
    /// </summary>
    [Flags]
    public enum DeviceConfiguration : byte
    {
        NotConfigured = (byte)0x00,

        LowBatteryIndicationEnabled = 0x01,

        IdleIndicationEnabled = 0x02,

        ReadIndicationEnabled = 0x04,

        DownloadIndicationEnabled = 0x08,
    }

    [Flags]
    public enum DeviceConfiguration2 : byte
    {
        NotConfigured = (byte)0x00,

        /// <summary>
        /// Enable this for Serial Communication
        /// </summary>
        CompatibilityMode = 0x01,

        UseUTC = 0x02,

        /// <summary>
        /// This is specific for serial, this indicates whether a valid (real) iButton event will
        /// trigger an AT command. This will be ignored in Bluetooth.
        /// </summary>
        RealTimeiButtonEventsOverSerial = 0x04,
    }
}
