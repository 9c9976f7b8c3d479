using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using Common;
using ModuleAddInViews;

namespace ModuleAddIns
{
    /// <summary>
    /// The reader's screen: Sync runs the Synchronizer on a background thread, its wait state shown over the screen
    /// and its result in the status text; the activity XML and messages go to SyncCenter.
    /// </summary>
    public partial class HomeControl : DeviceSyncControl, SynchronizerDelegate
    {
        private Synchronizer _synchronizer;
        private ModuleCallback _callback;
        private HomeControlDelegate _delegate;
        private bool _isSyncing;

        public HomeControl()
        {
            this.InitializeComponent();
        }

        public HomeControl(ModuleCallback callback, HomeControlDelegate homeDelegate) : this()
        {
            _delegate = homeDelegate;
            _callback = callback;

            this.SetupDeviceSyncControl(GridContent);
            TextBlockVersion.Text = Utils.FormatNiceVersion(Assembly.GetExecutingAssembly().GetName().Version);
        }

        /// <summary>
        /// A sync started while another runs is dropped. SyncCenter hands in no date range, so both dates stay
        /// MinValue: the Synchronizer collects every record not yet collected and marks them collected.
        /// </summary>
        public void Sync(bool resignAfterSync)
        {
            new Thread(() =>
            {
                lock (this)
                {
                    if (_isSyncing)
                        return;
                    _isSyncing = true;
                }
                try
                {
                    var refresh = _callback.GetData(ModuleJobClockReader.MODULE_GUID, "refresh");
                    var nickname = _callback.GetData(ModuleJobClockReader.MODULE_GUID, "gatewayNickname");
                    _synchronizer = new Synchronizer(this);
                    _synchronizer.Sync(resignAfterSync, refresh, nickname == null ? "Unknown" : Encoding.UTF8.GetString(nickname),
                        DateTime.MinValue, DateTime.MinValue);
                }
                finally
                {
                    lock (this)
                    {
                        _isSyncing = false;
                    }
                }
            })
            {
                Name = "SyncThread",
                IsBackground = true
            }.Start();
        }

        public override void OnButtonCancelClick()
        {
            // The wait control, and so its Cancel button, is shown only by a running Synchronizer.
            _synchronizer.IsCancelled = true;
        }

        private void OnButtonSyncClick(object sender, RoutedEventArgs e)
        {
            this.Sync(false);
        }

        private void OnButtonBackClick(object sender, RoutedEventArgs e)
        {
            _delegate.HomeControlClose(new List<ModuleMessage>());
        }

        /// <summary>
        /// Called from the sync thread; messages are stored before the UI work, which goes through the Dispatcher.
        /// </summary>
        public void SynchronizerCompleted(int resultCode, string message, int batteryCode, bool dismiss, IList<ModuleMessage> messages)
        {
            _delegate.HomeControlStoreMessages(messages);

            Dispatcher.Invoke(new Action(() =>
            {
                UpdateStatus(textBlockStatus, textBlockBattery, resultCode, message, batteryCode);

                if (resultCode == Synchronizer.COMMRESULT_DONE && dismiss)
                {
                    _delegate.HomeControlClose(new List<ModuleMessage>());
                }
            }));
        }

        public string SynchronizerShowWait()
        {
            return ShowWaitControl();
        }

        public void SynchronizerHideWait(string id)
        {
            HideWaitControl(id);
        }

        public void SynchronizerWaitCancelDisable(string id)
        {
            WaitControlDisableCancel(id);
        }

        public void SynchronizerUpdateWaitStatus(string id, string message)
        {
            UpdateWaitControlStatus(id, message);
        }

        public void SynchronizerUpdateWaitCaption(string id, string message)
        {
            UpdateWaitControlCaption(id, message);
        }

        public bool SynchronizerStoreActivityXml(string activityXml)
        {
            return _callback.SetData(ModuleJobClockReader.MODULE_GUID, "activity", Encoding.UTF8.GetBytes(activityXml));
        }
    }
}
