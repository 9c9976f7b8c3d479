/*
 * Hosts one content control at a time and picks which one from the AppSettings flags.
 * UpdateContentControl tears down the current control and builds the next, in priority order:
 * setup warnings, the time wizard, activation, then the panel for the application mode. Content
 * controls report back through the ContentControlDelegate callbacks, and closing one makes the
 * form choose again. On its first activation the form closes the launcher, restarts the message
 * window and runs a startup check. That check may start a silent background auto sync or a weekly
 * update check.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using Microsoft.WindowsCE.Forms;

using garsaTra.CF.Util;
using garsaTra.CF.Data;

using RalsaTix.Controls;
using RalsaTix.Net;

namespace RalsaTix.Forms
{
    public class MenuForm : Form, UpdateDelegate, ContentControlDelegate, SynchronizerDelegate
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MainMenu mainMenu;
        private Microsoft.WindowsCE.Forms.InputPanel inputPanel;
        private ContentControl _visibleContentControl;
        /// <summary>
        /// Static, so it is shared by every MenuForm in the process. Once the time has been
        /// verified, or network time is in use, later instances skip the first-run time wizard in
        /// JobClock Reader mode.
        /// </summary>
        private static bool _verifiedDateTime = false;
        /// <summary>
        /// Keeps the first-activation work in OnActivated to a single run per form instance.
        /// </summary>
        private bool _didActivate;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
            this.SuspendLayout();
            // 
            // MenuForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.KeyPreview = true;
            this.Menu = this.mainMenu;
            this.Name = "MenuForm";
            this.Text = "RalsaTix";
            this.ResumeLayout(false);

        }

        #endregion

        public MenuForm()
        {
            InitializeComponent();

            // Dispose releases components, so registering inputPanel here ties the input panel's
            // lifetime to the form's.
            if (components == null)
            {
                components = new Container();
            }
            components.Add(inputPanel);

            // A device that takes its time from the network counts as already verified.
            if (DeviceSupport.IsUsingNetworkTime() == true)
            {
                _verifiedDateTime = true;
            }
                
            // Start internal messaging window in our app
            InternalMessageWindow.Instance.Go(this);

            // OnLoad calls UpdateContentControl again; that call disposes the control built here
            // and creates a fresh one.
            UpdateContentControl();
        }

        /// <summary>
        /// Auto sync takes priority over the update check. When auto sync starts, the early return
        /// skips the update check for this activation. Example: AutoSyncDaily 1, last attempt 30
        /// hours ago, network up, ConnectionMethod 1 and configured, so the sync runs and no update
        /// check happens.
        /// </summary>
        private void PerformStartupCheck()
        {
            if (AppSettings.Instance.AutoSyncDaily == 1)
            {
                DateTime lastAttempt = AppSettings.Instance.LastSyncAttempt;
                if (lastAttempt.AddDays(1) < DateTime.Now)
                {
                    if (Misc.HasNetworkConnection() == true)
                    {
                        if (AppSettings.Instance.ConnectionMethod == 1 &&
                            AppSettings.Instance.IsConfigured() == true)
                        {
                            PerformAutoSync();
                            return;
                        }
                    }
                }
            }

            if (AppSettings.Instance.LastAutoUpdateCheck.AddDays(7) < DateTime.Now)
            {
                if (Misc.HasNetworkConnection() == true)
                {
                    // The timestamp is stored before the check runs, so a failed check is not
                    // retried until seven more days pass.
                    AppSettings.Instance.LastAutoUpdateCheck = DateTime.Now;
                    UpdateChecker checker = new UpdateChecker(true, this);
                    checker.Go();
                }
            }
        }

        /// <summary>
        /// The thread is a background thread, so it does not keep the process alive on exit.
        /// </summary>
        public void PerformAutoSync()
        {
            Thread t = new Thread(new ThreadStart(PerformAutoSyncWorker));
            t.IsBackground = true;
            t.Start();
        }

        private delegate void MethodInvoker();
        public void PerformAutoSyncWorker()
        {
            // The worker immediately marshals itself back onto the UI thread. The Synchronizer is
            // therefore created and run on the UI thread, while the spawned thread waits inside
            // Invoke.
            if (this.InvokeRequired == true)
            {
                this.Invoke(new MethodInvoker(delegate()
                    {
                        PerformAutoSyncWorker();
                    }));
                return;
            }

            Synchronizer syncer = new Synchronizer(/* autosync = */ true, /* silent = */ true);
            syncer.Delegate = this;
            syncer.Sync();
        }

        /// <summary>
        /// Required by SynchronizerDelegate. The result of the silent auto sync is not acted on
        /// here.
        /// </summary>
        public void SynchronizerSyncComplete(int responseCode, int syncPhase, string messageText)
        {
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);

            if (_didActivate == false)
            {
                _didActivate = true;

                // If we moved from the splash screen, we need to tell the launcher to kill 
                // the application completely, and just get a fresh instance of our app when it gets launched again
                Misc.SendWindowsMessage("RalsaTixLauncher", /* WM_CLOSE */ 0x10);

                // And then start our message window back up, just in case
                InternalMessageWindow.Instance.Go(this);

                // Make sure we update appropriately when we first start up
                PerformStartupCheck();
            }

            // The flag is cleared before the rebuild, so a feature change triggers just one
            // control swap.
            if (AppSettings.Instance.FeaturesChanged == true)
            {
                AppSettings.Instance.FeaturesChanged = false;
                UpdateContentControl();
            }

            if (_visibleContentControl != null)
            {
                _visibleContentControl.OnActivated();
            }
        }

        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate (e);

            if (_visibleContentControl != null)
            {
                _visibleContentControl.OnDeactivated();
            }
        }

        /// <summary>
        /// KeyPreview is set in InitializeComponent, so the form sees keys first and forwards them.
        /// Every branch of UpdateContentControl leaves _visibleContentControl assigned.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown (e);
            _visibleContentControl.HandleKeyDown(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            UpdateContentControl();
        }

        /// <summary>
        /// Hides the soft input panel and takes this form off the FormStack.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            inputPanel.Enabled = false;
            FormStack.Instance.CloseForm(this);
        }

        /// <summary>
        /// Keeps the hosted control centred within the form's new bounds.
        /// </summary>
        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize (e);
            if (_visibleContentControl != null)
            {
                _visibleContentControl.OnResize();
                Misc.CenterControl(_visibleContentControl, this.Bounds);
            }
        }

        /// <summary>
        /// Maps the two feature flags to ApplicationMode: PocketClock only gives 1, JobClock Reader
        /// only gives 2, and both or neither give 0.
        /// </summary>
        public static void SetAppFromSettings()
        {
            if (AppSettings.Instance.EnablePocketClock == 1 &&
                AppSettings.Instance.EnableJobClockReader == 0)
            {
                AppSettings.Instance.ApplicationMode = 1;
                return;
            }
            if (AppSettings.Instance.EnablePocketClock == 0 &&
                AppSettings.Instance.EnableJobClockReader == 1)
            {
                AppSettings.Instance.ApplicationMode = 2;
                return;
            }
            AppSettings.Instance.ApplicationMode = 0;
        }

        /// <summary>
        /// The old control is deactivated, told it is closing, removed and disposed, in that order.
        /// The field is then nulled so no stale reference remains if a later step throws.
        /// </summary>
        private void UpdateContentControl()
        {
            if (_visibleContentControl != null)
            {
                _visibleContentControl.OnDeactivated();
                _visibleContentControl.OnClosing();
                this.Controls.Remove(_visibleContentControl);
                _visibleContentControl.Dispose();
                _visibleContentControl = null;
            }

            if (AppSettings.Instance.AckedDriveWarning == false)
            {
                DriveWarning warningControl = new DriveWarning();
                _visibleContentControl = warningControl;
                this.Controls.Add(warningControl);
                Misc.CenterControl(warningControl, this.Bounds);
                warningControl.Start(mainMenu, this);
            }
            else if (AppSettings.Instance.AckedDataUsage == false)
            {
                DataUsageWarning warningControl = new DataUsageWarning();
                _visibleContentControl = warningControl;
                this.Controls.Add(warningControl);
                Misc.CenterControl(warningControl, this.Bounds);
                warningControl.Start(mainMenu, this);
            }
                
            // If time is set incorrectly, make sure we ask them about the correct time
            else if (AppSettings.Instance.AckedDateTime == false || DateTime.Now < Constants.RELEASE_DATE)
            {
                // Showing this wizard also satisfies the JobClock Reader first-run time check
                // further down.
                _verifiedDateTime = true;
                ChooseTimeWizard time = new ChooseTimeWizard();
                _visibleContentControl = time;
                this.Controls.Add(time);
                Misc.CenterControl(time, this.Bounds);
                time.Start(mainMenu, this);
            }

            // Make sure there is at least one mode
            else if (AppSettings.Instance.EnablePocketClock == 0 && AppSettings.Instance.EnableJobClockReader == 0)
            {
                // With neither feature enabled, the only choice offered is activation.
                ActivationPanel panelActivation = new ActivationPanel();
                _visibleContentControl = panelActivation;
                this.Controls.Add(panelActivation);
                Misc.CenterControl(panelActivation, Bounds);
                panelActivation.Start(mainMenu, this);
            }

            else if (AppSettings.Instance.ApplicationMode == 1 ||
                        (AppSettings.Instance.EnablePocketClock == 1 &&
                         AppSettings.Instance.EnableJobClockReader == 0))
            {
                // This branch also runs when mode 1 was already chosen with both features enabled.
                // Writing 1 keeps the mode set when it was picked from the flags.
                AppSettings.Instance.ApplicationMode = 1;
                LoginPanel panelLogin = new LoginPanel();
                _visibleContentControl = panelLogin;
                this.Controls.Add(panelLogin);
                Misc.CenterControl(panelLogin, this.Bounds);
                panelLogin.Start(mainMenu, this);
                this.Text = "PocketClock/GPS";
            }
            else if (AppSettings.Instance.ApplicationMode == 2 ||
                        (AppSettings.Instance.EnablePocketClock == 0 &&
                         AppSettings.Instance.EnableJobClockReader == 1))
            {
                AppSettings.Instance.ApplicationMode = 2;

                if (_verifiedDateTime == false) // When they turn on JR mode for the first time, make sure the proper time is set
                {
                    _verifiedDateTime = true;
                    ChooseTimeWizard time = new ChooseTimeWizard();
                    _visibleContentControl = time;
                    this.Controls.Add(time);
                    Misc.CenterControl(time, this.Bounds);
                    // Tag marks this wizard as opened from the JobClock Reader branch.
                    time.Tag = "JR";
                    time.Start(mainMenu, this);
                    // Returning here skips the focus selection and the OnActivated call at the
                    // end, which the other branches get.
                    return;
                }
                else
                {
                    CollectPanel collect = new CollectPanel();
                    _visibleContentControl = collect;
                    this.Controls.Add(collect);
                    Misc.CenterControl(collect, this.Bounds);
                    collect.Start(mainMenu, this);
                    this.Text = "JobClock Reader";
                }
            }            
            else
            {
                MenuPanel panelNormal = new MenuPanel();
                _visibleContentControl = panelNormal;
                this.Controls.Add(panelNormal);
                Misc.CenterControl(panelNormal, Bounds);
                panelNormal.Start(mainMenu, this);
                this.Text = "RalsaTix";
            }
            // Moves focus to the first selectable control before the new control is activated.
            this.SelectNextControl(this, true, false, true, true);
            _visibleContentControl.OnActivated();
        }

        /// <summary>
        /// A content control has finished, so the state is evaluated again and the next control is
        /// shown.
        /// </summary>
        public void ContentControlClosed(ContentControl sender)
        {
            UpdateContentControl();
        }

        public void ContentControlExit()
        {
            this.Close();
        }

        public void ContentControlCheckForUpdate()
        {
            if (Misc.HasNetworkConnection() == true)
            {
                // Passes false here and true in the startup check, which separates a
                // user-requested check from the automatic weekly one.
                UpdateChecker checker = new UpdateChecker(false, this);
                checker.Go();
            }
            else
            {
                // Offline, the user gets error message 106 instead of a check.
                MessageBox.Show(Misc.GetErrorMessage(106), AppSettings.Instance.ApplicationName);
            }
        }

        public void ContentControlSync()
        {
            FormStack.Instance.ShowForm(new SyncForm(this));
        }

        /// <summary>
        /// Called back by UpdateChecker, which was handed this form as its delegate; rebuilds the
        /// visible content.
        /// </summary>
        public void updateDelegateUpdate(object sender, object obj)
        {
            UpdateContentControl();
        }
    }
}
