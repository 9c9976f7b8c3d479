/*
 * Lets the user pick a date and a time. The constructor loads a starting value into a month
 * calendar and into hour, five-minute and AM/PM list boxes. Save builds a DateTime from these
 * controls, passes it to the delegate when it lies within the bounds, and then closes the form.
 * Closing removes the form from FormStack, and resizing keeps the controls centred.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using garsaTra.CF.Util;

namespace RalsaTix.Forms
{
    public partial class DateTimePickerForm : Form
    {
        #region --- List Item Class ---

        private class ListItem
        {
            public string ListTitle { get; set; }

            public ListItem(string listTitle)
            {
                this.ListTitle = listTitle;
            }
        }

        #endregion

        private DateTimePickerDelegate _delegate;

        private DateTime _minDate;
        private DateTime _maxDate;

        public DateTimePickerForm(DateTimePickerDelegate pickerDelegate, DateTime dateTime, DateTime minDate, DateTime maxDate)
        {
            _minDate = minDate;
            _maxDate = maxDate;

            this.InitializeComponent();

            this.Text = AppSettings.Instance.ApplicationName;

            if (components == null)
            {
                components = new System.ComponentModel.Container();
            }
            components.Add(this.inputPanel);

            _delegate = pickerDelegate;

            // DateTime.MinValue counts as "no value", so the picker starts at the current time.
            if (dateTime == DateTime.MinValue)
            {
                dateTime = DateTime.Now;
            }

            this.monthCalendar.Value = dateTime;

            // Bolding happens only when both bounds are real. With bounds of 1 to 3 March, the
            // loop bolds 1, 2 and 3 March.
            if (minDate != DateTime.MinValue && maxDate != DateTime.MaxValue)
            {
                var datesInRange = new List<DateTime>();
                for (var d = minDate; d <= maxDate; d = d.AddDays(1))
                {
                    datesInRange.Add(d);
                }
                this.monthCalendar.BoldedDates = datesInRange.ToArray();
            }

            if (dateTime.Hour < 12)
            {
                this.listBoxAmPm.SelectedIndex = 0; // AM
            }
            else
            {
                this.listBoxAmPm.SelectedIndex = 1; // PM
            }

            // The hour items run "12","1".."11", so index equals hour mod 12. For 15:00 this
            // selects PM and index 3 ("3"), and for 00:xx it selects AM and index 0 ("12").
            int hourOfDay = dateTime.Hour;
            if (hourOfDay > 11)
            {
                hourOfDay -= 12;
            }
            this.listBoxHour.SelectedIndex = hourOfDay;

            int minute = dateTime.Minute;
            // Integer division rounds down to the five-minute item. Minute 37 gives index 7, which
            // is "35".
            minute = (minute / 5);
            this.listBoxMinute.SelectedIndex = minute;

            this.monthCalendar.MinDate = minDate;
            this.monthCalendar.MaxDate = maxDate;
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            FormStack.Instance.CloseForm(this);
            base.OnClosing(e);
        }

        private void OnMenuItemSaveClick(object sender, EventArgs e)
        {
            var month = this.monthCalendar.Value.Month;
            var day = this.monthCalendar.Value.Day;
            var year = this.monthCalendar.Value.Year;
            // The inverse of the constructor's mapping. Index 0 ("12") gives hour 0 with AM and 12
            // with PM.
            var hour = this.listBoxHour.SelectedIndex;
            if (this.listBoxAmPm.SelectedIndex == 1)
            {
                // PM
                hour += 12;
            }
            var minute = this.listBoxMinute.SelectedIndex * 5;

            var dateTime = new DateTime(year, month, day, hour, minute, 0);
            // A value outside the bounds skips the delegate, but the form still closes.
            if(dateTime >= _minDate && dateTime <= _maxDate)
            {
                _delegate.OnDateTimePicked(this, dateTime);
            }
            this.Close();
        }

        private void OnMenuItemCancelClick(object sender, EventArgs e)
        {
            this.Close();
        }

        private void OnPanelContentResize(object sender, EventArgs e)
        {
            // With the designer sizes of 240x268 and 240x180, the controls land at (0, 44).
            var x = this.panelContent.Width / 2 - this.panelControls.Width / 2;
            var y = this.panelContent.Height / 2 - this.panelControls.Height / 2;
            this.panelControls.Location = new System.Drawing.Point(x, y);
        }
    }
}
