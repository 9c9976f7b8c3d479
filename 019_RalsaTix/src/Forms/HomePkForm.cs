/*
 * Runs the home screen. It turns the employee's permission checks into a list of navigation
 * buttons spread over up to two pages, draws them through a HomeButtonSet and opens the chosen
 * form through FormStack. GetButtonSetFromPermissions fills the two page lists. ShowPage1 or
 * ShowPage2 then points _buttons at one of them, feeds it to the button set between Start and
 * Finish, and Reposition centers the result. A button press maps the pressed index back through
 * _buttons. Closing while page 2 is shown returns to page 1 instead of closing, and the Menu items
 * are rebuilt each time the menu pops up.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using garsaTra.CF.Data;
using garsaTra.CF.Images;
using garsaTra.CF.Util;
using RalsaTix.Controls;
using Microsoft.WindowsCE.Forms;
using OpenNETCF.Drawing.Imaging;

namespace RalsaTix.Forms
{
    /// <summary>
    /// Implements UpdateDelegate so that a form holding this instance, such as the SyncForm opened
    /// from the Cloud Service button, can call updateDelegateUpdate to rebuild the buttons.
    /// </summary>
    public class HomePkForm : Form, UpdateDelegate
    {
        /// <summary>
        /// More is not granted by any permission; GetButtonSetFromPermissions appends it to page 1
        /// only when page 2 holds two or more buttons.
        /// </summary>
        private enum Buttons { ClockMeIn, ClockInFor, FieldNotes, Employees, Crews, Sites, SiteGroups, Activities, ActivityGroups, Equipments, EquipmentGroups, WhoHereNow, History, JobClockNet, More }
        private enum Pages { Page1, Page2 }
        
        #region Fields
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MainMenu mainMenu;
        private InputPanel inputPanel;
        private HomeButtonSet homeButtonSet;
        private MenuItem menuItemMenu;
        private MenuItem menuItemAbout;
        private MenuItem menuItemPreferences;
        private MenuItem menuItemGPSStatus;
        private MenuItem menuItemBack;
        private Label labelEmployeeName;
        private IImage _jobsiteImage;
        private IImage _stopwatchImage;
        private IImage _crewImage;
        private IImage _historyImage;
        private IImage _jobClockNetImage;
        private IImage _findImage;
        private IImage _jobsitesImage;
        private IImage _activityImage;
        private IImage _activitiesImage;
        private IImage _equipmentImage;
        private IImage _equipmentsImage;
        private IImage _fieldNoteImage;
        private IImage _clockForImage;
        private IImage _employeeImage;
        /// <summary>
        /// Which page is showing; OnClosing, Reposition and updateDelegateUpdate branch on it.
        /// </summary>
        private Pages _page;
        /// <summary>
        /// Refers to whichever page list is on screen; OnButtonPressed indexes it, so its order
        /// must match the order in which AddButtonsToHomeButtons added the buttons.
        /// </summary>
        private List<Buttons> _buttons;
        private List<Buttons> _buttonSetPage1;
        private List<Buttons> _buttonSetPage2;
        #endregion

        #region Setup / Teardown
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // inputPanel is created inside components, so it is disposed here along with the
                // container.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.menuItemBack = new System.Windows.Forms.MenuItem();
            this.menuItemMenu = new System.Windows.Forms.MenuItem();
            this.menuItemAbout = new System.Windows.Forms.MenuItem();
            this.menuItemPreferences = new System.Windows.Forms.MenuItem();
            this.menuItemGPSStatus = new System.Windows.Forms.MenuItem();
            this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
            this.homeButtonSet = new HomeButtonSet();
            this.labelEmployeeName = new System.Windows.Forms.Label();
            this.SuspendLayout();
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
            this.menuItemAbout.Text = "About";
            this.menuItemAbout.Click += new System.EventHandler(this.OnMenuItemAboutClick);
            // 
            // menuItemPreferences
            // 
            this.menuItemPreferences.Text = "Preferences";
            this.menuItemPreferences.Click += new System.EventHandler(this.OnMenuItemPreferencesClick);
            // 
            // menuItemGPSStatus
            // 
            this.menuItemGPSStatus.Text = "GPS Status";
            this.menuItemGPSStatus.Click += new System.EventHandler(this.OnMenuItemGPSStatusClick);
            // 
            // homeButtonSet
            // 
            this.homeButtonSet.Alignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.homeButtonSet.BackColor = System.Drawing.SystemColors.Window;
            this.homeButtonSet.BtnHeight = 50;
            this.homeButtonSet.BtnWidth = 160;
            this.homeButtonSet.ColumnCount = 2;
            this.homeButtonSet.Guttr = 8;
            this.homeButtonSet.LeftGuttr = 8;
            this.homeButtonSet.Location = new System.Drawing.Point(44, 73);
            this.homeButtonSet.Name = "homeButtonSet";
            this.homeButtonSet.RowCount = 2;
            this.homeButtonSet.Size = new System.Drawing.Size(150, 150);
            this.homeButtonSet.TabIndex = 0;
            // 
            // labelEmployeeName
            // 
            this.labelEmployeeName.Location = new System.Drawing.Point(3, 50);
            this.labelEmployeeName.Name = "labelEmployeeName";
            this.labelEmployeeName.Size = new System.Drawing.Size(234, 20);
            this.labelEmployeeName.Text = "Employee Name";
            this.labelEmployeeName.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // HomePkForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.homeButtonSet);
            this.Controls.Add(this.labelEmployeeName);
            this.KeyPreview = true;
            this.Menu = this.mainMenu;
            this.MinimizeBox = false;
            this.Name = "HomePkForm";
            this.ResumeLayout(false);
        }

        public HomePkForm()
        {
            // The designer setup must run first so that the menu, label, button set and input
            // panel exist before they are used below.
            InitializeComponent();
            Text = AppSettings.Instance.ApplicationName;
            LoadImages();

            // Makes sure a container exists before inputPanel is registered, so Dispose can
            // release it.
            if (components == null)
            {
                components = new System.ComponentModel.Container();
            }
            this.components.Add(inputPanel);
        }

        /// <summary>
        /// Fetched once at construction and reused every time a page is rebuilt; the More button is
        /// drawn without an image.
        /// </summary>
        private void LoadImages()
        {
            _stopwatchImage = ImageStore.FetchImage("Stopwatch.png", Draw.AlphaEnabled);
            _clockForImage = ImageStore.FetchImage("ClockFor.png", Draw.AlphaEnabled);
            _fieldNoteImage = ImageStore.FetchImage("FieldNote.png", Draw.AlphaEnabled);
            _employeeImage = ImageStore.FetchImage("Employee.png", Draw.AlphaEnabled);
            _crewImage = ImageStore.FetchImage("Crew.png", Draw.AlphaEnabled);
            _jobsiteImage = ImageStore.FetchImage("Jobsite.png", Draw.AlphaEnabled);
            _jobsitesImage = ImageStore.FetchImage("JobsiteGroup.png", Draw.AlphaEnabled);
            _activityImage = ImageStore.FetchImage("Activity.png", Draw.AlphaEnabled);
            _activitiesImage = ImageStore.FetchImage("ActivityGroup.png", Draw.AlphaEnabled);
            _equipmentImage = ImageStore.FetchImage("Equipment.png", Draw.AlphaEnabled);
            _equipmentsImage = ImageStore.FetchImage("EquipmentGroup.png", Draw.AlphaEnabled);
            _findImage = ImageStore.FetchImage("Find.png", Draw.AlphaEnabled);
            _historyImage = ImageStore.FetchImage("Calendar.png", Draw.AlphaEnabled);
            _jobClockNetImage = ImageStore.FetchImage("Sync.png", Draw.AlphaEnabled);
        }
        #endregion

        #region GetButtonSetFromPermissions
        /// <summary>
        /// Rebuilds both page lists from scratch each call. Clock Me In always comes first, and
        /// each later button goes to page 1 while it has fewer than 3 entries, otherwise to page 2.
        /// Buttons are added in enum order, so both lists stay in the order that
        /// AddButtonsToHomeButtons uses. Example: options 7, 13, 4 and 5 granted gives page 1 =
        /// Clock Me In, Clock In For, Field Notes and page 2 = Employees, Sites. Page 2 then has 2
        /// entries, so More is appended and page 1 shows 4 buttons.
        /// </summary>
        private void GetButtonSetFromPermissions()
        {
            EmployeePermissions list = AppSettings.Instance.EmployeePermissions;

            _buttonSetPage1 = new List<Buttons>();
            _buttonSetPage2 = new List<Buttons>();

            _buttonSetPage1.Add(Buttons.ClockMeIn);
            if (SecurityOption.HasSecurityOption(7))
                _buttonSetPage1.Add(Buttons.ClockInFor);

            if (SecurityOption.HasSecurityOption(13))
                _buttonSetPage1.Add(Buttons.FieldNotes);

            if (SecurityOption.HasSecurityOption(4))
            {
                if (_buttonSetPage1.Count < 3)
                    _buttonSetPage1.Add(Buttons.Employees);
                else
                    _buttonSetPage2.Add(Buttons.Employees);
            }

            if (SecurityOption.HasSecurityOption(12))
            {
                if (_buttonSetPage1.Count < 3)
                    _buttonSetPage1.Add(Buttons.Crews);
                else
                    _buttonSetPage2.Add(Buttons.Crews);
            }

            if (SecurityOption.HasSecurityOption(5))
            {
                if (_buttonSetPage1.Count < 3)
                    _buttonSetPage1.Add(Buttons.Sites);
                else
                    _buttonSetPage2.Add(Buttons.Sites);
            }

            if (SecurityOption.HasSecurityOption(12))
            {
                if (_buttonSetPage1.Count < 3)
                    _buttonSetPage1.Add(Buttons.SiteGroups);
                else
                    _buttonSetPage2.Add(Buttons.SiteGroups);
            }

            if (SecurityOption.HasSecurityOption(6))
            {
                if (_buttonSetPage1.Count < 3)
                    _buttonSetPage1.Add(Buttons.Activities);
                else
                    _buttonSetPage2.Add(Buttons.Activities);
            }

            if (SecurityOption.HasSecurityOption(12))
            {
                if (_buttonSetPage1.Count < 3)
                    _buttonSetPage1.Add(Buttons.ActivityGroups);
                else
                    _buttonSetPage2.Add(Buttons.ActivityGroups);
            }

            // The equipment buttons depend on the employee's application mask rather than a
            // security option; the group button below needs both the mask and option 12.
            if (garsaTra.CF.Data.AppModule.HasEquipment(AppSettings.Instance.EmployeeApplicationMask))
            {
                if (_buttonSetPage1.Count < 3)
                    _buttonSetPage1.Add(Buttons.Equipments);
                else
                    _buttonSetPage2.Add(Buttons.Equipments);
            }

            if (SecurityOption.HasSecurityOption(12) && garsaTra.CF.Data.AppModule.HasEquipment(AppSettings.Instance.EmployeeApplicationMask))
            {
                if (_buttonSetPage1.Count < 3)
                    _buttonSetPage1.Add(Buttons.EquipmentGroups);
                else
                    _buttonSetPage2.Add(Buttons.EquipmentGroups);
            }

            if (SecurityOption.HasSecurityOption(11))
            {
                if (_buttonSetPage1.Count < 3)
                    _buttonSetPage1.Add(Buttons.WhoHereNow);
                else
                    _buttonSetPage2.Add(Buttons.WhoHereNow);
            }

            if (SecurityOption.HasSecurityOption(9))
            {
                if (_buttonSetPage1.Count < 3)
                    _buttonSetPage1.Add(Buttons.History);
                else
                    _buttonSetPage2.Add(Buttons.History);
            }

            if (SecurityOption.HasSecurityOption(20))
            {
                if (_buttonSetPage1.Count < 3)
                    _buttonSetPage1.Add(Buttons.JobClockNet);
                else
                    _buttonSetPage2.Add(Buttons.JobClockNet);
            }

            // Page 1 ends with at most 4 buttons. A single overflow button is moved back as the
            // fourth button rather than hiding it behind More, which leaves page 2 empty. Two or
            // more overflow buttons add More as the fourth button. No overflow adds nothing.
            if (_buttonSetPage2.Count == 1)
            {
                _buttonSetPage1.Add(_buttonSetPage2.ElementAt(0));
                _buttonSetPage2.RemoveAt(0);
            }
            else if (_buttonSetPage2.Count > 0)
            {
                _buttonSetPage1.Add(Buttons.More);
            }
        }
        #endregion

        #region Form Event Handlers
        /// <summary>
        /// KeyPreview is set in InitializeComponent, so the form sees keys before its child
        /// controls and passes them on to the button set, which holds the key given with each
        /// button.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            homeButtonSet.HandleKeyDown(e);
        }

        /// <summary>
        /// The handler is subscribed here, once per load, rather than in ShowPage1 or ShowPage2,
        /// which run repeatedly. Reset builds the lists and shows page 1 before Predraw runs.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            labelEmployeeName.Text = AppSettings.Instance.EmployeeName;

            GetButtonSetFromPermissions();
            homeButtonSet.HomeButtonPressed += OnButtonPressed;

            Reset();
            homeButtonSet.Predraw();

            base.OnLoad(e);
        }

        /// <summary>
        /// Recomputes permissions and redraws whichever page is current, keeping the user on page 2
        /// if they were there.
        /// </summary>
        public void updateDelegateUpdate(object sender, object obj)
        {
            GetButtonSetFromPermissions();

            if (_page == Pages.Page1)
                ShowPage1();
            else
                ShowPage2();
        }

        /// <summary>
        /// Back or close on page 2 goes to page 1 and cancels the close. Only a close from page 1
        /// hides the input panel and removes this form from FormStack.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (_page == Pages.Page2)
            {
                ShowPage1();
                e.Cancel = true;
                return;
            }

            base.OnClosing(e);
            inputPanel.Enabled = false;
            FormStack.Instance.CloseForm(this);
        }
        #endregion

        #region Add button / Showpage methods
        /// <summary>
        /// Centers the content vertically and horizontally in the client area. The label counts
        /// toward the height only on page 1. Example on a 240x268 client with a 20-high label and a
        /// 200-high button set: fHeight = 220, so top = 134 - 110 = 24. The label goes at (3, 24)
        /// and the buttons at top 44. If the content is taller than the client, fHeight is clamped
        /// and top becomes 0.
        /// </summary>
        private void Reposition()
        {
            int fHeight = homeButtonSet.Height;
            if (_page == Pages.Page1)
                fHeight += labelEmployeeName.Height;
            if (fHeight > ClientSize.Height)
                fHeight = ClientSize.Height;
            int top = ClientSize.Height / 2 - fHeight / 2;
            int left;
            if (_page == Pages.Page1)
            {
                left = ClientSize.Width / 2 - labelEmployeeName.Width / 2;
                labelEmployeeName.Location = new Point(left, top);
                top += labelEmployeeName.Height;
            }
            left = ClientSize.Width / 2 - homeButtonSet.Width / 2;
            homeButtonSet.Location = new Point(left, top);
            homeButtonSet.Reset();
            homeButtonSet.Refresh();
        }

        /// <summary>
        /// Public entry that re-reads permissions and always returns to page 1.
        /// </summary>
        public void Reset()
        {
            GetButtonSetFromPermissions();
            ShowPage1();
        }

        /// <summary>
        /// Page 1 is a single column with one row per button and a larger font and buttons than
        /// page 2. Finish is given the client height minus the label, since the label stays visible
        /// above the buttons.
        /// </summary>
        public void ShowPage1()
        {
            _page = Pages.Page1;

            SuspendLayout();

            labelEmployeeName.Show();
            homeButtonSet.Font = new Font("Tahoma", 9F, FontStyle.Regular);
            // Buttons are added between Start and Finish, and the geometry is set before Finish,
            // in the same order as in ShowPage2.
            _buttons = _buttonSetPage1;
            homeButtonSet.Start();
            AddButtonsToHomeButtons(_buttons);
            homeButtonSet.RowCount = _buttons.Count;
            homeButtonSet.ColumnCount = 1;
            homeButtonSet.Guttr = 9;
            homeButtonSet.LeftGuttr = 9;
            homeButtonSet.BtnHeight = 45;
            homeButtonSet.BtnWidth = 160;
            homeButtonSet.Finish(ClientSize.Height - labelEmployeeName.Height);

            ResumeLayout();
            Reposition();
        }

        /// <summary>
        /// The label is hidden, so Finish gets the full client height.
        /// </summary>
        public void ShowPage2()
        {
            _page = Pages.Page2;

            SuspendLayout();

            labelEmployeeName.Hide();
            homeButtonSet.Font = new Font("Tahoma", 8F, FontStyle.Regular);
            homeButtonSet.Start();
            _buttons = _buttonSetPage2;
            AddButtonsToHomeButtons(_buttons);
            homeButtonSet.Guttr = 5;
            homeButtonSet.LeftGuttr = 5;
            homeButtonSet.BtnHeight = 40;
            homeButtonSet.BtnWidth = 116;
            // More than 4 buttons switch to two narrower columns. Example: 7 buttons give 2
            // columns and ceil(7 / 2.0) = 4 rows, while 3 buttons give 1 column and 3 rows. The
            // float cast keeps the division from truncating 7 / 2 to 3, which would leave no row
            // for the seventh button.
            if (_buttons.Count > 4)
            {
                homeButtonSet.ColumnCount = 2;
            }
            else
            {
                homeButtonSet.ColumnCount = 1;
            }
            homeButtonSet.RowCount = (int)Math.Ceiling(_buttons.Count / (float)homeButtonSet.ColumnCount);
            homeButtonSet.Finish(ClientSize.Height);

            ResumeLayout();
            Reposition();
        }

        /// <summary>
        /// Adds buttons in a fixed order no matter how the list is ordered. Because of Contains,
        /// each kind appears at most once, so button indexes line up with _buttons only because
        /// both follow enum order.
        /// </summary>
        private void AddButtonsToHomeButtons(List<Buttons> buttons)
        {
            if (buttons.Contains(Buttons.ClockMeIn))
                homeButtonSet.AddButton("Clock Me In", Keys.H, _stopwatchImage);
            if (buttons.Contains(Buttons.ClockInFor))
                homeButtonSet.AddButton("Clock In For", Keys.C, _clockForImage);
            if (buttons.Contains(Buttons.FieldNotes))
                homeButtonSet.AddButton("Field Notes", Keys.F, _fieldNoteImage);
            if (buttons.Contains(Buttons.Employees))
                homeButtonSet.AddButton("Employees", Keys.E, _employeeImage);
            if (buttons.Contains(Buttons.Crews))
                homeButtonSet.AddButton("Crews", Keys.R, _crewImage);
            if (buttons.Contains(Buttons.Sites))
                homeButtonSet.AddButton("Locations", Keys.J, _jobsiteImage);
            if (buttons.Contains(Buttons.SiteGroups))
                homeButtonSet.AddButton("Location|Groups", Keys.S, _jobsitesImage);
            if (buttons.Contains(Buttons.Activities))
                homeButtonSet.AddButton("Cost Codes", Keys.D, _activityImage);
            if (buttons.Contains(Buttons.ActivityGroups))
                homeButtonSet.AddButton("Cost Code|Groups", Keys.T, _activitiesImage);
            if (buttons.Contains(Buttons.Equipments))
                homeButtonSet.AddButton("Equipment", Keys.Q, _equipmentImage);
            if (buttons.Contains(Buttons.EquipmentGroups))
                homeButtonSet.AddButton("Equipment|Groups", Keys.U, _equipmentsImage);
            if (buttons.Contains(Buttons.WhoHereNow))
                homeButtonSet.AddButton("Who's Here|Now", Keys.W, _findImage);
            if (buttons.Contains(Buttons.History))
                homeButtonSet.AddButton("History", Keys.I, _historyImage);
            if (buttons.Contains(Buttons.JobClockNet))
                homeButtonSet.AddButton("Cloud Service", Keys.N, _jobClockNetImage);
            // More is the only button passed with no image and with the extra true argument.
            if (buttons.Contains(Buttons.More))
                homeButtonSet.AddButton("More...", Keys.O, null, true);
        }
        #endregion

        #region REMAINING Event Handlers
        /// <summary>
        /// Maps the pressed index through the list of the page on screen, so the same index opens
        /// different forms on page 1 and page 2.
        /// </summary>
        private void OnButtonPressed(object sender, HomeButtonPressedArgs e)
        {
            switch (_buttons[e.ButtonIndex])
            {
                case Buttons.ClockMeIn:
                    // Clock Me In reuses the form's shared Instance, while every other button
                    // opens a new form.
                    FormStack.Instance.ShowForm(ClockMeInForm.Instance);
                    break;
                case Buttons.ClockInFor:
                    FormStack.Instance.ShowForm(new ClockInForForm());
                    break;
                case Buttons.FieldNotes:
                    FormStack.Instance.ShowForm(new FieldNoteListForm());
                    break;
                case Buttons.Employees:
                    // Each category passes the same number to EntityListForm and to GroupListForm.
                    // Sites and Activities also pass the default jobsite or activity from
                    // AppSettings, while Employees and Equipment pass null.
                    FormStack.Instance.ShowForm(new EntityListForm(1, null));
                    break;
                case Buttons.Crews:
                    FormStack.Instance.ShowForm(new GroupListForm(1));
                    break;
                case Buttons.Sites:
                    FormStack.Instance.ShowForm(new EntityListForm(2, AppSettings.Instance.DefaultJobsite));
                    break;
                case Buttons.SiteGroups:
                    FormStack.Instance.ShowForm(new GroupListForm(2));
                    break;
                case Buttons.Activities:
                    FormStack.Instance.ShowForm(new EntityListForm(3, AppSettings.Instance.DefaultActivity));
                    break;
                case Buttons.ActivityGroups:
                    FormStack.Instance.ShowForm(new GroupListForm(3));
                    break;
                case Buttons.Equipments:
                    FormStack.Instance.ShowForm(new EntityListForm(4, null));
                    break;
                case Buttons.EquipmentGroups:
                    FormStack.Instance.ShowForm(new GroupListForm(4));
                    break;
                case Buttons.WhoHereNow:
                    FormStack.Instance.ShowForm(new WhoHereForm());
                    break;
                case Buttons.History:
                    FormStack.Instance.ShowForm(new HistoryListForm());
                    break;
                case Buttons.JobClockNet:
                    // Passes this form, which implements UpdateDelegate.
                    FormStack.Instance.ShowForm(new SyncForm(this));
                    break;
                case Buttons.More:
                    // Switches this form's content to page 2 instead of opening a new form; Back
                    // or close returns to page 1 through OnClosing.
                    ShowPage2();
                    break;
            }
        }

        private void OnMenuItemAboutClick(object sender, EventArgs e)
        {
            AboutForm.ShowAboutBox();
        }

        private void OnMenuItemPreferencesClick(object sender, EventArgs e)
        {
            FormStack.Instance.ShowForm(new SettingsPkForm());
        }

        private void OnMenuItemGPSStatusClick(object sender, EventArgs e)
        {
            FormStack.Instance.ShowForm(new GpsForm());
        }

        /// <summary>
        /// Rebuilds the optional items on every popup so that they reflect current permissions and
        /// GPS settings. Removing both items first keeps each from being added twice and places
        /// Preferences before GPS Status, after About.
        /// </summary>
        private void OnMenuPopup(object sender, EventArgs e)
        {
            EmployeePermissions list = AppSettings.Instance.EmployeePermissions;

            menuItemMenu.MenuItems.Remove(menuItemGPSStatus);
            menuItemMenu.MenuItems.Remove(menuItemPreferences);
            if (SecurityOption.HasSecurityOption(17))
                menuItemMenu.MenuItems.Add(menuItemPreferences);
            if (AppSettings.Instance.UseGps)
                menuItemMenu.MenuItems.Add(menuItemGPSStatus);
        }

        /// <summary>
        /// Recenters the content whenever the client size changes.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Reposition();
        }

        /// <summary>
        /// Close goes through OnClosing, so on page 2 Back only returns to page 1.
        /// </summary>
        private void OnMenuItemBackClick(object sender, EventArgs e)
        {
            Close();
        }
        #endregion
    }
}
