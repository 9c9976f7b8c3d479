/*
 * Shared enums and event delegates for the VKD code: configuration flags, command codes and the
 * states of a device exchange.
 */
using System;

namespace garsaTra.VKD
{
    /// <summary>
    /// Marked as flags, so VKD | Cyclops gives 3 and None is 0.
    /// </summary>
    [Flags()]
    public enum ConfigurationFlags : byte { None = 0, VKD = 1, Cyclops = 2 }
    
    public enum Commands : int
    {
        GetConfiguration = 1,
        AddActivities = 2,
        GetTimeRecords = 3,
        UpdateFirmware = 4
    }

    public enum VKDStatus : int
    {        
        Idle = 0,
        Connecting = 1,
        Sending = 2,
        Receiving = 3,
        BootloaderStarting = 4,
        BootloaderConnected = 5,
        BootloaderWriting = 6,
        BootloaderDisconnected = 7,
        Error = 8,
    }

    public delegate void VKDInserted(object sender, VKDEventArgs e);
    public delegate void VKDRemoved(object sender, System.EventArgs e);
    public delegate void StatusEventHandler(object sender, StatusEventArgs e);
}
