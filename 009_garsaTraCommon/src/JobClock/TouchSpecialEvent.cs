using System;
namespace garsaTra.Common.JobClock
{
    /// <summary>
    /// Enum to indicate if a certain event has occured on a touch
    /// </summary>
    public enum TouchSpecialEvent : byte
    {
        /// <summary>
        /// The byte backing keeps the event in one byte; No at 0 means no special event.
        /// </summary>
        No = 0,
        DSTForward = 1,
        DSTBackward = 2,
        Bluetooth = 3,
        PreviousTime = 4,
        NewTime = 5,
        BluetoothClosed = 6,
        ClockReset = 7,
        None = 0,
        // Names LocalSynchronization compares with: Unknown is a keytab that is no special event.
        Unknown = No,
        Default = 8
    }
}
