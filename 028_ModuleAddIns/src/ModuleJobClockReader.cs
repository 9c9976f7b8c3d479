/*
 * Implements a System.AddIn module that the host drives through PerformAction action codes.
 * "start" keeps the host callback. "foreground" creates one HomeControl or reuses it, and may
 * start a sync on it. "prepareUi" returns a new HomeControl that is not kept, and "stop" only
 * logs. The HomeControl reports back through the HomeControlDelegate methods, which forward its
 * messages to the stored callback under MODULE_GUID with the action code "foreground" or
 * "messages". Because only "start" sets that callback, "start" has to come before any control
 * reports back.
 */
using System;
using System.AddIn;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using Common;
using ModuleAddInViews;

namespace ModuleAddIns
{
    /// <summary>
    /// The add-in that SyncCenter activates (licence name JobClockReader): its screen collects a JobClock's punches
    /// through the Synchronizer and hands the activity XML to SyncCenter.
    /// </summary>
    [AddIn("JobClockReader")]
    public class ModuleJobClockReader : IModule, HomeControlDelegate
    {
        /// <summary>
        /// Key for every GetData and SetData call in this module.
        /// </summary>
        public static Guid MODULE_GUID = new Guid("52F2042B-A9D6-4D8C-A4DD-B641AAF8A0D3");

        /// <summary>
        /// Kept between "foreground" calls so that a repeated "foreground" returns the same
        /// control; HomeControlClose clears it so the next "foreground" builds a new one.
        /// </summary>
        private HomeControl _visibleHomeControl;
        /// <summary>
        /// Set only by the "start" action; HomeControlClose and HomeControlStoreMessages report
        /// through it without checking it for null.
        /// </summary>
        private ModuleCallback _syncCenterCallback;

        #region IModule Members

        public string ModuleName
        {
            get { return "JobClock Reader"; }
        }

        public Version ModuleVersion
        {
            // Read from the executing assembly's version at each call; "start" writes the same
            // value into the log.
            get { return Assembly.GetExecutingAssembly().GetName().Version; }
        }

        public Guid ModuleGuid
        {
            get { return MODULE_GUID; }
        }

        public byte[] ModuleIcon
        {
            get { return Utils.ResourceImageAsBytes("pack://application:,,,/ModuleJobClockReader;component/Resources/AppIcon.png"); }
        }

        public bool CanPerformAction(string actionCode)
        {
            // Every action code is accepted, including ones PerformAction does not handle; those
            // give null.
            return true;
        }

        public FrameworkElement PerformAction(string actionCode, string actionExtras, ModuleCallback callback)
        {
            switch (actionCode)
            {
                case "start":
                    LogFile.Instance.Info("ModuleJobClockReader.OnActionStart() [" + ModuleVersion + "]");
                    _syncCenterCallback = callback;
                    return null;
                case "foreground":
                    return OnActionForeground(actionExtras, callback);
                case "stop":
                    LogFile.Instance.Info("OnActionStop");
                    return null;
                case "prepareUi":
                    // This control is not stored in _visibleHomeControl, so it is separate from
                    // the one that "foreground" shows and reuses.
                    return new HomeControl();
            }
            // Unknown codes give null, as "start" and "stop" do.
            return null;
        }

        private FrameworkElement OnActionForeground(string actionExtras, ModuleCallback callback)
        {
            if (_visibleHomeControl == null)
            {
                // Only the callback of the first "foreground" after a close reaches the control;
                // later calls reuse the control and their callback argument is not passed on.
                _visibleHomeControl = new HomeControl(callback, this);
            }

            // "sync" in the extras starts a sync that closes the control when it completes.
            if (actionExtras != null && actionExtras.Contains("sync"))
            {
                _visibleHomeControl.Sync(true);
            }

            return _visibleHomeControl;
        }

        #endregion
        #region HomeControlDelegate Members

        public void HomeControlClose(IList<ModuleMessage> messages)
        {
            // Cleared first, so any later "foreground" builds a new HomeControl rather than
            // returning the closed one.
            _visibleHomeControl = null;
            _syncCenterCallback.ActionCompleted(ModuleGuid, "foreground", null, messages);
        }

        public void HomeControlStoreMessages(IList<ModuleMessage> messages)
        {
            // Hands messages to the host under the "messages" code without ending the "foreground"
            // action; the result code is null here, as in HomeControlClose.
            _syncCenterCallback.ActionCompleted(ModuleGuid, "messages", null, messages);
        }

        #endregion
    }
}
