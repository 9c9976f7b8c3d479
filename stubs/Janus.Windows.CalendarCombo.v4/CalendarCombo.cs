// Stand-in for Janus Systems' CalendarCombo v4: a date/time entry box, here a DateTimePicker whose format
// and spin buttons follow DateFormat, CustomFormat and EditStyle.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Janus.Windows.CalendarCombo
{
    public enum DateFormat { Short, Time, Custom }
    public enum EditStyle { DropDownCalendar, Free, Buttons, Spin }
    public enum VisualStyle { Office2003, Office2007, VS2005 }

    /// <summary>Settings of the drop-down month calendar (the picker shows its own calendar).</summary>
    public class DropDownCalendarSettings
    {
        public DateTime FirstMonth { get; set; }
        public VisualStyle VisualStyle { get; set; }
        public Point Location { get; set; }
        public string Name { get; set; }
        public Size Size { get; set; }
        public int TabIndex { get; set; }
    }

    public class CalendarCombo : DateTimePicker
    {
        private DateFormat _dateFormat;
        private EditStyle _editStyle;

        public CalendarCombo()
        {
            DropDownCalendar = new DropDownCalendarSettings();
            ShowDropDown = true;
            DateFormat = DateFormat.Short;
        }

        public DropDownCalendarSettings DropDownCalendar { get; private set; }

        public DateFormat DateFormat
        {
            get { return _dateFormat; }
            set
            {
                _dateFormat = value;
                Format = value == DateFormat.Custom ? DateTimePickerFormat.Custom : value == DateFormat.Time ? DateTimePickerFormat.Time : DateTimePickerFormat.Short;
            }
        }

        /// <summary>Spin and Buttons edit with up/down buttons; the others drop a calendar down.</summary>
        public EditStyle EditStyle
        {
            get { return _editStyle; }
            set
            {
                _editStyle = value;
                ShowUpDown = value == EditStyle.Spin || value == EditStyle.Buttons;
            }
        }

        public bool ShowDropDown { get; set; }
    }
}
