/*
 * Shows the app's home screen: large buttons that each open another form through FormStack, plus a
 * menu with About, Preferences, Emergency Recollect and Back. On load, the form builds the button
 * lists for two pages, attaches the button-pressed handler and lays out page 1. When page 2 holds
 * more than one entry, page 1 ends in a More button that lays out page 2. _buttons holds the list
 * of the page being shown, and a pressed button's index is looked up in it. Closing while on page
 * 2 returns to page 1, and resizing the content panel re-centres the buttons.
 */
namespace RalsaTix.Forms
{
    #region Imports

    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;
    using RalsaTix.Controls;
    using Microsoft.WindowsCE.Forms;
    using OpenNETCF.Drawing.Imaging;
    using Resco.Controls.OutlookControls;
    using garsaTra.CF.Controls;
    using garsaTra.CF.Util;
    using garsaTra.CF.Images;

    #endregion

    /// <summary>
    ///     Summary description for HomeForm.
    /// </summary>
    public class HomeJrForm : Form
    {
        #region Fields

        /// <summary>
        /// Container whose components are released in Dispose; the constructor makes sure
        /// inputPanel is in it.
        /// </summary>
        private IContainer components;

        private MainMenu mainMenu;
        private InputPanel inputPanel;
        private HomeButtonSet homeButtonSet;

        private MenuItem menuItemMenu;
        private MenuItem menuItemAbout;
        private MenuItem menuItemPreferences;
        private EPanel panelContent;
        private MenuItem menuItemRecollect;
        private MenuItem menuItemBack;

        /** Images **/
        IImage _identifyImage;
        IImage _moveJobClockImage;
        IImage _employeesImage;
        IImage _jobsitesImage;
        IImage _activitiesImage;
        IImage _historyImage;
        IImage _jobClockNetImage;
        IImage _helpImage;

        /** Data Members **/
        private Pages _page; /** Tracks which page of buttons is visible. **/
        /// <summary>
        /// Points at _buttonSetPage1 or _buttonSetPage2, whichever ShowPage1 or ShowPage2 last laid
        /// out. OnButtonPressed indexes it with the pressed button's position, so its order must be
        /// the order in which AddButtonsToHomeButtons added the buttons.
        /// </summary>
        private List<Buttons> _buttons; /** Tracks list of button display ids **/
        /// <summary>
        /// Rebuilt by GetButtonSet; holds at most three regular entries, plus either More or the
        /// single entry moved back from page 2.
        /// </summary>
        private List<Buttons> _buttonSetPage1; /** Tracks list of button display ids on page 1 **/
        private List<Buttons> _buttonSetPage2; /** Tracks list of button display ids on page 2 **/

        #endregion

        #region Enumerations
        /// <summary>
        /// Identifies each home button independently of its position. More is never a real
        /// destination; it only switches to page 2.
        /// </summary>
        private enum Buttons
        {
            IdentifyJobClock,
            MoveJobClock,
            Employees,
            Jobsites,
            Activities,
            History,
            JobClockNet,
            Help,
            More
        }

        private enum Pages
        {
            Page1,
            Page2
        }
        #endregion

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only a disposing call releases the components; a finalizer call skips them.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainMenu = new System.Windows.Forms.MainMenu();
            this.menuItemBack = new System.Windows.Forms.MenuItem();
            this.menuItemMenu = new System.Windows.Forms.MenuItem();
            this.menuItemAbout = new System.Windows.Forms.MenuItem();
            this.menuItemRecollect = new System.Windows.Forms.MenuItem();
            this.menuItemPreferences = new System.Windows.Forms.MenuItem();
            this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
            this.homeButtonSet = new RalsaTix.Controls.HomeButtonSet();
            this.panelContent = new garsaTra.CF.Controls.EPanel();
            this.panelContent.SuspendLayout();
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
            this.menuItemMenu.MenuItems.Add(this.menuItemRecollect);
            this.menuItemMenu.Text = "Menu";
            this.menuItemMenu.Popup += new System.EventHandler(this.OnMenuPopup);
            // 
            // menuItemAbout
            // 
            this.menuItemAbout.Text = "About";
            this.menuItemAbout.Click += new System.EventHandler(this.OnMenuItemAboutClick);
            // 
            // menuItemRecollect
            // 
            this.menuItemRecollect.Text = "Emergency Recollect";
            this.menuItemRecollect.Click += new System.EventHandler(this.OnMenuItemRecollectClick);
            // 
            // menuItemPreferences
            // 
            this.menuItemPreferences.Text = "Preferences";
            this.menuItemPreferences.Click += new System.EventHandler(this.OnMenuItemPreferencesClick);
            // 
            // homeButtonSet
            // 
            this.homeButtonSet.Alignment = System.Drawing.ContentAlignment.TopLeft;
            this.homeButtonSet.BackColor = System.Drawing.SystemColors.Window;
            this.homeButtonSet.BtnHeight = 50;
            this.homeButtonSet.BtnWidth = 160;
            this.homeButtonSet.ColumnCount = 2;
            this.homeButtonSet.Guttr = 8;
            this.homeButtonSet.LeftGuttr = 8;
            this.homeButtonSet.Location = new System.Drawing.Point(44, 62);
            this.homeButtonSet.Name = "homeButtonSet";
            this.homeButtonSet.RowCount = 2;
            this.homeButtonSet.Size = new System.Drawing.Size(150, 150);
            this.homeButtonSet.TabIndex = 0;
            // 
            // panelContent
            // 
            this.panelContent.Controls.Add(this.homeButtonSet);
            this.panelContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelContent.Location = new System.Drawing.Point(0, 0);
            this.panelContent.Name = "panelContent";
            this.panelContent.Size = new System.Drawing.Size(240, 268);
            this.panelContent.Resize += new System.EventHandler(this.OnPanelContentResize);
            // 
            // HomeForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.panelContent);
            this.KeyPreview = true;
            this.Menu = this.mainMenu;
            this.MinimizeBox = false;
            this.Name = "HomeForm";
            this.Text = "";
            this.panelContent.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #region Constructor

        /// <summary>
        ///     Constructor
        /// </summary>
        public HomeJrForm()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // The caption comes from the application settings, replacing the empty text set in
            // InitializeComponent.
            this.Text = AppSettings.Instance.ApplicationName;

            //
            // Load images
            //
            LoadImages();

            //
            // Initialize any remaining components that were not created with the 
            //	Visual Developer wizard
            //
            if (components == null)
            {
                components = new Container();
            }
            // Registers inputPanel in components, so Dispose releases it with the form.
            components.Add(inputPanel);
        }

        #endregion

        #region Support

        /**
         * Loads all images
         **/
        private void LoadImages()
        {
            // Each image is fetched by resource name with alpha drawing as Draw.AlphaEnabled
            // allows.
            _identifyImage = ImageStore.FetchImage("JobClock.Identify.png", Draw.AlphaEnabled);
            _moveJobClockImage = ImageStore.FetchImage("JobClock.Move.png", Draw.AlphaEnabled);
            _employeesImage = ImageStore.FetchImage("Employee.png", Draw.AlphaEnabled);
            _jobsitesImage = ImageStore.FetchImage("Jobsite.png", Draw.AlphaEnabled);
            _activitiesImage = ImageStore.FetchImage("Activity.png", Draw.AlphaEnabled);
            _historyImage = ImageStore.FetchImage("Calendar.png", Draw.AlphaEnabled);
            _jobClockNetImage = ImageStore.FetchImage("Sync.png", Draw.AlphaEnabled);
            _helpImage = ImageStore.FetchImage("Help.png", Draw.AlphaEnabled);
        }

        /**
         * Gets all buttons that should show based on which are diabled/enabled.
         **/
        private void GetButtonSet()
        {
            // Fresh lists each call, so repeated calls from OnLoad and Reset never accumulate
            // duplicates.
            _buttonSetPage1 = new List<Buttons>();
            _buttonSetPage2 = new List<Buttons>();

            // Each later button goes to page 1 while it has fewer than three entries, otherwise to
            // page 2. With the current order, IdentifyJobClock, History and JobClockNet fill page
            // 1. Employees, Jobsites, Activities, MoveJobClock and Help then go to page 2. This
            // order must match the order of checks in AddButtonsToHomeButtons.
            _buttonSetPage1.Add(Buttons.IdentifyJobClock);

            if (_buttonSetPage1.Count < 3)
            {
                _buttonSetPage1.Add(Buttons.History);
            }
            else
            {
                _buttonSetPage2.Add(Buttons.History);
            }

            if (_buttonSetPage1.Count < 3)
            {
                _buttonSetPage1.Add(Buttons.JobClockNet);
            }
            else
            {
                _buttonSetPage2.Add(Buttons.JobClockNet);
            }

            if (_buttonSetPage1.Count < 3)
            {
                _buttonSetPage1.Add(Buttons.Employees);
            }
            else
            {
                _buttonSetPage2.Add(Buttons.Employees);
            }

            if (_buttonSetPage1.Count < 3)
            {
                _buttonSetPage1.Add(Buttons.Jobsites);
            }
            else
            {
                _buttonSetPage2.Add(Buttons.Jobsites);
            }

            if (_buttonSetPage1.Count < 3)
            {
                _buttonSetPage1.Add(Buttons.Activities);
            }
            else
            {
                _buttonSetPage2.Add(Buttons.Activities);
            }

            if (_buttonSetPage1.Count < 3)
            {
                _buttonSetPage1.Add(Buttons.MoveJobClock);
            }
            else
            {
                _buttonSetPage2.Add(Buttons.MoveJobClock);
            }

            if (_buttonSetPage1.Count < 3)
            {
                _buttonSetPage1.Add(Buttons.Help);
            }
            else
            {
                _buttonSetPage2.Add(Buttons.Help);
            }

            // Page applicabilty check.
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

        #region Overrides

        /**
         * Occurs when the form is loaded
         */
        protected override void OnLoad(EventArgs e)
        {
            // Lists must exist before Reset lays out page 1. Reset then rebuilds them.
            GetButtonSet();
            // Attached here rather than in the constructor, so presses are handled only once the
            // form is loading.
            this.homeButtonSet.HomeButtonPressed += new HomeButtonPressedHandler(OnButtonPressed);
            this.Reset();
            // Prepares drawing after page 1 is laid out and before the base load completes.
            homeButtonSet.Predraw();
            base.OnLoad(e);
        }

        /** 
         * Passes key presses on to the home buttons.
         **/
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // KeyPreview, set in InitializeComponent, lets the form see keys first. Each key is
            // then handed to the button set, which was given one key per button in
            // AddButtonsToHomeButtons.
            base.OnKeyDown(e);
            homeButtonSet.HandleKeyDown(e);
        }

        /**
         * Called when closing the window.
         **/
        protected override void OnClosing(CancelEventArgs e)
        {
            // Back, or any other close, on page 2 only returns to page 1; the form stays open.
            if (_page == Pages.Page2)
            {
                ShowPage1();
                e.Cancel = true;
                return;
            }

            base.OnClosing(e);

            // Hides the input panel before FormStack removes this form.
            this.inputPanel.Enabled = false;
            FormStack.Instance.CloseForm(this);
        }

        #endregion

        #region Page Rebuilds, Resizing, and Repositioning

        /**
         * Handles container resize
         **/

        private void Reposition()
        {
            // Centres the button set in the panel by integer halves. For example, a 240-wide panel
            // and a 160-wide set give x = 120 - 80 = 40. If the set is larger than the panel, x or
            // y becomes negative.
            Int32 x = (panelContent.Width / 2) - (homeButtonSet.Width / 2);
            Int32 y = (panelContent.Height / 2) - (homeButtonSet.Height / 2);
            homeButtonSet.Location = new System.Drawing.Point(x, y);
            // Applied after moving, so the set redraws at its new location.
            homeButtonSet.Reset();
            homeButtonSet.Refresh();
        }

        /**
         * Resets the form
         **/
        public void Reset()
        {
            // Rebuilds both page lists and always shows page 1.
            GetButtonSet();
            ShowPage1();
        }

        /**
         * Show page one
         **/
        public void ShowPage1()
        {
            _page = Pages.Page1;

            this.SuspendLayout();

            // Page 1 uses a larger font and taller buttons than page 2, and overrides the sizes
            // set in InitializeComponent.
            homeButtonSet.Font = new System.Drawing.Font("Tahoma", 9.0F, System.Drawing.FontStyle.Regular);

            _buttons = _buttonSetPage1;

            // Start clears and begins a new layout; buttons are added next, then the geometry is
            // set, and Finish completes the layout against the panel height.
            homeButtonSet.Start();
            AddButtonsToHomeButtons(_buttons);

            // One button per row; four page-1 buttons give a 4x1 grid.
            homeButtonSet.RowCount = _buttons.Count;
            homeButtonSet.ColumnCount = 1;
            homeButtonSet.Guttr = 9;
            homeButtonSet.LeftGuttr = 9;
            homeButtonSet.BtnHeight = 45;
            homeButtonSet.BtnWidth = 160;

            // The panel height is passed so the set can fit its rows to the visible area.
            homeButtonSet.Finish(panelContent.Height);

            this.ResumeLayout();
            // Centred after layout resumes, so the set's final size is used.
            Reposition();
        }

        /**
         * Show page two
         **/
        public void ShowPage2()
        {
            _page = Pages.Page2;

            this.SuspendLayout();

            homeButtonSet.Font = new System.Drawing.Font("Tahoma", 8.0F, System.Drawing.FontStyle.Regular);

            homeButtonSet.Start();
            _buttons = _buttonSetPage2;
            AddButtonsToHomeButtons(_buttons);

            homeButtonSet.Guttr = 5;
            homeButtonSet.LeftGuttr = 5;
            homeButtonSet.BtnHeight = 40;
            homeButtonSet.BtnWidth = 116;
            // More than four entries switch to two columns. The current five page-2 entries give 2
            // columns and Ceiling(5 / 2) = 3 rows; four or fewer stay in one column with one row
            // each.
            if (_buttons.Count > 4)
            {
                homeButtonSet.ColumnCount = 2;
            }
            else
            {
                homeButtonSet.ColumnCount = 1;
            }
            homeButtonSet.RowCount = (Int32)Math.Ceiling(((float)_buttons.Count) / homeButtonSet.ColumnCount);

            homeButtonSet.Finish(panelContent.Height);

            this.ResumeLayout();
            Reposition();
        }
        #endregion

        #region Button Set Management

        /**
         * Setup home buttons for the passed set.
         **/
        private void AddButtonsToHomeButtons(List<Buttons> buttons)
        {
            // Buttons are added in this fixed order, not in list order. Each list from
            // GetButtonSet must follow the same order, or a pressed index in OnButtonPressed maps
            // to the wrong entry.
            if (buttons.Contains(Buttons.IdentifyJobClock))
            {
                homeButtonSet.AddButton("Identify JobClock", Keys.I, _identifyImage);
            }

            if (buttons.Contains(Buttons.History))
            {
                homeButtonSet.AddButton("History", Keys.H, _historyImage);
            }

            if (buttons.Contains(Buttons.JobClockNet))
            {
                homeButtonSet.AddButton("Cloud Service", Keys.N, _jobClockNetImage);
            }

            if (buttons.Contains(Buttons.Employees))
            {
                homeButtonSet.AddButton("Employees", Keys.E, _employeesImage);
            }

            if (buttons.Contains(Buttons.Jobsites))
            {
                homeButtonSet.AddButton("Locations", Keys.L, _jobsitesImage);
            }

            if (buttons.Contains(Buttons.Activities))
            {
                homeButtonSet.AddButton("Cost Codes", Keys.D, _activitiesImage);
            }

            if (buttons.Contains(Buttons.MoveJobClock))
            {
                homeButtonSet.AddButton("Move JobClock", Keys.V, _moveJobClockImage);
            }

            if (buttons.Contains(Buttons.Help))
            {
                homeButtonSet.AddButton("Help", Keys.P, _helpImage);
            }

            if (buttons.Contains(Buttons.More))
            {
                // More has no image and passes an extra true flag to AddButton, unlike every other
                // button.
                homeButtonSet.AddButton("More...", Keys.O, null, true);
            }
        }
        #endregion

        #region Event Handlers

        /**
         * Button tapped.
         **/
        private void OnButtonPressed(object sender, HomeButtonPressedArgs e)
        {
            // The index comes from the button set's own order, which AddButtonsToHomeButtons made
            // match _buttons.
            switch (_buttons[e.ButtonIndex])
            {
                case Buttons.IdentifyJobClock:
                    FormStack.Instance.ShowForm(new IdentifyForm());
                    break;

                case Buttons.Employees:
                    // The three list buttons share EntityListForm and differ only in the Entities
                    // value passed as an int.
                    FormStack.Instance.ShowForm(new EntityListForm((int)Entities.Employees, null));
                    break;

                case Buttons.Jobsites:
                    FormStack.Instance.ShowForm(new EntityListForm((int)Entities.Jobsites, null));
                    break;

                case Buttons.Activities:
                    FormStack.Instance.ShowForm(new EntityListForm((int)Entities.Activities, null));
                    break;

                case Buttons.History:
                    FormStack.Instance.ShowForm(new SessionListForm());
                    break;

                case Buttons.JobClockNet:
                    FormStack.Instance.ShowForm(new SyncForm(null));
                    break;

                case Buttons.MoveJobClock:
                    FormStack.Instance.ShowForm(new MoveFormStep1());
                    break;

                case Buttons.Help:
                    FormStack.Instance.ShowForm(new HelpForm());
                    break;

                // More stays on this form and lays out the page-2 buttons in place.
                case Buttons.More:
                    ShowPage2();
                    break;
            }
        }

        /**
         * Tapping on the menu items.
         **/
        private void OnMenuItemAboutClick(object sender, EventArgs e)
        {
            // About is shown through AboutForm's static helper rather than through FormStack.
            AboutForm.ShowAboutBox();
        }

        private void OnMenuItemPreferencesClick(object sender, EventArgs e)
        {
            FormStack.Instance.ShowForm(new SettingsJrForm());
        }


        private void OnMenuPopup(object sender, EventArgs e)
        {
        }

        private void OnPanelContentResize(object sender, EventArgs e)
        {
            // Keeps the button set centred whenever the content panel changes size, for example
            // when it is resized as the form is shown.
            Reposition();
        }

        private void OnMenuItemRecollectClick(object sender, EventArgs e)
        {
            FormStack.Instance.ShowForm(new RecollectForm());
        }

        private void OnMenuItemBackClick(object sender, EventArgs e)
        {
            // Goes through OnClosing, so on page 2 this returns to page 1 instead of closing.
            this.Close();
        }
        #endregion
    }
}
