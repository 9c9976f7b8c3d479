/*
 * Add-in entry point that the host drives through PerformAction action codes. "start" creates a
 * device watcher and keeps the host callback, "foreground" creates or reuses one HomeControl and
 * can start a sync, "stop" stops and disposes the watcher, and "prepareUi" returns a bare control.
 * When a device is inserted, the visible control syncs; if there is none, the host is asked to
 * foreground the module with "sync" extras. Through HomeControlDelegate the control reports
 * closing and sync messages back to the host via ActionCompleted. The constructor registers the
 * dependency module and sets up logging before any action runs.
 */
using System;
using System.AddIn;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;

using log4net.Core;

using garsaTra.Common;
using garsaTra.VKD;

using ModuleAddInViews;

using MitaTo.DependencyResolution;
using garsaTra.VKD.Business;
using log4net;
using log4net.Appender;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using garsaTra.Logging;
using Common;

namespace ModuleAddIns
{
    [AddIn("FastTrakker")]
    public class ModuleFastTrakker : IModule, HomeControlDelegate
    {
        /// <summary>
        /// Serves as the module's identity to the host and as the key for every GetData and SetData
        /// call on the callback.
        /// </summary>
        public static Guid MODULE_GUID = new Guid("3C014252-FA99-49AE-A7C1-62429A2DAA51");

        private HomeControl _visibleHomeControl;
        private IList<ModuleMessage> _messages;
        private ModuleCallback _syncCenterCallback;
        private VKD _vkd;

        public ModuleFastTrakker()
        {
            // Registered before any action, so later IoC.Get calls in HomeControl can resolve
            // VKDGroupAssignment.
            IoC.AddModule<VKDXmlDependencyModule>();
            _messages = new List<ModuleMessage>();
            
            // Logging is configured before Log.Init.
            Logger.Setup();
            Log.Init("n/a", "FastTrakkerSync", this.ModuleVersion.ToString(), "n/a");
        }

        #region IModule Members

        public string ModuleName
        {
            get { return "FastTrakker Sync"; }
        }

        public Version ModuleVersion
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version; }
        }

        public Guid ModuleGuid
        {
            get { return MODULE_GUID; }
        }

        public byte[] ModuleIcon
        {
            get { return Utils.ResourceImageAsBytes("pack://application:,,,/ModuleFastTrakker;component/Resources/AppIcon.png"); }
        }

        public bool CanPerformAction(string actionCode)
        {
            // Every action code is accepted here; unknown codes are filtered only in
            // PerformAction.
            return true;
        }

        public FrameworkElement PerformAction(string actionCode, string actionExtras, ModuleCallback callback)
        {
            switch (actionCode)
            {
                case "start":
                    return OnActionStart(actionCode, actionExtras, callback);
                case "foreground":
                    return OnActionForeground(actionCode, actionExtras, callback);
                case "stop":
                    return OnActionStop(actionCode, actionExtras, callback);
                case "prepareUi":
                    return OnActionPrepareUi(actionCode, actionExtras, callback);
            }
            // Unknown action codes return null.
            return null;
        }
        
        private FrameworkElement OnActionPrepareUi(string eventCode, string actionExtras, ModuleCallback callback)
        {
            // Returns a new control built with the parameterless constructor, not the cached one,
            // so it has no callback or device.
            return new HomeControl();
        }

        private FrameworkElement OnActionStart(string eventCode, string actionExtras, ModuleCallback callback)
        {
            LogFile.Instance.Info("ModuleFastTrakker.OnActionStart() [" + Assembly.GetExecutingAssembly().GetName().Version + "]");

            try
            {
                // A failure here is only logged, leaving _vkd null, and later foreground
                // calls will fail.
                _vkd = new VKD(ModelNumber.FastTrakker);
                _vkd.Inserted += new VKDInserted(DeviceInserted);
                _vkd.StartWatching();
            }
            catch(Exception Ex)
            {
                LogFile.Instance.Exception(Ex);
            }

            // Stored even when creating the device failed.
            _syncCenterCallback = callback;

            return null;
        }

        private void DeviceInserted(object sender, VKDEventArgs e)
        {
            if (_visibleHomeControl != null)
            {
                // Inserting a device while the view is open syncs without resign; otherwise the
                // host is asked to foreground with "sync", which leads to Sync(true).
                _visibleHomeControl.Sync(false);
            }
            else
            {
                _syncCenterCallback.RequestAction(this.ModuleGuid, "foreground", "sync");
            }
        }

        private FrameworkElement OnActionStop(string eventCode, string actionExtras, ModuleCallback callback)
        {
            LogFile.Instance.Info("OnActionStop");
            // Stop is also handled when start failed and _vkd is null.
            if (_vkd != null)
            {
                _vkd.StopWatching();
                _vkd.Dispose();
            }

            return null;
        }

        private FrameworkElement OnActionForeground(string actionCode, string actionExtras, ModuleCallback callback)
        {
            if (_visibleHomeControl == null)
            {
                // The control is reused across foreground requests until HomeControlClose clears
                // it.
                _visibleHomeControl = new HomeControl(callback, _vkd, this);
            }

            if (actionExtras != null)
            {
                // A substring match, so any extras text containing "sync" starts a sync.
                if (actionExtras.Contains("sync"))
                {
                    _visibleHomeControl.Sync(true);
                }
            }

            return _visibleHomeControl;
        }

        #endregion
        #region HomeControlDelegate Members

        public void HomeControlClose(IList<ModuleMessage> messages)
        {
            // Cleared before notifying the host, so the next foreground request builds a fresh
            // control.
            _visibleHomeControl = null;
            _syncCenterCallback.ActionCompleted(ModuleGuid, "foreground", null, messages);
        }

        public void HomeControlStoreMessages(IList<ModuleMessage> messages)
        {
            // Messages are reported under the "messages" action code and leave the control in
            // place.
            _syncCenterCallback.ActionCompleted(ModuleGuid, "messages", null, messages);
        }

        #endregion
    }
}
