/*
 * Shows a home screen with one button per entry in a fixed list, and rebuilds the host's soft-key
 * menu with Exit and a Menu holding About and Check For Update. Start must run first: it stores
 * the menu and delegate, builds the button list, wires the press handler, lays out the buttons and
 * centres them. A button press turns its index back into a `Buttons` value, sets `ApplicationMode`
 * and reports to the delegate that this control has closed. Key presses are forwarded to the
 * button set so its shortcut keys work.
 */
using System.Windows.Forms;
using RalsaTix.Forms;

namespace RalsaTix.Controls
{
    public class MenuPanel : ContentControl
    {
        /// <summary>
        /// `new` hides the base class's `Id`, and `GetId` returns this value so the host can tell
        /// which content control it holds.
        /// </summary>
        public new const string Id = "1C789DA3-1BB9-4bf0-85DD-6199B35C5FBE"; 

        public override string GetId()
        {
            return Id;
        }

        enum Buttons
        {
            JobClockReader,
            PocketClock
        }

        private ContentControlDelegate _delegate;

        private MainMenu _mainMenu;

        #region Buttons

        OpenNETCF.Drawing.Imaging.IImage _jobClockReaderImage;
        OpenNETCF.Drawing.Imaging.IImage _pocketclockImage;
 
        private RalsaTix.Controls.HomeButtonSet homeButtonSet;

        /// <summary>
        /// The page now shown; a pressed button's index is looked up in this list, so its order
        /// must match the order in which buttons were added.
        /// </summary>
        private System.Collections.Generic.List<Buttons> _buttons;
        private System.Collections.Generic.List<Buttons> _buttonSetPage1;

        #endregion

        private System.ComponentModel.IContainer components;

        public MenuPanel()
        {
            InitializeComponent();
            // Images are fetched once here and reused each time `ShowPage1` adds the buttons
            // again.
            LoadImages();
        }

        public override void Start(MainMenu mainMenu, ContentControlDelegate menuDelegate)
        {
            _mainMenu = mainMenu;
            _delegate = menuDelegate;

            // Remove existing menu options...
            _mainMenu.MenuItems.Clear();

            // The earlier `Clear` drops any items left by the previous content control, so Exit
            // becomes the first top-level soft key.
            MenuItem menuExit = new MenuItem();
            menuExit.Text = "Exit";
            menuExit.Click += new System.EventHandler(this.OnMenuItemExitClick);
            _mainMenu.MenuItems.Add(menuExit);

            MenuItem menu = new MenuItem();
            MenuItem menuAbout = new MenuItem();
            MenuItem menuCheckForUpdate = new MenuItem();
            mainMenu.MenuItems.Add(menu);
            menu.MenuItems.Add(menuAbout);
            menu.MenuItems.Add(menuCheckForUpdate);
            menu.Text = "Menu";
            menuAbout.Text = "About";
            menuAbout.Click += new System.EventHandler(this.OnMenuItemAboutClick);
            menuCheckForUpdate.Text = "Check For Update";
            menuCheckForUpdate.Click += new System.EventHandler(this.OnMenuItemCheckForUpdateClick);
            
            // Must run before `ShowPage1`, which reads `_buttonSetPage1` and would fail on null.
            GetButtonSetFromPermissions();

            homeButtonSet.HomeButtonPressed += new HomeButtonPressedHandler(OnButtonPressed);

            ShowPage1();

            // Runs after `ShowPage1` has finished the layout, so centring within `Bounds` uses the
            // final button size.
            homeButtonSet.Predraw();
            garsaTra.CF.Util.Misc.CenterControl(homeButtonSet, this.Bounds);
            this.Show();
        }

        private void LoadImages()
        {
            _jobClockReaderImage = garsaTra.CF.Images.ImageStore.FetchImage(@"JobClock.Collect.png", garsaTra.CF.Util.Draw.AlphaEnabled);
            _pocketclockImage = garsaTra.CF.Images.ImageStore.FetchImage(@"PocketClock.png", garsaTra.CF.Util.Draw.AlphaEnabled);
        }

        private void GetButtonSetFromPermissions()
        {
            // The list is fixed: it always holds both buttons.
            _buttonSetPage1 = new System.Collections.Generic.List<Buttons>();
            _buttonSetPage1.Add(Buttons.JobClockReader);
            _buttonSetPage1.Add(Buttons.PocketClock);
        }

        #region Setup the Home Buttons

        public void ShowPage1()
        {
            this.SuspendLayout();
            // `_buttons` points to the same list object rather than to a copy.
            _buttons = _buttonSetPage1;
            homeButtonSet.Start();
            AddButtonsToHomeButtons(_buttons);
            // One column with a row per button, so two buttons give a 2 × 1 grid; this replaces
            // the 2 × 2 grid and 50-pixel height set in `InitializeComponent`.
            homeButtonSet.RowCount = _buttons.Count;
            homeButtonSet.ColumnCount = 1;
            homeButtonSet.Guttr = 9;
            homeButtonSet.LeftGuttr = 9;
            homeButtonSet.BtnHeight = 45;
            homeButtonSet.BtnWidth = 160;
            // `Finish` closes the `Start`/`AddButton` sequence and gets the client height to lay
            // the buttons out within.
            homeButtonSet.Finish(this.ClientSize.Height);
            this.ResumeLayout();
        }

        /// <summary>
        /// Buttons are added in a fixed order, JobClock Reader before PocketClock. With both
        /// present, index 0 is `JobClockReader`, which matches the list order used in
        /// `OnButtonPressed`.
        /// </summary>
        private void AddButtonsToHomeButtons(System.Collections.Generic.List<Buttons> buttons)
        {
            if (buttons.Contains(Buttons.JobClockReader))
            {
                homeButtonSet.AddButton("JobClock Reader", Keys.J, _jobClockReaderImage);
            }
            if (buttons.Contains(Buttons.PocketClock))
            {
                homeButtonSet.AddButton("PocketClock/GPS", Keys.P, _pocketclockImage);
            }
        }
        #endregion

        public override void HandleKeyDown(KeyEventArgs e)
        {
            this.homeButtonSet.HandleKeyDown(e);
        }

        #region Event Handlers

        private void OnButtonPressed(object sender, HomeButtonPressedArgs e)
        {
            // Any index whose value has no case does nothing, and the control stays open.
            switch (_buttons[e.ButtonIndex])
            {
                case Buttons.JobClockReader:
                    // The mode is set before `ContentControlClosed` so the host reads the new
                    // value when it reacts.
                    AppSettings.Instance.ApplicationMode = 2;
                    _delegate.ContentControlClosed(this);
                    break;
                case Buttons.PocketClock:
                    AppSettings.Instance.ApplicationMode = 1;
                    _delegate.ContentControlClosed(this);
                    break;
            }
        }

        private void OnMenuItemExitClick(object sender, System.EventArgs e)
        {
            _delegate.ContentControlExit();
        }

        private void OnMenuItemCheckForUpdateClick(object sender, System.EventArgs e)
        {
            _delegate.ContentControlCheckForUpdate();
        }

        private void OnMenuItemAboutClick(object sender, System.EventArgs e)
        {
            AboutForm.ShowAboutBox();
        }

        #endregion

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The grid and size values set here are defaults; `ShowPage1` replaces them each time
        /// `Start` runs.
        /// </summary>
        private void InitializeComponent()
        {
            this.homeButtonSet = new RalsaTix.Controls.HomeButtonSet();
            this.SuspendLayout();
            // 
            // homeButtonSet
            // 
            this.homeButtonSet.Alignment = System.Drawing.ContentAlignment.TopCenter;
            this.homeButtonSet.BackColor = System.Drawing.SystemColors.Window;
            this.homeButtonSet.BtnHeight = 50;
            this.homeButtonSet.BtnWidth = 160;
            this.homeButtonSet.ColumnCount = 2;
            this.homeButtonSet.Guttr = 8;
            this.homeButtonSet.LeftGuttr = 8;
            this.homeButtonSet.Location = new System.Drawing.Point(45, 7);
            this.homeButtonSet.Name = "homeButtonSet";
            this.homeButtonSet.RowCount = 2;
            this.homeButtonSet.Size = new System.Drawing.Size(150, 150);
            this.homeButtonSet.TabIndex = 1;
            // 
            // MenuPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.homeButtonSet);
            this.Name = "MenuPanel";
            this.Size = new System.Drawing.Size(240, 165);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
