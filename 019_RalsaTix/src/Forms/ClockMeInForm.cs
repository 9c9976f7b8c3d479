/*
 * Presents a single shared clock-in/clock-out screen with the employee name, any default site and
 * activity, the current time and date, and a GPS indicator. It turns a clock button press into a
 * recorded clock event. A press goes through OnClockButtonPressed, which checks for an employee
 * id, a position fix and a backward clock change. ClockIn or ClockOut then either opens a
 * ChooserForm, whose result comes back through OnChooserSelectionComplete, or calls
 * PerformClockEvent directly. PerformClockEvent settles the final site and activity, shows an
 * EventForm, copies the ids into the _thread fields and queues ClockEventWorker, which saves the
 * event on a pool thread. Closing only hides the form and removes it from FormStack, so the same
 * instance and its labels are reused on every display.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Text;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using RalsaTix.Controls;
using garsaTra.CF.Controls;
using garsaTra.CF.Data;
using garsaTra.CF.Gps;
using garsaTra.CF.Util;
using garsaTra.CF.Communication;

namespace RalsaTix.Forms
{
    /// <summary>
    /// The constructor is private, so the single instance is reached only through Instance and is
    /// hidden instead of disposed when closed.
    /// </summary>
    public class ClockMeInForm : Form, EKForm, ChooserDelegate
    {
        /// <summary>
        /// Each read returns the same form, which is created on the first access to
        /// Nested.instance.
        /// </summary>
        public static ClockMeInForm Instance
        {
            get { return Nested.instance; }
        }

		private class Nested
		{
			/// <summary>
			/// The empty static constructor keeps Nested from being marked beforefieldinit, so the
			/// form is built lazily on first use and not at some earlier point the runtime picks.
			/// </summary>
			static Nested() {}
            internal static readonly ClockMeInForm instance = new ClockMeInForm();
		}

        // thread variables
        private Guid _threadEmployeeGuid = Guid.Empty;
        private Guid _threadSiteGuid = Guid.Empty;
        private Guid _threadActivityGuid = Guid.Empty;
        /// <summary>
        /// PerformClockEvent sets these right before queuing ClockEventWorker, which reads them
        /// from a pool thread instead of getting them through its state argument.
        /// </summary>
        private ArrayList _threadEquipmentGuids = null;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MainMenu mainMenu;
        private System.Windows.Forms.Timer timerClock;
        private Microsoft.WindowsCE.Forms.InputPanel inputPanel;
        private System.Windows.Forms.MenuItem menuItemBack;
        private System.Windows.Forms.MenuItem menuItemMenu;
        private System.Windows.Forms.MenuItem menuItemGPSStatus;
        private System.Windows.Forms.MenuItem menuItemPreferences;
        private System.Windows.Forms.MenuItem menuItemAbout;
        private garsaTra.CF.Controls.TransparentLabel labelName;
        private garsaTra.CF.Controls.TransparentLabel labelSite;
        private garsaTra.CF.Controls.TransparentLabel labelActivity;
        private garsaTra.CF.Controls.TransparentLabel labelTime;
        private garsaTra.CF.Controls.TransparentLabel labelDate;
        private garsaTra.CF.Gps.GpsIndicator gpsIndicator;
        private RalsaTix.Controls.ClockButtons clockButtons;
        private RalsaTix.Controls.ClockButtons clockButtons1;
        private garsaTra.CF.Controls.EPanel panelContent;

        /// <summary>
        /// Replaces the empty Text set by InitializeComponent with the application name, and adds
        /// inputPanel to components so that Dispose releases it.
        /// </summary>
        private ClockMeInForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

			this.Text = AppSettings.Instance.ApplicationName;

            if (components == null)
                components = new System.ComponentModel.Container();
            components.Add(inputPanel);
        }

        /// <summary>
        /// Show or Hide is called only when visibility differs from the UseGps setting, and the
        /// indicator is redrawn in every case.
        /// </summary>
        private void UpdateGpsIndicator()
        {
            if (AppSettings.Instance.UseGps && !gpsIndicator.Visible)
            {
                gpsIndicator.Show();
            }

            if (!AppSettings.Instance.UseGps && gpsIndicator.Visible)
            {
                gpsIndicator.Hide();
            }

            gpsIndicator.DrawAndRefresh();
        }

        /// <summary>
        /// Because the single instance keeps its labels between displays, this reloads the default
        /// site and activity (which also re-lays out the panel) and the GPS indicator state.
        /// </summary>
        public void WillAppear()
        {
            UpdateDefaults();
            UpdateGpsIndicator();
        }

        /// <summary>
        /// Only the name label, the clock buttons and the Back item are re-localized; the Menu
        /// items keep the texts set in InitializeComponent.
        /// </summary>
        public void UpdateEmployeeSpecifics()
        {
            labelName.Text = AppSettings.Instance.EmployeeName;
            clockButtons.UpdateLanguage();
            menuItemBack.Text = LocaleHelper.Get("BACK");
        }

        /// <summary>
        /// The position fix is checked again because time has passed while the chooser was open. A
        /// Tag of "Out", the value ClockOut puts on its chooser, replaces the selected activity
        /// with the clock-out id.
        /// </summary>
        public void OnChooserSelectionComplete(ChooserSelection selection)
        {
            if (!CheckForPositionFix())
            {
                return;
            }

            Guid activityGuid = selection.ActivityGuid;
            string activityName = selection.ActivityName;
            // The cast lets a null Tag compare unequal, so a chooser started by ClockIn keeps the
            // activity the user selected.
            if (((string) selection.Tag) == "Out")
            {
                activityGuid = Constants.GUID_CLOCK_OUT;
                activityName = "Out";
            }

            PerformClockEvent(AppSettings.Instance.EmployeeName,
                selection.JobsiteName, activityName,
                AppSettings.Instance.EmployeeGuid, selection.JobsiteGuid, activityGuid,
                selection.Equipments);

            // Close goes through OnClosing, which cancels the close and hides this form.
            this.Close();
        }

        /// <summary>
        /// The time uses the culture's short time form, but the date is always month/day/four-digit
        /// year with no leading zeros on month or day.
        /// </summary>
        private void UpdateDateTime()
        {
            DateTime dt = DateTime.Now;
            labelTime.Text = dt.ToShortTimeString();
            labelDate.Text = string.Format("{0:M/d/yyyy}", dt);
            
            // Repaints at once, so each timer tick shows the new values without waiting for the
            // message loop.
            labelTime.Refresh();
            labelDate.Refresh();
        }

        /// <summary>
        /// Stacks the rows from top to bottom across the full panel width and centers the buttons.
        /// Disabled site and activity labels are neither counted nor placed, so an inactive default
        /// closes up its row.
        /// </summary>
        private void Reposition()
        {
            int totalHeight = 0;
            totalHeight += labelName.Height;
            if (labelSite.Enabled)
                totalHeight += labelSite.Height;
            if (labelActivity.Enabled)
                totalHeight += labelActivity.Height;
            totalHeight += clockButtons.Height;
            totalHeight += labelTime.Height;
            totalHeight += labelDate.Height;

            // Leftover height is split into four margins. Three are used: above the name, above
            // the buttons and above the time. The fourth is left under the date. Example: panel
            // 268, name 21, buttons 94, time 21, date 16, no site or activity gives a total of 152
            // and a margin of (268-152)/4 = 29, which places the name at 29, the buttons at 79,
            // the time at 202 and the date at 223.
            int verticalMargin = (panelContent.Height - totalHeight) / 4;
            int verticalPos = verticalMargin;

            labelName.Location = new Point(0, verticalPos);
            labelName.Width = panelContent.Width;
            verticalPos += labelName.Height;

            if (labelSite.Enabled)
            {
                labelSite.Location = new Point(0, verticalPos);
                labelSite.Width = panelContent.Width;
                verticalPos += labelSite.Height;
            }
            if (labelActivity.Enabled)
            {
                labelActivity.Location = new Point(0, verticalPos);
                labelActivity.Width = panelContent.Width;
                verticalPos += labelActivity.Height;
            }

            verticalPos += verticalMargin;

            int clockButtonsWidth = clockButtons.Width; 
            // With a 240-wide panel and 208-wide buttons, x = 120 - 104 = 16.
            int clockButtonsX = panelContent.Width / 2 - clockButtonsWidth / 2;
            clockButtons.Location = new Point(clockButtonsX, verticalPos);
            verticalPos += clockButtons.Height;

            verticalPos += verticalMargin;

            labelTime.Location = new Point(0, verticalPos);
            labelTime.Width = panelContent.Width;
            verticalPos += labelTime.Height;

            labelDate.Location = new Point(0, verticalPos);
            labelDate.Width = panelContent.Width;

            // position GPS indicator at bottom of content panel
            gpsIndicator.Location = new Point(0, panelContent.Height - gpsIndicator.Height);
        }

        /// <summary>
        /// Builds the confirmation screen first and saves the event afterwards. The site and
        /// activity passed in can be overridden in this order: the only known jobsite or activity,
        /// then an active default. A default therefore wins over a single entry. A clock out keeps
        /// its id and shows the localized STOP text as its activity name.
        /// </summary>
        private void PerformClockEvent(string employeeName, string siteName, string activityName,
            Guid employeeGuid, Guid siteGuid, Guid activityGuid, Hashtable equipments)
        {
            string summary = null;
            EventFormKind kind;
            if (activityGuid == Constants.GUID_CLOCK_OUT)
            {
                kind = EventFormKind.RedCheck;
                summary = LocaleHelper.Get("CLOCK_OUT_SUCCESSFUL");
                activityName = LocaleHelper.Get("STOP");
            }
            else
            {
                kind = EventFormKind.GreenCheck;
                summary = LocaleHelper.Get("CLOCK_IN_SUCCESSFUL");
            }

            // if only one jobsite known, use it
			if (DataContext.Instance.FetchEntity("Jobsite").Count == 1)
			{
				// The list is fetched a second time; its Count was just checked to be exactly 1.
				Jobsite site = (Jobsite) DataContext.Instance.FetchEntity("Jobsite")[0];
				siteGuid = site.Guid;
				siteName = site.TitleSingle;
			}

            // if only one activity known, use it
			if (activityGuid != Constants.GUID_CLOCK_OUT && DataContext.Instance.FetchEntity("Activity").Count == 1)
			{
				Activity act = (Activity) DataContext.Instance.FetchEntity("Activity")[0];
				activityGuid = act.Guid;
				activityName = act.TitleSingle;
			}

            // The default site applies to clock outs too, but the next check skips the default
            // activity for clock outs, so the clock-out id survives.
            if (AppSettings.Instance.DefaultJobsite.IsActive)
            {
                siteGuid = AppSettings.Instance.DefaultJobsite.Guid;
                siteName = AppSettings.Instance.DefaultJobsite.Name;
            }

            if (AppSettings.Instance.DefaultActivity.IsActive && activityGuid != Constants.GUID_CLOCK_OUT)
            {
                activityGuid = AppSettings.Instance.DefaultActivity.Guid;
                activityName = AppSettings.Instance.DefaultActivity.Name;
            }

            // Joins the equipment titles, which are the Hashtable values keyed by Guid, with ", "
            // and cuts the trailing separator; titles A and B give "A, B". The order follows
            // Hashtable enumeration. The summary stays null when the table is null or empty.
            string equipmentSummary = null;
            if (equipments != null)
            {
                StringBuilder sb = new StringBuilder();
                string title;
                foreach (Guid equipmentGuid in equipments.Keys)
                {
                    title = (string) equipments[equipmentGuid];
                    sb.Append(title).Append(", ");
                }
                if (sb.Length > 0)
                {
                    equipmentSummary = sb.ToString().Substring(0, sb.Length - 2);
                }
            }

            // Lowercased 12-hour time, two spaces, then the month/day/year date; for example "9:05
            // am" followed by the date.
            string title2 = string.Format("{0:h:mm tt}", DateTime.Now).ToLower() + "  " + 
                string.Format("{0:M/d/yyyy}", DateTime.Now);

            EventForm eventForm = new EventForm(summary, title2,
	            employeeName, siteName, activityName, kind, true, 
	            AppSettings.Instance.UseGps, equipmentSummary);

            // Security option 19 or LogoutAfterClockEvent leads to SwitchForm; ShowForm is used
            // only when neither holds.
            if (SecurityOption.HasSecurityOption(19))
            {
                FormStack.Instance.SwitchForm(eventForm);
            }
            else if (AppSettings.Instance.LogoutAfterClockEvent)
            {
                FormStack.Instance.SwitchForm(eventForm);
            }
            else
            {
                FormStack.Instance.ShowForm(eventForm);
            }

            // at this point we can create event in background
            ArrayList equipmentGuids = new ArrayList();
            // Only the keys are passed to the worker. The list is empty, not null, when no
            // equipment was chosen.
            if (equipments != null)
            {
                foreach (Guid equipmentGuid in equipments.Keys)
                {
                    equipmentGuids.Add(equipmentGuid);
                }
            }

            // These must be assigned before QueueUserWorkItem, because the worker reads these
            // fields and ignores its state argument.
            _threadEmployeeGuid = employeeGuid;
            _threadSiteGuid = siteGuid;
            _threadActivityGuid = activityGuid;
            _threadEquipmentGuids = equipmentGuids;

            // Because the work runs on the pool, the EventForm is already showing while the sound
            // plays and the event is stored.
            WaitCallback waitCallback = new WaitCallback(ClockEventWorker);
            ThreadPool.QueueUserWorkItem(waitCallback);
        }

        /// <summary>
        /// Plays the clock-event sound embedded in the assembly, then inserts a KnownEvent. It
        /// passes the current AppSettings employee id as well as the _thread ids, the time at which
        /// the worker runs, and the GPS position XML. Afterwards it re-sorts the KnownEvent entity
        /// and adds one clock-event usage count.
        /// </summary>
        private void ClockEventWorker(object state)
        {
            Stream stm = Assembly.GetExecutingAssembly().GetManifestResourceStream("RalsaTix.Resource.ClockEvent.wav");
            Sound sound = new Sound(stm);
            sound.Play();

            KnownEvent.InsertNew(null,
                AppSettings.Instance.EmployeeGuid, _threadEmployeeGuid, _threadSiteGuid,
                _threadActivityGuid, _threadEquipmentGuids,
                System.DateTime.Now, GpsIntermediateDriver.Instance.GetPositionXml(), Guid.Empty);

            DataContext.Instance.SortEntity("KnownEvent");
            UsageStat.Instance.AddCount(UsageStat.Kind.ClockEvent, 1);
        }

        /// <summary>
        /// Jobsites and activities are asked for only when more than one exists and no default is
        /// active. Equipment is asked for only when the employee's application mask allows it and
        /// at least one exists. When nothing needs asking, the default Guids go to
        /// PerformClockEvent. Where a step was skipped because only one entry exists,
        /// PerformClockEvent replaces that Guid with the single entry.
        /// </summary>
        private void ClockIn()
        {
            bool haveActivities = true;
            bool haveJobs = true;
            bool haveEquipments = false;

            int numJobs = DataContext.Instance.FetchEntity("Jobsite").Count;
            int numActivities = DataContext.Instance.FetchEntity("Activity").Count;
            int numEquipments = DataContext.Instance.FetchEntity("Equipment").Count;

            // Having zero of either entity stops the clock-in, and the message names whatever is
            // missing.
            if (numJobs == 0 || numActivities == 0)
            {
                // we don't know any jobs or activities, so we definitely can't clock in
                string message;
                if (numJobs == 0 && numActivities == 0)
                {
                    message = "There are no active locations or cost codes known to this device. Please sync with TimeSummit.";
                }
                else if (numJobs == 0)
                {
                    message = "There are no active locations known to this device. Please sync with TimeSummit.";
                }
                else
                {
                    message = "There are no active cost codes known to this device. Please sync with TimeSummit.";
                }
                MessageBox.Show(message, AppSettings.Instance.ApplicationName);
                return;
            }

            if (numJobs == 1)
            {
                // there's only one job, so don't bother asking
                haveJobs = false;
            }

            if (numActivities == 1)
            {
                // there's only one activity, so don't bother asking
                haveActivities = false;
            }

            if (AppSettings.Instance.DefaultJobsite.IsActive)
            {
                // employee has default job set, so don't bother asking
                haveJobs = false;
            }

            if (AppSettings.Instance.DefaultActivity.IsActive)
            {
                // employee has default activity set, so don't bother asking
                haveActivities = false;
            }

            if (AppModule.HasEquipment(AppSettings.Instance.EmployeeApplicationMask) && numEquipments > 0)
            {
                haveEquipments = true;
            }

            // Each needed choice adds one chooser step, in the order jobsite, activity, equipment;
            // the result comes back through OnChooserSelectionComplete.
            if (haveActivities || haveJobs || haveEquipments)
            {
                ChooserForm chooser = new ChooserForm();
                chooser.Delegate = this;

                // setup the steps
                if (haveJobs)
                {
                    chooser.AddStep(2);
                }
                if (haveActivities)
                {
                    chooser.AddStep(3);
                }
                if (haveEquipments)
                {
                    chooser.AddStep(4);
                }

                chooser.StickyGroups = true;
                chooser.AllowMultipleSelection = true;
                FormStack.Instance.ShowForm(chooser);
            }
            else
            {
                // no need to ask user for site or activity, employee has defaults set
                PerformClockEvent(AppSettings.Instance.EmployeeName, labelSite.Text, labelActivity.Text, 
                    AppSettings.Instance.EmployeeGuid, AppSettings.Instance.DefaultJobsite.Guid, AppSettings.Instance.DefaultActivity.Guid, null);
            }
        }

        /// <summary>
        /// With AskForOutJobsite, the chooser asks only for a site and is tagged "Out" so the
        /// clock-out id is used. Otherwise the site Guid is empty, and PerformClockEvent may still
        /// fill it from the only jobsite or from the default.
        /// </summary>
        private void ClockOut()
        {
            if (AppSettings.Instance.AskForOutJobsite)
            {
                ChooserForm chooser = new ChooserForm();
                chooser.Delegate = this;
                chooser.AddStep(2);
                chooser.Tag = "Out";
                chooser.StickyGroups = true;
                FormStack.Instance.ShowForm(chooser);
            }
            else
            {
                // send clock event with clock out guid and no site guid
                PerformClockEvent(AppSettings.Instance.EmployeeName, null, labelActivity.Text,
                AppSettings.Instance.EmployeeGuid, Guid.Empty, Constants.GUID_CLOCK_OUT, null);
            }
        }

        /// <summary>
        /// Passes whenever no fix is required. When one is required, it needs a position with both
        /// latitude and longitude valid and shows a localized message if either is missing.
        /// </summary>
        private bool CheckForPositionFix()
        {
            if (AppSettings.Instance.RequireFixForClockMeIn)
            {
                GpsPosition position = GpsIntermediateDriver.Instance.GetPosition();
                if (position == null || !position.LatitudeValid || !position.LongitudeValid)
                {
                    MessageBox.Show(LocaleHelper.Get("GPS_FIX_REQUIRED_FOR_CLOCK_IN"));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The highlight is cleared first so it is reset even when a check returns early. The
        /// checks run in this order: employee id, position fix, clock change. Any failure drops the
        /// press.
        /// </summary>
        private void OnClockButtonPressed(object sender, ClockButtonPressedArgs e)
        {
            clockButtons.SelectButton(ClockButton.None);

            if (AppSettings.Instance.EmployeeGuid == Guid.Empty)
            {
                // the user has no employee id, so don't let them do anything
                return;
            }

            if (!CheckForPositionFix())
            {
                return;
            }

            // A true result means the clock was reset or a SetTimeForm was opened; in both cases
            // the press is not acted on.
            if (CheckForTimeChange(null))
            {
                return;
            }

            switch (e.Button)
            {
                case ClockButton.In:
                    ClockIn();
                    break;
                case ClockButton.Out:
                    ClockOut();
                    break;
            }  
        }

        /// <summary>
        /// LastLaunchTime serves as a high-water mark of times seen. If now is earlier than that
        /// mark, then without security option 16 the system clock is set back to the mark and a
        /// message says so; with option 16 a SetTimeForm is shown. A time before RELEASE_DATE also
        /// opens SetTimeForm. Only when both checks pass is false returned.
        /// </summary>
        public static bool CheckForTimeChange(Form nextForm)
        {
            // get the last application time we've seen
            DateTime lastAppTime = AppSettings.Instance.LastLaunchTime;

            // if we're before that, then tell them to set the time
            if (lastAppTime > DateTime.Now)
            {
                if (!SecurityOption.HasSecurityOption(16))
                {
                    // this user can't set the clock, so do it for them
                    DateTimeHelper.SystemTime = lastAppTime;
                    string interpolatedString = string.Format("{0} {1}", lastAppTime.ToShortDateString(), lastAppTime.ToShortTimeString());
                    MessageBox.Show(string.Format("The clock appears to be incorrect and has been reset to {0}. An administrator may login to correct the clock if necessary.",
						interpolatedString), AppSettings.Instance.ApplicationName);
                }
                else
                {
                    FormStack.Instance.ShowForm(new SetTimeForm(nextForm, "Clock has been changed"));
                }
                return true;
            }

            if (System.DateTime.Now < garsaTra.CF.Util.Constants.RELEASE_DATE)
            {
                FormStack.Instance.ShowForm(new SetTimeForm(nextForm, "Clock is incorrect"));
                return true;
            }

            // The mark only moves forward, so a later backward change is still caught.
            if (DateTime.Now > AppSettings.Instance.LastLaunchTime)
            {
                AppSettings.Instance.LastLaunchTime = DateTime.Now;
            }

            return false;
        }

        private void OnButtonGPSClick(object sender, EventArgs e)
        {
            FormStack.Instance.ShowForm(new GpsForm());
        }

        /// <summary>
        /// The timer interval is 15000 ms, so the labels can lag the real time by up to 15 seconds.
        /// </summary>
        private void OnTimerClockTick(object sender, System.EventArgs e)
        {
            UpdateDateTime();
        }

        /// <summary>
        /// Attaches the press handler and resets the buttons when the form first loads, before any
        /// key or button input is handled.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad (e);

            clockButtons.ClockButtonPressed += new ClockButtonPressedHandler(OnClockButtonPressed);
            clockButtons.Reset();
        }

        /// <summary>
        /// KeyPreview is on, so arrow keys and Enter reach the form even when a child control has
        /// focus. They move or press the button selection, and other keys are ignored.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Up:
                    clockButtons.SelectKeyInDirection(Keys.Up);
                    break;
                case Keys.Down:
                    clockButtons.SelectKeyInDirection(Keys.Down);
                    break;
                case Keys.Left:
                    clockButtons.SelectKeyInDirection(Keys.Left);
                    break;
                case Keys.Right:
                    clockButtons.SelectKeyInDirection(Keys.Right);
                    break;
                case Keys.Enter:
                    clockButtons.PressSelectedKey();
                    break;
            }
        }

        /// <summary>
        /// Cancels the real close so the single instance survives. It then clears the button
        /// selection, disables the input panel, removes the form from FormStack and hides it.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing (e);
            clockButtons.SelectButton(ClockButton.None);
            inputPanel.Enabled = false;
            e.Cancel = true;
            FormStack.Instance.CloseForm(this);
            this.Hide();
        }

        /// <summary>
        /// The clock timer and GPS listening run only while the form is active; OnDeactivate stops
        /// both.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            timerClock.Enabled = true;
            UpdateDateTime();
            gpsIndicator.StartListening();
            UpdateGpsIndicator();

            base.OnActivated (e);
        }

        protected override void OnDeactivate(EventArgs e)
        {
            gpsIndicator.StopListening();
            timerClock.Enabled = false;
            base.OnDeactivate (e);
        }

        /// <summary>
        /// The Enabled state of each label is what tells Reposition whether to lay out that row, so
        /// this must run before Reposition is called.
        /// </summary>
        public void UpdateDefaults()
        {
            if (AppSettings.Instance.DefaultJobsite.IsActive)
            {
                labelSite.Text = AppSettings.Instance.DefaultJobsite.Name;
                labelSite.Enabled = true;
            }
            else
            {
                labelSite.Text = "";
                labelSite.Enabled = false;
            }
            if (AppSettings.Instance.DefaultActivity.IsActive)
            {
                labelActivity.Text = AppSettings.Instance.DefaultActivity.Name;
                labelActivity.Enabled = true;
            }
            else
            {
                labelActivity.Text = "";
                labelActivity.Enabled = false;
            }

            Reposition();
        }

        #region Menu

        private void OnMenuItemPreferencesClick(object sender, EventArgs e)
        {
            FormStack.Instance.ShowForm(new SettingsPkForm());
        }

        /// <summary>
        /// Both optional items are removed and then re-added as allowed each time the menu opens,
        /// so they never appear twice. Preferences depends on security option 17 and GPS Status on
        /// UseGps, and both are re-added after About.
        /// </summary>
        private void OnMenuPopup(object sender, EventArgs e)
        {
            // conditionally remove menu items
            menuItemMenu.MenuItems.Remove(menuItemGPSStatus);
            menuItemMenu.MenuItems.Remove(menuItemPreferences);

            if (SecurityOption.HasSecurityOption(17))
            {
                menuItemMenu.MenuItems.Add(menuItemPreferences);
            }
            if (AppSettings.Instance.UseGps)
	            menuItemMenu.MenuItems.Add(menuItemGPSStatus);
        }

        /// <summary>
        /// Shows the about screen with the application name, an image fetched with the current
        /// alpha setting, and this assembly's version.
        /// </summary>
        private void OnMenuItemAbout(object sender, EventArgs e)
        {
            OpenNETCF.Drawing.Imaging.IImage image = garsaTra.CF.Images.ImageStore.FetchImage(
                "PocketClock.png", Draw.AlphaEnabled);
            FormStack.Instance.ShowForm(new AboutForm(AppSettings.Instance.ApplicationName, image, System.Reflection.Assembly.GetExecutingAssembly().GetName().Version));
        }

        #endregion

		/// <summary>
		/// Lays the rows out again whenever the docked panel changes size.
		/// </summary>
		private void OnPanelContentResize(object sender, System.EventArgs e)
		{
			Reposition();
		}

        /// <summary>
        /// Goes through OnClosing, so Back hides the form instead of destroying it.
        /// </summary>
        private void OnMenuItemBackClick(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// components holds the input panel added in the constructor, so it is disposed here too.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout for a 240 by 268 client area with a 15-second timer. Reposition
        /// overwrites the label and button positions set here whenever the panel is resized or the
        /// defaults are refreshed.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timerClock = new System.Windows.Forms.Timer();
            this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.menuItemBack = new System.Windows.Forms.MenuItem();
            this.menuItemMenu = new System.Windows.Forms.MenuItem();
            this.menuItemAbout = new System.Windows.Forms.MenuItem();
            this.menuItemPreferences = new System.Windows.Forms.MenuItem();
            this.menuItemGPSStatus = new System.Windows.Forms.MenuItem();
            this.labelName = new garsaTra.CF.Controls.TransparentLabel();
            this.labelSite = new garsaTra.CF.Controls.TransparentLabel();
            this.labelActivity = new garsaTra.CF.Controls.TransparentLabel();
            this.labelTime = new garsaTra.CF.Controls.TransparentLabel();
            this.labelDate = new garsaTra.CF.Controls.TransparentLabel();
            this.gpsIndicator = new garsaTra.CF.Gps.GpsIndicator();
            this.clockButtons = new RalsaTix.Controls.ClockButtons();
            this.clockButtons1 = new RalsaTix.Controls.ClockButtons();
            this.panelContent = new garsaTra.CF.Controls.EPanel();
            this.panelContent.SuspendLayout();
            this.SuspendLayout();
            // 
            // timerClock
            // 
            this.timerClock.Interval = 15000;
            this.timerClock.Tick += new System.EventHandler(this.OnTimerClockTick);
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.Add(this.menuItemBack);
            this.mainMenu.MenuItems.Add(this.menuItemMenu);
            // 
            // menuItemBack
            // 
            this.menuItemBack.Text = "Back";
            this.menuItemBack.Click += new System.EventHandler(this.OnMenuItemBackClick);
            // 
            // menuItemMenu
            // 
            this.menuItemMenu.MenuItems.Add(this.menuItemAbout);
            this.menuItemMenu.MenuItems.Add(this.menuItemPreferences);
            this.menuItemMenu.MenuItems.Add(this.menuItemGPSStatus);
            this.menuItemMenu.Text = "Menu";
            this.menuItemMenu.Popup += new System.EventHandler(this.OnMenuPopup);
            // 
            // menuItemAbout
            // 
            this.menuItemAbout.Text = "About PocketClock";
            this.menuItemAbout.Click += new System.EventHandler(this.OnMenuItemAbout);
            // 
            // menuItemPreferences
            // 
            this.menuItemPreferences.Text = "Preferences";
            this.menuItemPreferences.Click += new System.EventHandler(this.OnMenuItemPreferencesClick);
            // 
            // menuItemGPSStatus
            // 
            this.menuItemGPSStatus.Text = "GPS Status";
            this.menuItemGPSStatus.Click += new System.EventHandler(this.OnButtonGPSClick);
            // 
            // labelName
            // 
            this.labelName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.labelName.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.labelName.Location = new System.Drawing.Point(3, 13);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(234, 21);
            this.labelName.Text = "Employee Name";
            this.labelName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelSite
            // 
            this.labelSite.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.labelSite.Location = new System.Drawing.Point(3, 37);
            this.labelSite.Name = "labelSite";
            this.labelSite.Size = new System.Drawing.Size(234, 16);
            this.labelSite.Text = "Location";
            this.labelSite.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelActivity
            // 
            this.labelActivity.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.labelActivity.Location = new System.Drawing.Point(3, 62);
            this.labelActivity.Name = "labelActivity";
            this.labelActivity.Size = new System.Drawing.Size(234, 16);
            this.labelActivity.Text = "Cost Code";
            this.labelActivity.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelTime
            // 
            this.labelTime.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.labelTime.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.labelTime.Location = new System.Drawing.Point(3, 199);
            this.labelTime.Name = "labelTime";
            this.labelTime.Size = new System.Drawing.Size(234, 21);
            this.labelTime.Text = "Time";
            this.labelTime.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelDate
            // 
            this.labelDate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.labelDate.Location = new System.Drawing.Point(3, 225);
            this.labelDate.Name = "labelDate";
            this.labelDate.Size = new System.Drawing.Size(234, 16);
            this.labelDate.Text = "Date";
            this.labelDate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // gpsIndicator
            // 
            this.gpsIndicator.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.gpsIndicator.Location = new System.Drawing.Point(1, 243);
            this.gpsIndicator.Name = "gpsIndicator";
            this.gpsIndicator.Size = new System.Drawing.Size(24, 24);
            this.gpsIndicator.TabIndex = 42;
            this.gpsIndicator.Visible = false;
            // 
            // clockButtons
            // 
            this.clockButtons.BackColor = System.Drawing.SystemColors.Window;
            this.clockButtons.Location = new System.Drawing.Point(16, 91);
            this.clockButtons.Name = "clockButtons";
            this.clockButtons.Size = new System.Drawing.Size(208, 94);
            this.clockButtons.TabIndex = 48;
            // 
            // clockButtons1
            // 
            this.clockButtons1.Location = new System.Drawing.Point(0, 0);
            this.clockButtons1.Name = "clockButtons1";
            this.clockButtons1.Size = new System.Drawing.Size(150, 150);
            this.clockButtons1.TabIndex = 0;
            // 
            // panelContent
            // 
            this.panelContent.Controls.Add(this.labelActivity);
            this.panelContent.Controls.Add(this.clockButtons);
            this.panelContent.Controls.Add(this.labelName);
            this.panelContent.Controls.Add(this.gpsIndicator);
            this.panelContent.Controls.Add(this.labelSite);
            this.panelContent.Controls.Add(this.labelDate);
            this.panelContent.Controls.Add(this.labelTime);
            this.panelContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelContent.Location = new System.Drawing.Point(0, 0);
            this.panelContent.Name = "panelContent";
            this.panelContent.Size = new System.Drawing.Size(240, 268);
            this.panelContent.Resize += new System.EventHandler(this.OnPanelContentResize);
            // 
            // ClockMeInForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.panelContent);
            this.KeyPreview = true;
            this.Menu = this.mainMenu;
            this.MinimizeBox = false;
            this.Name = "ClockMeInForm";
            this.Text = "";
            this.panelContent.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
