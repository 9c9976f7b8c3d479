/*
 * Lets the user confirm the device clock, or step through screens to pick a date, hour, minute,
 * AM/PM and time zone, then applies them. The chosen date and time live in five separate int
 * fields that Value combines, while _screenId picks which panel is visible and which items fill
 * the shared main menu. Start must run before any other method, because SetScreen writes into
 * _mainMenu and UpdateTimeZone reads _timeZones. Done applies the time zone and then the system
 * time and returns to the verify screen. Yes records the acknowledgement, hides the control and
 * tells the delegate it closed.
 */
using System;
using System.Windows.Forms;
using Resco.Controls.NumericUpDown;
using OpenNETCF.WindowsCE;
using garsaTra.CF.Util;
using garsaTra.CF.Images;

namespace RalsaTix.Controls
{
    public partial class ChooseTimeWizard : ContentControl
    {
        /// <summary>
        /// The screen ids must stay consecutive in wizard order, because MoveNext and MovePrevious
        /// step through them by adding or subtracting one.
        /// </summary>
        public const int SCREEN_VERIFY = 1;
        public const int SCREEN_DATE = 2;
        public const int SCREEN_TIME = 3;
        public const int SCREEN_AMPM = 4;
        public const int SCREEN_TIMEZONE = 5;

        public const string Id = "B85ED3E2-4F5C-491d-9AC3-2352A77765D1";
        public override string GetId() { return Id; }

        public int CurrentScreenId { get { return _screenId; } }

        /// <summary>
        /// Seconds are always zero, and _hour is kept in 0–23 whatever the display format. An
        /// out-of-range field would make this constructor throw.
        /// </summary>
        public DateTime Value { get { return new DateTime(_year, _month, _day, _hour, _minute, 0); } }
        int _hour;
        int _minute;
        int _year;
        int _month;
        int _day;

        ContentControlDelegate _delegate;
        MainMenu _mainMenu;
        TimeZoneCollection _timeZones;
        /// <summary>
        /// Position in _timeZones of the zone shown on the verify and time zone screens. The spin
        /// handlers wrap it to stay within the collection.
        /// </summary>
        int _timeZoneIndex;

        MenuItem _menuItemYes;
        MenuItem _menuItemNo;
        MenuItem _menuItemBack;
        MenuItem _menuItemDone;
        MenuItem _menuItemNext;

        int _screenId;

        public ChooseTimeWizard()
        {
            InitializeComponent();
            // load resources
            pictureVerify.SetIImage(ImageStore.FetchImage("SessionUnsent.png", Draw.AlphaEnabled), Draw.AlphaEnabled);
            // create menus
            _menuItemYes = new MenuItem();
            _menuItemYes.Text = "Yes";
            _menuItemYes.Click += new EventHandler(OnMenuItemYesClick);
            _menuItemNo = new MenuItem();
            _menuItemNo.Text = "No";
            _menuItemNo.Click += new EventHandler(OnMenuItemNoClick);
            _menuItemBack = new MenuItem();
            _menuItemBack.Text = "Back";
            _menuItemBack.Click += new EventHandler(OnMenuItemBackClick);
            _menuItemNext = new MenuItem();
            _menuItemNext.Text = "Next";
            _menuItemNext.Click += new EventHandler(OnMenuItemNextClick);
            _menuItemDone = new MenuItem();
            _menuItemDone.Text = "Done";
            _menuItemDone.Click += new EventHandler(OnMenuItemDoneClick);
        }

        /// <summary>
        /// Fills the date and time fields from the current clock and selects the matching system
        /// time zone before showing the verify screen.
        /// </summary>
        public override void Start(MainMenu mainMenu, ContentControlDelegate contentDelegate)
        {
            _mainMenu = mainMenu;
            _delegate = contentDelegate;
            // start date time
            _hour = DateTime.Now.Hour;
            _minute = DateTime.Now.Minute;
            _year = DateTime.Now.Year;
            _month = DateTime.Now.Month;
            _day = DateTime.Now.Day;
            monthCalendar.Value = DateTime.Now;
            // start timzone information
            _timeZones = new TimeZoneCollection();
            _timeZones.Initialize();
            _timeZoneIndex = 0;
            TimeZoneInformation currTimeZone = new TimeZoneInformation();
            OpenNETCF.WindowsCE.DateTimeHelper.GetTimeZoneInformation(ref currTimeZone);
            // A zone matches only when both its standard name and its bias equal the current
            // zone's. If none matches, the index stays at 0, the first zone.
            for (int i = 0; i < _timeZones.Count; i++)
            {
                TimeZoneInformation info = _timeZones[i] as TimeZoneInformation;
                string standardName = "";
                // If reading StandardName throws, the name stays empty, so that entry can match
                // only a current zone whose name is also empty.
                try { standardName = info.StandardName; }
                catch (Exception) { }
                if (currTimeZone.StandardName == standardName && currTimeZone.Bias == info.Bias)
                {
                    _timeZoneIndex = i;
                    break;
                }
            }
            // update control text
            UpdateHour();
            UpdateMinute();
            UpdateAmPm();
            // start wizard
            SetScreen(SCREEN_VERIFY);
            // update title
            UpdateTitle();
            // show control
            this.Show();
        }

        /// <summary>
        /// The title follows the screen. The date screen reads the calendar directly, and the time
        /// and AM/PM screens show Value, so the title changes with every spin.
        /// </summary>
        void UpdateTitle()
        {
            switch (_screenId)
            {
                case SCREEN_VERIFY:
                    labelTitle.Text = null;
                    break;

                case SCREEN_DATE:
                    labelTitle.Text = "New Date: " + monthCalendar.Value.ToShortDateString();
                    break;

                case SCREEN_TIME:
                case SCREEN_AMPM:
                    labelTitle.Text = "New Time: " + Value.ToShortTimeString();
                    break;

                case SCREEN_TIMEZONE:
                    labelTitle.Text = "Choose Time Zone";
                    break;
            }
        }

        void UpdateHour()
        {
            string hour;
            // A lone "h" or "H" would be read as a standard format specifier, so a separator and
            // the minute make it a custom pattern, and the text before "|" is kept. For example,
            // _hour 15 gives "3" in 12-hour format and "15" in 24-hour format.
            if (garsaTra.CF.Util.DateTimeHelper.Is12HourFormat())
            {
                hour = String.Format("{0:h|m}", Value);
            }
            else
            {
                hour = String.Format("{0:H|m}", Value);
            }
            labelHour.Text = hour.Substring(0, hour.IndexOf("|"));
            UpdateTitle();
        }

        void UpdateMinute()
        {
            // Pads to two digits, so 5 becomes "05".
            labelMinute.Text = String.Format("{0:00}", _minute);
            UpdateTitle();
        }

        void UpdateAmPm()
        {
            // "tt" gives the culture's AM or PM designator for _hour, so it changes when an hour
            // spin crosses 12.
            labelAmPm.Text = String.Format("{0:tt}", Value);
            UpdateTitle();
        }

        void UpdateTimeZone()
        {
            TimeZoneInformation info = _timeZones[_timeZoneIndex] as TimeZoneInformation;
            // The same display name goes on both the time zone screen and the verify screen.
            labelTZ.Text = labelVerifyTimeZone.Text = info.DisplayName;
        }

        void SetScreen(int id)
        {
            _screenId = id;
            switch (id)
            {
                case SCREEN_VERIFY:
                    // Shows the time held in the fields, which at Start is the current clock time
                    // and after Done is the newly applied time.
                    labelVerifyDateTime.Text = String.Format("{0} on {1}", Value.ToShortTimeString(), Value.ToShortDateString());
                    UpdateTimeZone();
                    panelVerify.Visible = true;
                    panelDate.Visible = false;
                    panelTime.Visible = false;
                    panelAmPm.Visible = false;
                    panelTimeZone.Visible = false;
                    // Each screen clears the shared menu and adds its own two items.
                    _mainMenu.MenuItems.Clear();
                    _mainMenu.MenuItems.Add(_menuItemYes);
                    _mainMenu.MenuItems.Add(_menuItemNo);
                    break;

                case SCREEN_DATE:
                    panelVerify.Visible = false;
                    panelDate.Visible = true;
                    panelTime.Visible = false;
                    panelAmPm.Visible = false;
                    panelTimeZone.Visible = false;
                    _mainMenu.MenuItems.Clear();
                    _mainMenu.MenuItems.Add(_menuItemBack);
                    _mainMenu.MenuItems.Add(_menuItemNext);
                    break;

                case SCREEN_TIME:
                    panelVerify.Visible = false;
                    panelDate.Visible = false;
                    panelTime.Visible = true;
                    panelAmPm.Visible = false;
                    panelTimeZone.Visible = false;
                    _mainMenu.MenuItems.Clear();
                    _mainMenu.MenuItems.Add(_menuItemBack);
                    _mainMenu.MenuItems.Add(_menuItemNext);
                    break;

                case SCREEN_AMPM:
                    // The hour may have changed on the time screen, and UpdateHour does not
                    // refresh the AM/PM label, so it is refreshed here.
                    UpdateAmPm();
                    panelVerify.Visible = false;
                    panelDate.Visible = false;
                    panelTime.Visible = false;
                    panelAmPm.Visible = true;
                    panelTimeZone.Visible = false;
                    _mainMenu.MenuItems.Clear();
                    _mainMenu.MenuItems.Add(_menuItemBack);
                    _mainMenu.MenuItems.Add(_menuItemNext);
                    break;

                case SCREEN_TIMEZONE:
                    panelVerify.Visible = false;
                    panelDate.Visible = false;
                    panelTime.Visible = false;
                    panelAmPm.Visible = false;
                    panelTimeZone.Visible = true;
                    _mainMenu.MenuItems.Clear();
                    _mainMenu.MenuItems.Add(_menuItemBack);
                    _mainMenu.MenuItems.Add(_menuItemDone);
                    break;
            }
            UpdateTitle();
        }

        public void MoveStart()
        {
            SetScreen(SCREEN_DATE);
        }

        public void MoveNext()
        {
            // The screen id stops at the time zone screen. In 24-hour format the AM/PM screen is
            // skipped, so the time screen (3) moves on to 4 and then 5.
            if (_screenId < SCREEN_TIMEZONE)
            {
                _screenId++;
            }
            if (_screenId == SCREEN_AMPM && !garsaTra.CF.Util.DateTimeHelper.Is12HourFormat())
            {
                _screenId++;
            }
            SetScreen(_screenId);
        }

        public void MovePrevious()
        {
            // The screen id stops at the verify screen, and the AM/PM screen is skipped in 24-hour
            // format, so the time zone screen (5) goes back to 3. Back from the date screen
            // returns to verify.
            if (_screenId > SCREEN_VERIFY)
            {
                _screenId--;
            }
            if (_screenId == SCREEN_AMPM && !garsaTra.CF.Util.DateTimeHelper.Is12HourFormat())
            {
                _screenId--;
            }
            SetScreen(_screenId);
        }

        void OnMonthValueChanged(object sender, EventArgs e)
        {
            // Only the date part of the calendar's value is copied. The hour and minute stay with
            // the spin buttons.
            _year = monthCalendar.Value.Year;
            _month = monthCalendar.Value.Month;
            _day = monthCalendar.Value.Day;
            UpdateTitle();
        }

        void OnHourUpSpinChanged(object sender, SpinChangedEventArgs e)
        {
            // The hour wraps from 23 to 0 without changing the day.
            _hour++;
            if (_hour > 23)
            {
                _hour = 0;
            }
            UpdateHour();
        }

        void OnHourDownSpinChanged(object sender, SpinChangedEventArgs e)
        {
            _hour--;
            if (_hour < 0)
            {
                _hour = 23;
            }
            UpdateHour();
        }

        void OnMinuteUpSpinChanged(object sender, SpinChangedEventArgs e)
        {
            // The minute wraps from 59 to 0 without changing the hour.
            _minute++;
            if (_minute > 59)
            {
                _minute = 0;
            }
            UpdateMinute();
        }

        void OnMinuteDownSpinChanged(object sender, SpinChangedEventArgs e)
        {
            _minute--;
            if (_minute < 0)
            {
                _minute = 59;
            }
            UpdateMinute();
        }

        /// <summary>
        /// Both AM/PM buttons are wired to this handler, so either one toggles the period. It
        /// shifts the hour by 12: 9 becomes 21, 21 becomes 9, and 12 becomes 0.
        /// </summary>
        void OnAmPmSpinChanged(object sender, SpinChangedEventArgs e)
        {
            if (_hour >= 12)
            {
                _hour -= 12;
            }
            else
            {
                _hour += 12;
            }
            UpdateAmPm();
        }

        void OnTimeZoneUpSpinChanged(object sender, SpinChangedEventArgs e)
        {
            // The index wraps past the last zone back to the first. The down handler wraps the
            // other way.
            _timeZoneIndex++;
            if (_timeZoneIndex >= _timeZones.Count)
            {
                _timeZoneIndex = 0;
            }
            UpdateTimeZone();
        }

        void OnTimeZoneDownSpinChanged(object sender, SpinChangedEventArgs e)
        {
            _timeZoneIndex--;
            if (_timeZoneIndex < 0)
            {
                _timeZoneIndex = _timeZones.Count - 1;
            }
            UpdateTimeZone();
        }

        void OnMenuItemNextClick(object sender, EventArgs e)
        {
            MoveNext();
        }

        void OnMenuItemBackClick(object sender, EventArgs e)
        {
            MovePrevious();
        }

        void OnMenuItemDoneClick(object sender, EventArgs e)
        {
            // The time zone is set before the system time is written from Value. The wizard then
            // returns to the verify screen so the user can confirm the result.
            TimeZoneInformation info = _timeZones[_timeZoneIndex] as TimeZoneInformation;
            OpenNETCF.WindowsCE.DateTimeHelper.SetTimeZoneInformation(info);
            garsaTra.CF.Util.DateTimeHelper.SystemTime = Value;
            SetScreen(SCREEN_VERIFY);
        }

        void OnMenuItemYesClick(object sender, EventArgs e)
        {
            // The acknowledgement is recorded before the control hides and notifies the delegate.
            AppSettings.Instance.AckedDateTime = true;
            Hide();
            _delegate.ContentControlClosed(this);
        }

        void OnMenuItemNoClick(object sender, EventArgs e)
        {
            // The wizard restarts at the date screen, keeping the values already chosen in the
            // fields.
            SetScreen(SCREEN_DATE);
        }
    }
}
