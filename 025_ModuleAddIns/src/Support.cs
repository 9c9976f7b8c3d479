using Microsoft.Win32;

using WindowsMobile;
using WindowsMobile.Start;
using Common.Logging;
using System.Windows.Shell;

namespace ModuleAddIns
{
    /// <summary>
    /// This enum is used so that device side developers can make multiple apps on the device, and this syncing mechanism
    /// can determine which app is being worked with.
    /// </summary>
    public enum AppId : int
    {
        PocketClock = 1,
        JobClockReader = 2,
        RalsaTix = 3
    }

    public enum OperationId : int
    {
        OperationPrepare = 1,
        OperationDataGet = 2,
        OperationDataSet = 3,
        OperationFinalize = 4, 
        OperationSetDeviceClock = 5
    }

    /// <summary>
    /// The values are written into the command header, so each must match the value the device
    /// uses.
    /// </summary>
    public enum SyncOperation : int
    {
        None = 0,
        Prepare = 1,
        ActivityCreate = 2,
        ActivityCopy = 3,
        RefreshCopy = 4,
        RefreshProcess = 5,
        FinalizeSuccess = 6,
        FinalizeFailure = 7,
        SetClock = 8,
        SetBacklight = 9,
        RestoreBacklight = 10
    }
    public enum SyncCommand : int
    {
        None = 0
    }
}
