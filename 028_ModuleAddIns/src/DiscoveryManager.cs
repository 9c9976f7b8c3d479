/*
 * Runs a background thread that scans for Bluetooth devices over and over, pausing a second
 * between passes. Each pass collects every device's name and 64-bit address into a new JobClocks
 * and hands it to the delegate. Start and Stop share only the volatile _running flag, so Stop ends
 * the thread after its current pass.
 */
using System;
using System.Threading;
using Common;
using garsaTra.Communication;
using garsaTra.Communication.JobClock;
using InTheHand.Net.Sockets;

namespace ModuleAddIns
{
    /// <summary>
    /// Searches for JobClocks over Bluetooth on a background thread, one pass after another, and hands each pass's
    /// clocks to the delegate given to Start until Stop is called.
    /// </summary>
    internal class DiscoveryManager
    {
        private static readonly DiscoveryManager _instance = new DiscoveryManager();
        /// <summary>
        /// Volatile so the discovery thread sees Stop's write without a lock.
        /// </summary>
        private volatile bool _running;

        public static DiscoveryManager Instance()
        {
            return _instance;
        }

        public void Start(DiscoveryManagerDelegate discoveryDelegate)
        {
            // A Start while _running is set returns without starting another thread.
            if (_running)
            {
                return;
            }
            _running = true;
            // A background thread does not keep the process alive at exit.
            new Thread(() => Discover(discoveryDelegate)) { IsBackground = true, Name = "JobClock discovery" }.Start();
        }

        public void Stop()
        {
            _running = false;
        }

        private void Discover(DiscoveryManagerDelegate discoveryDelegate)
        {
            while (_running)
            {
                try
                {
                    JobClocks jobClocks = new JobClocks();
                    using (Bluetooth scanner = new Bluetooth())
                    {
                        foreach (BluetoothDeviceInfo device in scanner.DiscoverDevices())
                        {
                            jobClocks.Add(device.DeviceName, device.DeviceAddress.ToInt64());
                        }
                    }
                    // A scan can take a long time, so this check drops the results if Stop came
                    // during it.
                    if (_running)
                    {
                        discoveryDelegate.OnDiscoveryComplete(jobClocks);
                    }
                }
                catch (Exception ex)
                {
                    // A failed pass is only logged, and the loop runs the next pass after the
                    // pause.
                    LogFile.Instance.Exception(ex);
                }
                Thread.Sleep(1000);
            }
        }
    }
}
