using System;
using System.Runtime.InteropServices;


namespace garsaTra.CF.Util
{
    /// <summary>
    /// Implements the Windows mechanism to disable sleep-mode when the device is plugged into AC. This works for PocketPC 2003
    /// but seems to hang devices on Windows Mobile 6
    /// </summary>
    class StayLit
    {
        /// <summary>
        /// Ton change the seeting on Pocket PC 2003 make sure "SetPowerRequirement" is not encrypted
        /// </summary>
        [DllImport("CoreDll.DLL", SetLastError = true)]
        private static extern IntPtr SetPowerRequirement(string pvDevice,
           int DeviceState,
           int DeviceFlags,
           IntPtr pvSystemState,
           int StateFlags);

        [DllImport("CoreDll.DLL", SetLastError = true)]
        private static extern uint ReleasePowerRequirement(IntPtr hPowerReq);

        // These are the types that are defined in the MSDN article that matches the return values  4.2 in MSDN article
        private enum DeviceState
        {
            Unspecified = -1,
            FullOn = 0,
            LowOn,
            StandBy,
            Sleep,
            Off,
            Maximum
        }

        // These flags control the device we are talking to, just use force, 4.6 in MSDN article
        private const int POWER_FORCE = 0x00001;

        // Nothing to do on initialize
        IntPtr _powerSettings = IntPtr.Zero;

        public void Start()
        {
            // Asks the backlight device BKL1: to stay in full power; the returned handle must be
            // kept so Stop can release it.
            try
            {
                _powerSettings = SetPowerRequirement("BKL1:", (int)DeviceState.FullOn, POWER_FORCE, IntPtr.Zero, 0);
            }
            catch (DllNotFoundException)
            {
                // Not Windows CE: no power manager to ask, logged as a failed request below.
            }

            // A zero handle means the request was refused; it is only logged and Stop then does
            // nothing.
            if (_powerSettings == IntPtr.Zero)
            {
                LogFile.Instance.AddError("SetPowerRequirement:failed");
            }
        }

        public void Stop()
        {
            if (_powerSettings != IntPtr.Zero)
            {
                // The handle is not cleared afterwards, so calling Stop twice would release the
                // same handle again.
                ReleasePowerRequirement(_powerSettings);
            }
        }

    }
}
