/*
 * The control is the module's on-screen view, with three modes: a connect view (GridConnect), a
 * device-present page and an employee/cost-code page, and _state records which one is showing.
 * Configuration strings and the "refresh" XML come from the host callback's per-module store as
 * UTF-8 bytes. A sync runs on a background thread behind a flag guarded by lock(this).
 * Synchronizer reports back through the SynchronizerDelegate methods, and completion is marshalled
 * onto the UI thread to pick the next view. Assigning the device to an employee runs on its own
 * thread, saves the assignment and then starts a sync that carries the employee and group GUIDs.
 */
using Common;
using garsaTra.Common;
using garsaTra.EntityFramework.Entities;
using garsaTra.VKD;
using garsaTra.VKD.Business;
using MitaTo.DependencyResolution;
using log4net;
using log4net.Appender;
using log4net.Core;
using ModuleAddIns.Presentation;
using ModuleAddInViews;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Xml.Linq;

namespace ModuleAddIns
{
    public partial class HomeControl : DeviceSyncControl, SynchronizerDelegate
    {
        /// <summary>
        /// Replaced on every sync, so cancelling only flags the most recent Synchronizer.
        /// </summary>
        private Synchronizer _synchronizer;
        private ModuleCallback _callback;
        private VKD _vkd;
        private HomeControlDelegate _delegate;
        private DevicePresent _devicePresent;
        private EmployeeCostCodeSet _employeeCostCode;
        /// <summary>
        /// Drives what Back and Next do and which view SynchronizerCompleted shows after a
        /// successful sync.
        /// </summary>
        private State _state;
        /// <summary>
        /// Read and written only inside lock(this), through AttemptSyncLock and FreeSyncLock.
        /// </summary>
        private bool _isSyncing;

		/// <summary>
		/// Builds only the XAML tree and leaves callback, device and pages null; ModuleFastTrakker
		/// returns one of these for "prepareUi".
		/// </summary>
		public HomeControl()
		{
			this.InitializeComponent();
		}

		public HomeControl(ModuleCallback callback, VKD vkd, HomeControlDelegate homeDelegate) : this()
		{
            _delegate = homeDelegate;
            _callback = callback;
            _vkd = vkd;
            // The device must already exist here, because the constructor subscribes to its
            // Removed event.
            _vkd.Removed += _vkd_Removed;

            this.SetupDeviceSyncControl(GridContent);
            TextBlockVersion.Text = Utils.FormatNiceVersion(Assembly.GetExecutingAssembly().GetName().Version);
            textBlockStatus.Text = "";
            textBlockBattery.Text = "";

            // device present
            _devicePresent = new DevicePresent();
            // Both pages start hidden; ShowConnected and ShowEmployeeCostCode reveal them later.
            _devicePresent.Visibility = System.Windows.Visibility.Collapsed;
            _devicePresent.ChangeCostCodeSetButtonClick += OnChangeCostCodeSet;
            _devicePresent.AssignEmployeeButtonClick += OnAssignEmployee;

            _employeeCostCode = new EmployeeCostCodeSet();
            _employeeCostCode.Visibility = System.Windows.Visibility.Collapsed;

            // The pages are added once, and switching views afterwards only toggles Visibility.
            GridPages.Children.Add(_devicePresent);
            GridPages.Children.Add(_employeeCostCode);

            // Analytics events are recorded by storing a comma-separated UTF-8 string under the
            // "analytics" key.
            _callback.SetData(ModuleFastTrakker.MODULE_GUID, "analytics", Encoding.UTF8.GetBytes("FastTrakkerSync,FeatureUsage,Start"));
		}

        private void OnAssignEmployee(object sender, EventArgs e)
        {
            // Both page buttons open the same page; EmployeeVisibility decides whether its
            // employee part is shown.
            _employeeCostCode.EmployeeVisibility = Visibility.Visible;
            ShowEmployeeCostCode();
        }

        private void OnChangeCostCodeSet(object sender, EventArgs e)
        {
            _employeeCostCode.EmployeeVisibility = Visibility.Collapsed;
            ShowEmployeeCostCode();
        }

        void _vkd_Removed(object sender, EventArgs e)
        {
            // Removed can be raised off the UI thread, so ShowHome is run through the dispatcher,
            // and Invoke waits until it finishes.
            Dispatcher.Invoke(new Action(() =>
            {
                ShowHome();
            }));
        }

        /// <summary>
        /// Attempts to take the lock; returns true on success, false if contended.
        /// </summary>
        private bool AttemptSyncLock()
        {
            // The check and the set happen under one lock, so two threads cannot both see false
            // and both start a sync.
            lock (this)
            {
                if (_isSyncing)
                    return false;
                _isSyncing = true;
                return true;
            }
        }

        private void FreeSyncLock()
        {
            lock (this)
            {
                _isSyncing = false;
            }
        }

        /// <summary>
        /// Returns at once and does the work on a background thread. If a sync is already running,
        /// the new request is dropped without notice. Default GUIDs are Guid.Empty, meaning a sync
        /// with no employee assignment.
        /// </summary>
        public void Sync(bool resignAfterSync, Guid EmployeeGuid = new Guid(), Guid VKDGroupGuid = new Guid())
        {
            {
                new Thread(() =>
                {
                    if (!AttemptSyncLock())
                        return;
                    // Read as raw bytes rather than through GetData, so a missing entry reaches
                    // Synchronizer as null.
                    var refresh = _callback.GetData(ModuleFastTrakker.MODULE_GUID, "refresh");
                    // Only the nickname has a fallback ("Unknown"); the other settings fall back
                    // to an empty string.
                    var gatewayNickname = GetData("gatewayNickname", "Unknown");
                    var gatewayUsername = GetData("gatewayUsername");
                    var gatewayPassword = GetData("gatewayPassword");
                    var gatewayDeviceId = GetData("gatewayDeviceId");
                    string gatewayUrl = GetData("gatewayUrl");
                    
                    _synchronizer = new Synchronizer(_vkd, this);
                    _synchronizer.Sync(resignAfterSync, refresh, gatewayNickname, gatewayUsername, gatewayPassword, 
                        gatewayDeviceId, gatewayUrl, EmployeeGuid, VKDGroupGuid);
                    // The flag is cleared only after Synchronizer.Sync returns, so the whole sync
                    // counts as one locked run.
                    FreeSyncLock();
                })
                {
                    // As a background thread it does not keep the process alive when the host
                    // exits.
                    Name = "SyncThread",
                    IsBackground = true
                }.Start();
            }
        }

        /// <summary>
        /// Returns Default only when the store has no entry. A stored empty byte array decodes to
        /// "", not to Default.
        /// </summary>
        private string GetData(string DataCode, string Default = "")
        {
            var value = Default;
            var viewData = _callback.GetData(ModuleFastTrakker.MODULE_GUID, DataCode);
            if (viewData != null)
            {
                value = Encoding.UTF8.GetString(viewData);
            }
            return value;
        }

        private void Close()
        {
            _delegate.HomeControlClose(new List<ModuleMessage>());
        }

        public override void OnButtonCancelClick()
        {
            _synchronizer.IsCancelled = true;
        }

        private void OnButtonSyncClick(object sender, RoutedEventArgs e)
        {
            _callback.SetData(ModuleFastTrakker.MODULE_GUID, "analytics", Encoding.UTF8.GetBytes("FastTrakkerSync,UIAction,Button-Home-Sync"));
            // The button syncs with resignAfterSync false; a foreground request with "sync" extras
            // passes true instead.
            this.Sync(false);
        }

        private void OnButtonBackClick(object sender, RoutedEventArgs e)
        {
            // Back steps one level up: the employee page goes to the device page, the device page
            // goes home, and home closes the view through the delegate.
            switch (_state)
            {
                case State.Home:
                    _delegate.HomeControlClose(new List<ModuleMessage>());
                    break;
                case State.DeviceConnected:
                    this.buttonNext.Visibility = Visibility.Hidden;
                    ShowHome();
                    break;
                case State.EmployeeCostCode:
                    this.buttonNext.Visibility = Visibility.Hidden;
                    ShowConnected();
                    break;
            }
        }

        private void ShowHome()
        {
            // employee cost code
            _employeeCostCode.Visibility = Visibility.Collapsed;
            // device present
            _devicePresent.Visibility = Visibility.Collapsed;

            // back
            this.GridConnect.Visibility = Visibility.Visible;
            _state = State.Home;

            this.buttonNext.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Called from the sync thread. Messages are handed to the delegate before the UI is
        /// touched, and the status text is updated for every result, but only a Completed result
        /// changes the view.
        /// </summary>
        public void SynchronizerCompleted(int resultCode, string message, int batteryCode, bool dismiss, IList<ModuleMessage> messages)
        {
            _delegate.HomeControlStoreMessages(messages);

            Dispatcher.Invoke(new Action(() =>
            {
                UpdateStatus(textBlockStatus, textBlockBattery, resultCode, message, batteryCode);

                if (resultCode == (int)ModuleActionResult.Completed)
                {
                    if (dismiss)
                    {
                        Close();
                    }
                    else
                    {
                        // A sync started from the employee page, as after an assignment, lands on
                        // Home; any other completed sync shows the device page.
                        if (_state != State.EmployeeCostCode)
                        {
                            ShowConnected();
                        }
                        else
                        {
                            ShowHome();
                        }
                        
                    }
                }
            }));
        }

        private void ShowConnected()
        {
            // When the device is not connected, nothing changes, including _state.
            if (_vkd.Connected)
            {
                byte[] refresh = _callback.GetData(ModuleFastTrakker.MODULE_GUID, "refresh");
                // A sync can run before any "refresh" data is stored; the view then stays where it
                // was. Bad text fails in Parse.
                if (refresh == null)
                {
                    return;
                }
                var xml = XDocument.Parse(Encoding.UTF8.GetString(refresh));

                // Configuration is read fresh from the device each time the page is shown.
                _devicePresent.Configuration = _vkd.GetConfiguration();
                _devicePresent.Refresh = xml;

                // connect
                this.GridConnect.Visibility = Visibility.Collapsed;
                _employeeCostCode.Visibility = Visibility.Collapsed;
                _devicePresent.Visibility = Visibility.Visible;
                _state = State.DeviceConnected;

                this.buttonNext.Visibility = Visibility.Collapsed;
            }
        }
        
        /// <summary>
        /// These delegate members pass straight through to DeviceSyncControl's wait overlay; the id
        /// returned here ties later status, caption, cancel and hide calls to the same overlay.
        /// </summary>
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
            // Stores the activity under the "activity" key and returns the host's result.
            return _callback.SetData(ModuleFastTrakker.MODULE_GUID, "activity", Encoding.UTF8.GetBytes(activityXml));
        }

        private void OnButtonNextClick(object sender, RoutedEventArgs e)
        {
            switch (_state)
            {
                // Only the employee page acts on Next, and ShowEmployeeCostCode is the only place
                // that makes the button visible.
                case State.EmployeeCostCode:
                    var OldGUID = new Guid();
                    var NewGUID = new Guid();
                    var VKDGroupGUID = new Guid();
                    // The page fills the old employee, new employee and group GUIDs, and the
                    // assignment runs only when it returns true.
                    if (_employeeCostCode.OnNextButton(out OldGUID, out NewGUID, out VKDGroupGUID))
                    {
                        AssignVKD(OldGUID, NewGUID, VKDGroupGUID);
                    }
                    break;
            }
        }

        private void AssignVKD(Guid OldEmployeeGuid, Guid NewEmployeeGuid, Guid VKDGroupGuid)
        {
            // Needs a new employee and a group; if either is Guid.Empty, nothing happens. The old
            // employee may be empty.
            if (NewEmployeeGuid != Guid.Empty && VKDGroupGuid != Guid.Empty)
            {
                new Thread(() =>
                {
                    AssignVKDToEmployee(OldEmployeeGuid, NewEmployeeGuid, VKDGroupGuid);
                })
                {
                    Name = "AssignThread",
                    IsBackground = true
                }.Start();
            }
        }

        /// <summary>
        /// Runs on AssignThread, not the UI thread.
        /// </summary>
        private void AssignVKDToEmployee(Guid OldEmployeeGuid, Guid NewEmployeeGuid, Guid VKDGroupGuid)
        {
            //Show Assigning Gif
            var waitControlId = ShowWaitControl();
            SynchronizerUpdateWaitStatus(waitControlId, "Assigning FastTrakker");

            var configuration = _vkd.GetConfiguration();

            byte[] refresh = _callback.GetData(ModuleFastTrakker.MODULE_GUID, "refresh");
            var xml = XDocument.Parse(Encoding.UTF8.GetString(refresh));

            // OnSaved is subscribed before SaveVKDGroupEmployee, so the activity produced by the
            // save gets stored.
            var vkdGroup = IoC.Get<VKDGroupAssignment>();
            vkdGroup.Refresh = xml;
            vkdGroup.Saved += OnSaved;

            //Remove VKD From Old Employee
            if (OldEmployeeGuid != Guid.Empty && NewEmployeeGuid != OldEmployeeGuid)
            {
                // Round-trip through the sortable "s" format drops fractional seconds.
                DateTime now = Convert.ToDateTime(DateTime.Now.ToString("s"));
                vkdGroup.MarkReturned(OldEmployeeGuid, now.AddSeconds(-1), "VKD Moved");
            }

            var newGroupEmployee = new VKDGroupEmployee
            {
                EmployeeGUID = NewEmployeeGuid,
                VKDGroupGUID = VKDGroupGuid,
                DeviceSerialNumber = (long)configuration.SerialNumber,
                ModelNumber = (short)configuration.ModelNumber
            };

            vkdGroup.SaveVKDGroupEmployee(newGroupEmployee);

            // Sync returns at once, so the "Assigning" overlay is hidden while the follow-up sync
            // may still be running.
            Sync(false, NewEmployeeGuid, VKDGroupGuid);

            HideWaitControl(waitControlId);
        }

        private void OnSaved(object sender, EventArgs e)
        {
            // Expects the document's root element to be jobClockNET.
            var activityXml = ((VKDGroupAssignment)sender).Activity;
            if (activityXml != null)
            {
                // Command and authentication children are removed before storing, so the saved
                // activity holds neither.
                if (activityXml.Element("jobClockNET").Element("command") != null)
                {
                    activityXml.Element("jobClockNET").Element("command").Remove();
                }
                if (activityXml.Element("jobClockNET").Element("authentication") != null)
                {
                    activityXml.Element("jobClockNET").Element("authentication").Remove();

                }
                // Stored without indentation or line breaks.
                var activity = activityXml.ToString(SaveOptions.DisableFormatting);
                this.SynchronizerStoreActivityXml(activity);
            }
        }

        private void ShowEmployeeCostCode()
        {
            // When the device is disconnected, nothing changes.
            if (_vkd.Connected)
            {
                byte[] refresh = _callback.GetData(ModuleFastTrakker.MODULE_GUID, "refresh");
                var xml = XDocument.Parse(Encoding.UTF8.GetString(refresh));

                _employeeCostCode.Configuration = _vkd.GetConfiguration();
                _employeeCostCode.Refresh = xml;
                
                this.GridConnect.Visibility = Visibility.Collapsed;
                _devicePresent.Visibility = Visibility.Collapsed;
                _employeeCostCode.Visibility = Visibility.Visible;

                _state = State.EmployeeCostCode;

                // This is the only view that shows Next; the other views collapse it.
                this.buttonNext.Visibility = Visibility.Visible;
            }
        }
	}
}
