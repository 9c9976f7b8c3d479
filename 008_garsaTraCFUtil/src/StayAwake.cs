using System;
using System.Threading;
using System.Runtime.InteropServices;

namespace garsaTra.CF.Util
{
    /// <summary>
    /// Implements mechanisms on Windows Mobile to prevent it from going to sleep or turning off the backlight
    /// </summary>
    public class StayAwake
    {
        /// <summary>
        /// Aiming to stay awake until this time
        /// </summary>
        private DateTime _stopTime = DateTime.MaxValue;

        /// <summary>
        /// Used to implement the timer  that frequently calls the SystemIdleTimerReset API
        /// </summary>
        private System.Threading.Timer _timer;

        /// <summary>
        /// Used on pocketpc's to prevent the device from going to sleep rather than just trying to stay awake
        /// </summary>
        private StayLit _stayLit;

        /// <summary>
        /// Use his API to prevent the device from going to sleep
        /// </summary>
        [DllImport("CoreDll.DLL", SetLastError = true)]
        private static extern int SystemIdleTimerReset();

        /// <summary>
        /// Starts the process of staing awake
        /// </summary>
        /// <param name="stopTime">The buddy system will automatically timeout at this time</param>
        /// <param name="stayLit">True to turn on features relevant to pocketpc's</param>
        public void Start(DateTime stopTime, bool stayLit)
        {
            if (stayLit)
            {
                _stayLit = new StayLit();
                _stayLit.Start();
            }

            // Start Awake Timer
            TimerCallback timerCallback = new TimerCallback(TimerAwakeTick);
            // One-shot timer with a 30 second first delay; each tick re-arms it, so ticks never
            // overlap even when a tick runs long.
            _timer = new Timer(timerCallback, null, 30 * 1000, Timeout.Infinite);
            // The stop time is set after the timer starts, but the first tick comes 30 seconds
            // later, so it always sees the new value.
            _stopTime = stopTime;
        }

        public void Start(bool stayLit)
        {
            // DateTime.MaxValue means the device is kept awake until Stop is called.
            this.Start(DateTime.MaxValue, stayLit);
        }

        public void Stop()
        {
            if (_stayLit != null)
            {
                _stayLit.Stop();
                _stayLit = null;
            }

            if (_timer != null)
            {
                _timer.Dispose();
                _timer = null;
            }
        }

        /// <summary>
        /// This is called frequently to ensure that the device stays awake
        /// </summary>
        /// <param name="state"></param>
        void TimerAwakeTick(object state)
        {
            // Once past the stop time the timer disposes itself and is not re-armed; StayLit, if
            // started, keeps running until Stop.
            Timer timer = _timer;
            if (timer == null)
                return;
            if (DateTime.Now > _stopTime)
            {
                timer.Dispose();
                _timer = null;
                return;
            }

            // Calling SystemIdleTimerReset causes the system to act as if there was some user interaction
            try
            {
                int rtn = SystemIdleTimerReset();
            }
            catch (DllNotFoundException)
            {
                // Not Windows CE: no idle timer to reset.
            }

            // Re-arming for another 30 seconds keeps the reset calls well inside typical idle
            // timeouts.
            try
            {
                timer.Change(30 * 1000, Timeout.Infinite);
            }
            catch (ObjectDisposedException)
            {
                // Stop disposed the timer while this tick was running.
            }
        }

    }
}
