/*
 * Runs gateway synchronization about every four hours through one shared instance. Start checks
 * the auto-sync setting, then SyncNowOrSchedule compares the time since the last recorded attempt
 * with the interval and either calls PerformSync at once or arms a one-shot timer that calls it
 * later. When offline, PerformSync starts the internet listener, whose connect event re-enters
 * SyncNowOrSchedule. When online, a background thread syncs and then schedules the next round. The
 * timer field is shared by these paths and should be null whenever a new schedule is made.
 */
using System;
using System.Timers;
using System.Threading;

namespace SyncCenter
{
    class AutoSync
    {
        private System.Timers.Timer _timer = null;
        private InternetListener _internetListener;

        /// <summary>
        /// Created on first access of Instance and never reset afterwards.
        /// </summary>
        private static AutoSync _instance=null;

        public static AutoSync Instance
        {
            get
            {
                if(_instance==null)
                {
                    _instance=new AutoSync();
                }
                return _instance;
            }
        }
        /// <summary>
        /// The handlers are attached only here, so restarting the listener in PerformSync does not
        /// add duplicate handlers.
        /// </summary>
        private AutoSync()
        {
            _internetListener = new InternetListener();
            _internetListener.ConnectEvent += new EventHandler(_internetListener_ConnectEvent);
            _internetListener.DisconnectEvent += new EventHandler(_internetListener_DisconnectEvent);
        }
        void _internetListener_DisconnectEvent(object sender, EventArgs e)
        {
            LogFile.Instance.Info("AutoSync: Internet disconnected");
        }
        void _internetListener_ConnectEvent(object sender, EventArgs e)
        {
            LogFile.Instance.Info("AutoSync: Internet connected");
            // Stops listening before syncing so further connect events do not start extra sync
            // passes; PerformSync restarts it if the connection is down again.
            _internetListener.Stop();

            SyncNowOrSchedule();
        }
        public void Start()
        {
            // When auto-sync is off, no timer is armed and the listener is not started.
            if(!AppSettings.Instance.GatewaySyncAuto)
            {
                return;
            }
            SyncNowOrSchedule();
        }
        public void Stop()
        {
            if(_timer!=null)
            {
                _timer.Dispose();
                _timer = null;
            }
            if (_internetListener != null)
            {
                _internetListener.Stop();
            }
        }
        private void SyncNowOrSchedule()
        {
            TimeSpan interval = new TimeSpan(4, 0, 0);
            if (_timer != null)
            {
                LogFile.Instance.Error("AutoSync: Scheduling sync with non-null timer");
            }
            DateTime lastSyncAttemptDate = AppSettings.Instance.LastSyncAttemptDate;
            TimeSpan span = DateTime.Now - lastSyncAttemptDate;
            // A last attempt dated in the future counts as zero elapsed time, which gives a full
            // four-hour wait.
            if (span.TotalSeconds < 0)
            {
                span = new TimeSpan(0);
            }
            if (span>interval)
            {
                AnalyticsHelper.Instance.TrackEventAsync("SyncCenter", "FeatureUsage", "AutoSync", null);

                LogFile.Instance.Info("AutoSync: Past due, starting sync..");
                PerformSync();
                return;
            }
            else
            {
                // Example: a last attempt one hour ago gives a span of 1h, so nextSync is 3h and
                // the timer is 10,800,000 ms.
                TimeSpan nextSync = interval - span;
                LogFile.Instance.Info("AutoSync: Scheduling sync for " + (DateTime.Now + nextSync).ToString());
                _timer = new System.Timers.Timer(nextSync.TotalSeconds * 1000);
                _timer.Elapsed += new ElapsedEventHandler(OnTimedEvent);
                _timer.AutoReset = false;
                _timer.Enabled = true;
            }
        }
        private void PerformSync()
        {
            if (!_internetListener.Connected)
            {
                LogFile.Instance.Info("AutoSync: Internet not available, waiting..");
                _internetListener.Start();
                return;
            }

            // Returns without arming a timer or the listener, so no later automatic sync is
            // scheduled from here.
            if (!AppSettings.Instance.HasCredentials)
            {
                return;
            }

            Thread httpThread = new Thread(
                delegate()
                {
                    GatewayClient.SyncWithGateway();

                    if (UpdateHelper.HaventCheckedInAwhile())
                    {
                        App.ModuleCollection.RefreshFromGateway();
                    }

                    // Reschedules after the sync finishes, measured from the stored last-attempt
                    // date.
                    SyncNowOrSchedule();
                }
            );
            httpThread.IsBackground = true;
            httpThread.Name = "HttpThread";
            httpThread.Start();

        }
        private void OnTimedEvent(System.Object source, ElapsedEventArgs e)
        {
            // Cleared before PerformSync so the reschedule from the sync thread finds a null
            // timer.
            _timer.Dispose();
            _timer = null;

            LogFile.Instance.Info("AutoSync: Timer expired at " + e.SignalTime.ToString());
            PerformSync();
        }
    }
}
