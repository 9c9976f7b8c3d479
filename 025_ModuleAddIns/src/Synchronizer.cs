/*
 * Runs a desktop-to-device session over RAPI: connecting, checking the device app, collecting
 * activity records, pushing refresh data, and installing the device app from a bundled CAB.
 * SyncMobileApp and InstallMobileApp each run a chain of stages gated by one success flag. They
 * report progress through a wait dialog owned by the SynchronizerDelegate and end with one
 * SynchronizerCompleted call carrying a result code, battery code, messages and install state.
 * Begin must run before ReceiveActivityXml, SendRefreshXml and Finish, because it stores the DLL
 * path, app id and display name they use. Data transfers invoke the device DLL's Sync entry point
 * directly, with a header from DeviceSupport.WriteHeader followed by an offset or chunk number.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using System.Threading;
using System.Text;
using WindowsMobile;
using Common.Logging;
using System.Windows.Shell;
using ModuleAddInViews;

namespace ModuleAddIns
{
    internal class Synchronizer
    {
        /// <summary>
        /// Install-state values passed on to SynchronizerCompleted. GetInstallState yields only
        /// NOT_INSTALLED, INSTALLED, OUT_OF_DATE or NEWER; UNKNOWN is SyncMobileApp's starting
        /// value and the value InstallMobileApp always reports.
        /// </summary>
        public const int APP_STATE_NOT_INSTALLED = 0;
        public const int APP_STATE_INSTALLED = 1;
        public const int APP_STATE_OUT_OF_DATE = 2;
        public const int APP_STATE_NEWER = 3;
        public const int APP_STATE_UNKNOWN = 4;

        /// <summary>
        /// Installer expected in the executing assembly's directory and copied to the device's Temp
        /// folder by InstallMobileApp.
        /// </summary>
        private static string cabFilename = "RalsaTixInstaller.cab";
        /// <summary>
        /// Largest refresh payload per Sync call: 102,400 bytes.
        /// </summary>
        private const int CHUNK_SIZE = 1024 * 100;
        /// <summary>
        /// XML file beside the assembly whose version entry gives the bundled version that
        /// GetInstallState compares against.
        /// </summary>
        private static string cabVersionFilename = "RalsaTixInstaller.xml";

        /// <summary>
        /// Connection for every device call; set by the constructor and assigned again by Begin.
        /// </summary>
        private WindowsMobile.Rapi _rapi;
        /// <summary>
        /// Session context stored by Begin and read by Finish, ReceiveActivityXml and
        /// SendRefreshXml; these fields are unset until Begin runs.
        /// </summary>
        private string _dllPath;
        private DeviceInfo _deviceInfo;
        private string _displayName;
        private AppId _appId;

        private SynchronizerDelegate _delegate;

        /// <summary>
        /// Read only inside Connect's wait loop, so setting it after the connect stage has no
        /// effect.
        /// </summary>
        public bool IsCancelled { get; set; }

        public Synchronizer(Rapi rapi, SynchronizerDelegate syncDelegate)
        {
            this._delegate = syncDelegate;
            _rapi = rapi;
        }

        int GetInstallState(Version bundledMobileVersion)
        {
            LogFile.Instance.Info("Getting device app install status");

            int state = Synchronizer.APP_STATE_NOT_INSTALLED;

            string deviceMobileVersion = DeviceSupport.GetDeviceAppVersionNumber("Mitato Mobile", LogFile.Instance);
            if (deviceMobileVersion == null)
            {
                // Determine if the app is installed as a side-loaded app
                CERegistryKey mobileKey;
                // A missing key, or an Instl value that is absent, not an int, or not 1, leaves
                // NOT_INSTALLED.
                if ((mobileKey = CERegistry.LocalMachine.OpenSubKey("Software\\Apps\\Mitato Mobile")) != null)
                {
                    object mobileInstalled = mobileKey.GetValue("Instl");
                    if (mobileInstalled is int && (int)mobileInstalled == 1)
                    {
                        // Side loaded app is installed
                        state = Synchronizer.APP_STATE_OUT_OF_DATE;
                    }
                }
            }
            else
            {
                // The app is installed as a PPC app
                state = Synchronizer.APP_STATE_OUT_OF_DATE;

                // Compare desktop source version with version on device
                Version deviceMobileVersionObj = new Version(deviceMobileVersion);
                LogFile.Instance.Info("Comparing device/desktop versions " + deviceMobileVersionObj.ToString() + "/" + bundledMobileVersion.ToString());

                if (deviceMobileVersionObj == bundledMobileVersion)
                {
                    state = Synchronizer.APP_STATE_INSTALLED;
                }
                else if (deviceMobileVersionObj < bundledMobileVersion)
                {
                    state = Synchronizer.APP_STATE_OUT_OF_DATE;
                }
                else if (deviceMobileVersionObj > bundledMobileVersion)
                {
                    state = Synchronizer.APP_STATE_NEWER;
                }
            }

            switch (state)
            {
                case Synchronizer.APP_STATE_INSTALLED:
                    LogFile.Instance.Info("Device app install status: Installed on device");
                    break;
                case Synchronizer.APP_STATE_NEWER:
                    LogFile.Instance.Info("Device app install status: Newer on device");
                    break;
                case Synchronizer.APP_STATE_NOT_INSTALLED:
                    LogFile.Instance.Info("Device app install status: Not installed on device");
                    break;
                case Synchronizer.APP_STATE_OUT_OF_DATE:
                    LogFile.Instance.Info("Device app install status: Out-of-date on device");
                    break;
                case Synchronizer.APP_STATE_UNKNOWN:
                    LogFile.Instance.Info("Device app install status: Unknown");
                    break;
            }

            return state;
        }

        /// <summary>
        /// Each stage runs only while success is still true, and a failing stage may set message to
        /// the text shown to the user. Three cases report and return early: a cancelled connect
        /// (result 3), a missing device app (result 4) and a newer device app (result 0). Every
        /// other path disconnects if still connected, hides the wait dialog and reports result 1 or
        /// 0. When refreshXml is not null, it is sent after records are collected.
        /// </summary>
        public void SyncMobileApp(bool resignForegroundAfter, byte[] refreshXml)
        {
            LogFile.Instance.Info("ModuleRalsaTix.SyncMobileApp()");
            string message = null;
            // Counts rawEvent elements in the collected XML; -1 means nothing was counted.
            int packetsCount = -1;
            // resultCode becomes 0 on failure. batteryCode stays 3 unless the battery is read, and
            // then becomes 2 below 20 percent and 0 otherwise.
            int resultCode = 1;
            int batteryCode = 3;
            int installState = Synchronizer.APP_STATE_UNKNOWN;

            bool success = true;

            // Open the dialog that is asking to look for a device
            string waitId = _delegate.SynchronizerShowWait();

            try
            {
                DeviceInfo deviceInfoMobile = null;
                // Set once Begin succeeds, so that a later failed stage still sends
                // FinalizeFailure through Finish(false).
                bool began = false;
                if (success)
                {
                    _delegate.SynchronizerUpdateWaitStatus(waitId, "Looking for Device");

                    bool didCancel;
                    success = Connect(out didCancel);
                    if (didCancel)
                    {
                        // User didn't want to wait anymore
                        _delegate.SynchronizerHideWait(waitId);
                        // A cancel reports result 3 and battery code 3 with no messages; the
                        // install state is still UNKNOWN here.
                        _delegate.SynchronizerCompleted(3, null, 3, resignForegroundAfter, new List<ModuleMessage>(), installState);
                        return;
                    }
                    if (!success)
                    {
                        message = "No devices found to sync. Disconnect and reconnect the device and then try syncing again.";
                    }

                    // Cancel is disabled after the connect attempt whether or not it succeeded.
                    _delegate.SynchronizerWaitCancelDisable(waitId);
                }

                if (success)
                {
                    _delegate.SynchronizerUpdateWaitStatus(waitId, "Checking Device");

                    // Kept if the version file is missing or unreadable; any exception while
                    // loading or parsing is only logged.
                    Version mobileInstallerVersion = new Version("9.9.9.9");
                    try
                    {
                        string cabVersionPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), Synchronizer.cabVersionFilename);
                        XmlDocument cabVersionXml = new XmlDocument();
                        cabVersionXml.Load(cabVersionPath);
                        // Reads the value attribute of the info element named version; a missing
                        // node throws NullReferenceException, which the catch below logs.
                        mobileInstallerVersion = new Version(cabVersionXml.SelectSingleNode("/infos/info[@name='version']").Attributes["value"].Value);
                    }
                    catch (Exception exc)
                    {
                        LogFile.Instance.Exception(exc);
                    }

                    installState = GetInstallState(mobileInstallerVersion);
                    // Only NOT_INSTALLED and NEWER stop the sync; INSTALLED and OUT_OF_DATE go on
                    // to the DLL checks.
                    if (installState == Synchronizer.APP_STATE_NOT_INSTALLED || installState == Synchronizer.APP_STATE_NEWER)
                    {
                        _delegate.SynchronizerHideWait(waitId);

                        string deviceFailureMessage;
                        int deviceResult;
                        if (installState == Synchronizer.APP_STATE_NOT_INSTALLED)
                        {
                            deviceFailureMessage = "Device app is not installed";
                            deviceResult = 4;
                        }
                        else
                        {
                            deviceFailureMessage = "Device app is too new. Update the SyncCenter and try again.";
                            deviceResult = 0;
                        }
                        // The reason goes in message, but the messages list is empty.
                        _delegate.SynchronizerCompleted(deviceResult, deviceFailureMessage, 3, resignForegroundAfter, new List<ModuleMessage>(), installState);

                        return;
                    }
                }

                if (success)
                {
                    string deviceDllPath = DeviceSupport.GetDeviceSyncDllPath();
                    // Even with an accepted install state, the sync DLL must exist on the device.
                    if (!_rapi.DeviceFileExists(deviceDllPath))
                    {
                        message = "MitaTo Mobile is not installed on the device. You can install it via the MitaTo Mobile Sync App.";
                        success = false;
                    }

                    if (success)
                    {
                        deviceInfoMobile = DeviceSupport.GetDeviceInfo(AppId.RalsaTix, _rapi, deviceDllPath, LogFile.Instance);
                        // A null device info fails without a message, so the generic failure text
                        // is used later.
                        if (deviceInfoMobile == null)
                        {
                            success = false;
                        }
                    }

                    // Checked against the two version strings passed here; a mismatch asks the
                    // user to update the device.
                    if (success && !DeviceSupport.DeviceDllIsCompatible(deviceInfoMobile, "1.0.0.0", "1.0.0.0", LogFile.Instance))
                    {
                        message = "The version of MitaTo Mobile on the device is not compatible with the version on the desktop. Update the device via the MitaTo Mobile Sync App.";
                        success = false;
                    }

                    if (success)
                    {
                        // Begin's result also decides, through began, whether Finish(false) runs
                        // after a later failure.
                        success = Begin(_rapi, deviceDllPath, deviceInfoMobile, "MitaTo Mobile", AppId.RalsaTix);
                        began = success;
                    }

                    if (success)
                    {
                        _delegate.SynchronizerUpdateWaitStatus(waitId, "Collecting Records");

                        string activityXml;
                        success = this.ReceiveActivityXml(out activityXml);
                        // A null or empty activity file with success still true leaves packetsCount at -1,
                        // which is reported as no records to collect.
                        if (success && !String.IsNullOrEmpty(activityXml))
                        {
                            // The delegate stores the prepared form, and records are counted from
                            // that same form.
                            activityXml = this.PrepareActivityXml(activityXml);

                            // Flush the activity XML
                            success = _delegate.SynchronizerStoreActivityXml(activityXml);
                            if (success)
                            {
                                // Figure out how many packets were received
                                XmlDocument activityXmlDoc = new XmlDocument();
                                activityXmlDoc.LoadXml(activityXml);
                                // Each rawEvent under any session counts as one time record; for
                                // example, sessions with 3 and 2 rawEvents give packetsCount 5.
                                XmlNodeList rawEventNodes = activityXmlDoc.SelectNodes("/jobClockNET/packet/sessions/session/rawEvents/rawEvent");
                                if (rawEventNodes != null)
                                {
                                    packetsCount = rawEventNodes.Count;
                                }
                            }
                        }
                    }

                    // A null refreshXml skips this stage entirely.
                    if (success && refreshXml != null)
                    {
                        _delegate.SynchronizerUpdateWaitStatus(waitId, "Updating Device");
                        success = this.SendRefreshXml(refreshXml);
                    }

                    if (success)
                    {
                        SYSTEM_POWER_STATUS_EX batteryInfo;
                        _rapi.GetDeviceSystemPowerStatus(out batteryInfo);
                        // Example: 15 percent gives batteryCode 2, and 20 percent gives 0.
                        if (batteryInfo.BatteryLifePercent < 20)
                        {
                            batteryCode = 2;
                        }
                        else
                        {
                            batteryCode = 0;
                        }

                        // On success Finish runs after the battery check; a failure after Begin
                        // sends FinalizeFailure instead.
                        this.Finish(success);
                    }
                    else if (began)
                    {
                        this.Finish(false);
                    }
                }
            }
            catch (System.Exception exc)
            {
                // Any exception marks failure, and Finish is not run on this path. If no stage set
                // message, the generic failure text is used.
                LogFile.Instance.Error(exc.ToString());
                success = false;
            }

            // Reached on every path past the early returns, whether the sync succeeded or not.
            if (_rapi.Connected)
            {
                LogFile.Instance.Info("Disconnecting from device");
                _rapi.Disconnect();
            }

            _delegate.SynchronizerHideWait(waitId);

            IList<ModuleMessage> messages = new List<ModuleMessage>();
            if (success)
            {
                // Text is chosen by packetsCount and refreshXml. For example, 5 records with
                // refresh data give "Collected 5 time records and updated device", and -1 or 0
                // with no refresh data give the no-records text.
                if (packetsCount <= 0)
                {
                    if (refreshXml != null)
                    {
                        message = "Updated device successfully";
                    }
                    else
                    {
                        // If no packets or jobs, don't show update successful
                        message = "No records need to be collected";
                    }
                }
                else if (packetsCount == 1)
                {
                    if (refreshXml != null)
                    {
                        message = "Collected one time record and updated device";
                    }
                    else
                    {
                        message = "Collected one time record";
                    }
                }
                else
                {
                    if (refreshXml != null)
                    {
                        message = String.Format("Collected {0} time records and updated device", packetsCount);
                    }
                    else
                    {
                        message = String.Format("Collected {0} time records", packetsCount);
                    }
                }

                messages.Add(new ModuleMessage(message, "success"));
            }
            else
            {
                // A message set by a failing stage is kept; only a failure with no message gets
                // the generic text.
                if (message == null)
                {
                    message = "Failed to sync MitaTo Mobile. Please try again and if the problem continues contact MitaTo Support at 555-0100";
                }
                messages.Add(new ModuleMessage(message, "failure"));
                
                resultCode = 0;
            }

            // message is passed both on its own and inside messages, tagged success or failure.
            _delegate.SynchronizerCompleted(resultCode, message, batteryCode, resignForegroundAfter, messages, installState);
        }

        /// <summary>
        /// Reshapes the device's activity XML in one loaded document in three steps. It adds a
        /// device name when missing, merges several sessions elements into one, and appends a
        /// passthroughApplication element under application. Malformed XML throws from LoadXml. A
        /// missing device element (when no name exists) or a missing application element throws on
        /// AppendChild. These exceptions reach SyncMobileApp's catch.
        /// </summary>
        string PrepareActivityXml(string activityXml)
        {
            XmlDocument activityXmlDoc = new XmlDocument();
            activityXmlDoc.LoadXml(activityXml);

            // Add the device name and other info un-available before the new dll is on the device
            if (activityXmlDoc.SelectSingleNode("/jobClockNET/packet/device/name") == null)
            {
                XmlNode deviceNode = activityXmlDoc.SelectSingleNode("/jobClockNET/packet/device");
                // The first session's collector name is deep-cloned, so the original stays under
                // its session.
                XmlNode sessionCollectorNameNode = activityXmlDoc.SelectSingleNode("/jobClockNET/packet/sessions/session/collector/name");
                if (sessionCollectorNameNode != null)
                {
                    deviceNode.AppendChild(sessionCollectorNameNode.CloneNode(true));
                }
                else
                {
                    sessionCollectorNameNode = activityXmlDoc.CreateElement("name");
                    sessionCollectorNameNode.InnerText = "Unknown";
                    deviceNode.AppendChild(sessionCollectorNameNode);
                }
            }

            // Consolidate the sessions to one session node
            XmlNodeList sessionsNodes = activityXmlDoc.SelectNodes("/jobClockNET/packet/sessions");
            // Runs only for two or more sessions elements; for example, sessions holding 2 and 1
            // session become one element holding all 3 in document order.
            if (sessionsNodes.Count > 1)
            {
                XmlNodeList sessionNodes = activityXmlDoc.SelectNodes("/jobClockNET/packet/sessions/session");

                foreach (XmlNode sessionNode in sessionNodes)
                {
                    // Sessions are detached first so that removing their parents below does not
                    // discard them.
                    sessionNode.ParentNode.RemoveChild(sessionNode);
                }
                
                XmlNode firstSessionsNode = null;
                // Every sessions element is removed, and the first one is kept as the merge
                // target.
                foreach (XmlNode sessionsNode in activityXmlDoc.SelectNodes("/jobClockNET/packet/sessions"))
                {
                    if (firstSessionsNode == null)
                    {
                        firstSessionsNode = sessionsNode;
                    }
                    sessionsNode.ParentNode.RemoveChild(sessionsNode);
                }

                foreach (XmlNode sessionNode in sessionNodes)
                {
                    firstSessionsNode.AppendChild(sessionNode);
                }
                
                // The merged element is appended as the last child of packet, after any siblings
                // that followed it before.
                activityXmlDoc.SelectSingleNode("/jobClockNET/packet").AppendChild(firstSessionsNode);
            }

            // Add passthrough application info
            XmlNode appNode = activityXmlDoc.SelectSingleNode("/jobClockNET/packet/application");
            // Appended on every call, so preparing already prepared XML would add a second such
            // element.
            XmlNode passthroughAppNode = activityXmlDoc.CreateElement("passthroughApplication");
            passthroughAppNode.InnerText = "SyncCenter";
            appNode.AppendChild(passthroughAppNode);

            return activityXmlDoc.InnerXml;
        }

        /// <summary>
        /// Connects, resets the device's install-in-progress flag, copies the CAB to the device and
        /// starts the loader on it. It then waits for the user to start installing, for the
        /// connection to drop and for the device to return. Each wait polls every 5 seconds up to
        /// its own limit. Only a cancelled connect returns early; every other path hides the wait
        /// dialog and reports one completion.
        /// </summary>
        public void InstallMobileApp()
        {
            LogFile.Instance.Info("ModuleRalsaTix.InstallMobileApp()");
            string message = null;

            bool success = true;

            // Open the dialog that is asking to look for a device
            string waitId = _delegate.SynchronizerShowWait();

            try
            {
                string cabPath = null;

                if (success)
                {
                    _delegate.SynchronizerUpdateWaitStatus(waitId, "Looking for Device");

                    bool didCancel;
                    success = Connect(out didCancel);
                    if (didCancel)
                    {
                        // User didn't want to wait anymore
                        _delegate.SynchronizerHideWait(waitId);
                        // Same cancel report as SyncMobileApp, but with dismiss false and the
                        // UNKNOWN install state.
                        _delegate.SynchronizerCompleted(3, null, 3, false, new List<ModuleMessage>(), Synchronizer.APP_STATE_UNKNOWN);
                        return;
                    }
                    if (!success)
                    {
                        message = "No devices found to install. Disconnect and reconnect the device and then try installing again.";
                    }

                    _delegate.SynchronizerWaitCancelDisable(waitId);
                }

                if (success)
                {
                    // Cleared before the loader starts; the poll below waits for a 1, which a
                    // leftover value would satisfy at once.
                    DeviceSupport.SetRegistryInstallInProgress(0);
                }

                if (success)
                {
                    string deviceDllPath = DeviceSupport.GetDeviceSyncDllPath();
                    // Sent only when a DLL path is known, and its result is ignored.
                    if (deviceDllPath != null)
                    {
                        DeviceSupport.SendCommandToDevice(SyncOperation.SetBacklight, SyncCommand.None, _rapi, deviceDllPath, LogFile.Instance, AppId.RalsaTix);
                    }

                    cabPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), Synchronizer.cabFilename);

                    // A missing CAB fails with the generic install failure text.
                    if (!File.Exists(cabPath))
                    {
                        success = false;
                    }
                }

                if (success)
                {
                    _delegate.SynchronizerUpdateWaitStatus(waitId, "Copying Installer to Device");

                    string workingCabPath = Path.Combine("\\Temp", Synchronizer.cabFilename);
                    LogFile.Instance.Info(String.Format("Copying cab file to device path [{0}]", workingCabPath));
                    _rapi.CopyFileToDevice(cabPath, workingCabPath, true);

                    LogFile.Instance.Info("Starting app loader on device");
                    // wceload.exe is the Windows CE CAB installer, started with the device-side
                    // copy as its argument.
                    _rapi.CreateProcess(@"\Windows\wceload.exe", workingCabPath);

                    _delegate.SynchronizerUpdateWaitStatus(waitId, "See Device to Begin Installation");

                    UInt32 value = 0;
                    // Polls the flag for up to 90 seconds; a 1 ends the wait, and a 0 at the
                    // deadline counts as the user not starting the install.
                    DateTime tooLate = DateTime.Now.AddSeconds(90);
                    while (DateTime.Now < tooLate)
                    {
                        value = DeviceSupport.GetRegistryInstallInProgress();
                        if (value == 1)
                        {
                            break;
                        }

                        System.Threading.Thread.Sleep(5 * 1000);
                    }

                    if (value == 0)
                    {
                        success = false;
                        LogFile.Instance.Error("InstallInProgress flag was never set, user aborted device install");
                    }
                }

                if (success)
                {
                    _delegate.SynchronizerUpdateWaitStatus(waitId, "Installing App on Device");

                    // Wait 3 minutes for RAPI to disconnect
                    DateTime tooLate = DateTime.Now.AddMinutes(3);
                    while (DateTime.Now < tooLate)
                    {
                        if (!_rapi.Connected)
                        {
                            break;
                        }

                        System.Threading.Thread.Sleep(5 * 1000);
                    }

                    // If RAPI is still connected, display an error
                    if (_rapi.Connected)
                    {
                        // A connection still up after 3 minutes means the device never restarted,
                        // so the install fails.
                        success = false;
                        LogFile.Instance.Error("Device was not restarted");
                    }
                }

                if (success)
                {
                    _delegate.SynchronizerUpdateWaitStatus(waitId, "Device Restarting");

                    // Wait 2 minutes for RAPI to connect again
                    DateTime tooLate = DateTime.Now.AddMinutes(2);
                    while (DateTime.Now < tooLate)
                    {
                        if (_rapi.DevicePresent)
                        {
                            break;
                        }

                        System.Threading.Thread.Sleep(5 * 1000);
                    }

                    // Not finding the device keeps success true and only replaces the success text
                    // with a reconnect request.
                    if (!_rapi.DevicePresent)
                    {
                        // No need to fail here, just prompt the user to reconnect the device
                        LogFile.Instance.Warning("Device was not found after restart");
                        message = "Disconnect and reconnect your device to complete the installation";
                    }
                }
            }
            catch (System.Exception exc)
            {
                success = false;
                LogFile.Instance.Error(exc.ToString());
            }

            _delegate.SynchronizerHideWait(waitId);

            IList<ModuleMessage> messages = new List<ModuleMessage>();
            if (success)
            {
                // Keeps the reconnect request from the restart stage when one was set.
                if (message == null)
                {
                    message = "MitaTo Mobile installed on device";
                }
                messages.Add(new ModuleMessage(message, "success"));
            }
            else
            {
                if (message == null)
                {
                    message = "Failed to install MitaTo Mobile. Please try again and if the problem continues contact MitaTo Support at 555-0100";
                }
                messages.Add(new ModuleMessage(message, "failure"));
            }

            // Result code 1 and battery code 3 are passed on every path reaching here; the outcome
            // is carried by the success or failure message.
            _delegate.SynchronizerCompleted(1, message, 3, false, messages, Synchronizer.APP_STATE_UNKNOWN);
        }

        /// <summary>
        /// Waits up to 10 seconds, measured with a Stopwatch. Each pass first checks IsCancelled,
        /// which returns false with didCancel set. When DeviceReady reports false, the loop sleeps
        /// one second before trying again. The return value is whether RAPI is connected when the
        /// loop ends, so an already connected RAPI returns true at once.
        /// </summary>
        public bool Connect(out bool didCancel)
        {
            didCancel = false;

            int connectMilliseconds = 10000;

            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();

            while (stopwatch.ElapsedMilliseconds < connectMilliseconds && !_rapi.Connected)
            {
                if (this.IsCancelled)
                {
                    didCancel = true;
                    return false;
                }

                if (!DeviceSupport.DeviceReady(_rapi, LogFile.Instance))
                {
                    Sleep();
                }
            }

            if (_rapi.Connected)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Pauses one second between readiness checks; an exception from Thread.Sleep is logged,
        /// not passed to Connect.
        /// </summary>
        private static void Sleep()
        {
            try
            {
                Thread.Sleep(1000);
            }
            catch (Exception exc)
            {
                LogFile.Instance.Exception(exc);
            }
        }

        /// <summary>
        /// Stores the context used by the later calls, then sends SetBacklight (result ignored) and
        /// Prepare, whose result is returned.
        /// </summary>
        public bool Begin(Rapi rapi, string deviceDllPath, DeviceInfo deviceInfo, string displayName, AppId appId)
        {
            _rapi = rapi;
            _dllPath = deviceDllPath;
            _deviceInfo = deviceInfo;
            _displayName = displayName;
            _appId = appId;

            DeviceSupport.SendCommandToDevice(SyncOperation.SetBacklight, SyncCommand.None, _rapi, _dllPath, LogFile.Instance, _appId);

            if (!DeviceSupport.SendCommandToDevice(SyncOperation.Prepare, SyncCommand.None, _rapi, _dllPath, LogFile.Instance, _appId))
            {
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Sets the install prompt and device clock, then sends FinalizeSuccess or FinalizeFailure
        /// by the argument, and always sends RestoreBacklight last. Results of these calls are not
        /// passed back to the caller.
        /// </summary>
        public void Finish(bool success)
        {
            DeviceSupport.SetInstallPrompt(true, _rapi, _displayName, LogFile.Instance);
            DeviceSupport.SetDeviceClock(_appId, LogFile.Instance, _dllPath, _rapi);

            if (success)
            {
                success = DeviceSupport.SendCommandToDevice(SyncOperation.FinalizeSuccess, SyncCommand.None, _rapi, _dllPath, LogFile.Instance, _appId);
            }
            else
            {
                DeviceSupport.SendCommandToDevice(SyncOperation.FinalizeFailure, SyncCommand.None, _rapi, _dllPath, LogFile.Instance, _appId);
            }
            
            DeviceSupport.SendCommandToDevice(SyncOperation.RestoreBacklight, SyncCommand.None, _rapi, _dllPath, LogFile.Instance, _appId);
        }

        /// <summary>
        /// Asks the device to create its activity file, then pulls it with ActivityCopy at a
        /// growing byte offset until a reply is empty. Each request is 20 bytes: the header from
        /// WriteHeader, then a 4-byte offset. Example: replies of 4,000, 1,500 and 0 bytes request
        /// offsets 0, 4,000 and 5,500 and yield 5,500 bytes. Any non-S_OK invoke returns false with
        /// activityXml null.
        /// </summary>
        public bool ReceiveActivityXml(out string activityXml)
        {
            LogFile.Instance.Info("ReceiveActivityXml() - Sending activity create command");
            activityXml = null;

            int activityOffsetApp = 0;

            // Send cmd to create activity dump file
            byte[] outData = new byte[20];
            // The create request carries offset 0 after the header.
            int pos = DeviceSupport.WriteHeader(outData, _appId, SyncOperation.ActivityCreate, SyncCommand.None);
            byte[] offsetData = BitConverter.GetBytes(activityOffsetApp);
            Buffer.BlockCopy(offsetData, 0, outData, pos, offsetData.Length);

            LogFile.Instance.Info(String.Format("Invoking Sync({0},{1}) via Rapi", SyncOperation.ActivityCreate, SyncCommand.None));
            byte[] inData;
            int hr = _rapi.Invoke(_dllPath, "Sync", outData, out inData);
            if (hr != RapiError.S_OK)
            {
                LogFile.Instance.Error(String.Format("Rapi invoke failed [{0:X}]", hr));
                return false;
            }

            LogFile.Instance.Info("ReceiveActivityXml() - Retrieving activity file");
            StringBuilder tempActivityXml = new StringBuilder();
            int activityOffsetDevice = 0;
            while (true)
            {
                outData = new byte[20];
                pos = DeviceSupport.WriteHeader(outData, _appId, SyncOperation.ActivityCopy, SyncCommand.None);
                offsetData = BitConverter.GetBytes(activityOffsetDevice);
                Buffer.BlockCopy(offsetData, 0, outData, pos, offsetData.Length);

                LogFile.Instance.Info(String.Format("Invoking Sync({0},{1}) via Rapi", SyncOperation.ActivityCopy, SyncCommand.None));
                hr = _rapi.Invoke(_dllPath, "Sync", outData, out inData);
                if (hr != RapiError.S_OK)
                {
                    LogFile.Instance.Error(String.Format("Rapi invoke failed [{0:X}]", hr));
                    return false;
                }

                if (inData.Length == 0)
                {
                    break;
                }

                // Got data?
                tempActivityXml.Append(Encoding.UTF8.GetString(inData, 0, inData.Length));
                activityOffsetDevice += inData.Length;
            }

            LogFile.Instance.Info("Total size of received activity file: " + activityOffsetDevice);
            LogFile.Instance.Info(tempActivityXml.ToString());
            activityXml = tempActivityXml.ToString();
            return true;
        }

        /// <summary>
        /// Sends data in chunks of at most CHUNK_SIZE bytes with RefreshCopy, numbering chunks from
        /// 1, then sends RefreshProcess. Example: 250,000 bytes go out as chunks 1, 2 and 3, of
        /// 102,400, 102,400 and 45,200 bytes. The do-while sends at least one chunk, so an empty
        /// array sends one empty chunk. A failed invoke or a failed RefreshProcess returns false.
        /// </summary>
        public bool SendRefreshXml(byte[] refreshXml)
        {
            LogFile.Instance.Info("SendRefreshXml() - Sending refresh file");

            byte[] workingRefreshXml = refreshXml;
            if(workingRefreshXml == null)
            {
                // Determined we need at least an empty file to get through the device logic
                workingRefreshXml = Encoding.UTF8.GetBytes("<jobClockNET></jobClockNET>");
            }

            LogFile.Instance.Info("Refresh file byte count: " + workingRefreshXml.Length);
            // One buffer is reused for every chunk; each call sends only its first pos bytes,
            // copied into refreshOutData.
            byte[] outData = new byte[24 + CHUNK_SIZE];

            int refreshOffsetDevice = 0;
            int chunkNumber = 1;
            do
            {
                // Send cmd to receive XML refresh file
                int pos = DeviceSupport.WriteHeader(outData, _appId, SyncOperation.RefreshCopy, SyncCommand.None);
                // Four bytes after the header are reserved here and filled with the chunk number
                // once the chunk is written.
                int seqPos = pos;
                pos += 4;

                int chunkLength = 0;
                if (workingRefreshXml.Length - refreshOffsetDevice < CHUNK_SIZE)
                {
                    chunkLength = workingRefreshXml.Length - refreshOffsetDevice;
                }
                else
                {
                    chunkLength = CHUNK_SIZE;
                }

                LogFile.Instance.Info("Writing chunk " + chunkNumber + " of size " + chunkLength);

                byte[] chunkXml = new byte[chunkLength];

                Buffer.BlockCopy(workingRefreshXml, refreshOffsetDevice, chunkXml, 0, chunkLength);
                // pos comes back from WriteCharsToBuffer and becomes the length sent.
                DeviceSupport.WriteCharsToBuffer(chunkXml, outData, ref pos);

                byte[] seqData = BitConverter.GetBytes(chunkNumber);
                Buffer.BlockCopy(seqData, 0, outData, seqPos, seqData.Length);

                byte[] refreshOutData = new byte[pos];
                Buffer.BlockCopy(outData, 0, refreshOutData, 0, pos);

                LogFile.Instance.Info(String.Format("Invoking Sync({0},{1}) via Rapi", SyncOperation.RefreshCopy, SyncCommand.None));
                byte[] refreshInData = null;
                int hr = _rapi.Invoke(_dllPath, "Sync", refreshOutData, out refreshInData);
                if (hr != RapiError.S_OK)
                {
                    LogFile.Instance.Error(String.Format("Rapi invoke failed [{0:X}]", hr));
                    return false;
                }

                ++chunkNumber;
                refreshOffsetDevice += chunkLength;
            } while (refreshOffsetDevice < workingRefreshXml.Length);

            LogFile.Instance.Info("SendRefreshXml() - Sending refresh process command");

            if (!DeviceSupport.SendCommandToDevice(SyncOperation.RefreshProcess, SyncCommand.None, _rapi, _dllPath, LogFile.Instance, _appId))
            {
                return false;
            }

            return true;
        }
    }
}
