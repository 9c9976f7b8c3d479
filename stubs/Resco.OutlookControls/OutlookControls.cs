// Stand-in for Resco.Controls.OutlookControls (Resco MobileForms): OutlookMonthCalendar over the WinForms
// MonthCalendar and TouchDateTimePicker over the WinForms DateTimePicker; the look properties are kept and the
// colours passed on where WinForms has them.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Resco.Controls.OutlookControls
{
	public enum FillDirection
	{
		Horizontal
	}

	public enum DateTimePickerFormat
	{
		Long,
		Custom
	}

	/// <summary>A calendar background gradient; the WinForms calendar draws none, so it is not kept.</summary>
	public class GradientColor
	{
		public GradientColor(Color startColor, Color endColor, FillDirection fillDirection)
		{
		}
	}

	/// <summary>A month calendar with one selected day, Value; ValueChanged is raised when it changes.</summary>
	public class OutlookMonthCalendar : MonthCalendar
	{
		public OutlookMonthCalendar()
		{
			MaxSelectionCount = 1;
			DateChanged += delegate { OnValueChanged(EventArgs.Empty); };
		}

		public DateTime Value
		{
			get { return SelectionStart; }
			set
			{
				DateTime day = value < MinDate ? MinDate : value > MaxDate ? MaxDate : value;
				SetDate(day);
			}
		}

		public event EventHandler ValueChanged;

		protected virtual void OnValueChanged(EventArgs e)
		{
			if (ValueChanged != null)
				ValueChanged(this, e);
		}

		public new DateTime MinDate
		{
			get { return base.MinDate; }
			set { base.MinDate = value < DateTimePicker.MinimumDateTime ? DateTimePicker.MinimumDateTime : value; }
		}

		public new DateTime MaxDate
		{
			get { return base.MaxDate; }
			set { base.MaxDate = value > DateTimePicker.MaximumDateTime ? DateTimePicker.MaximumDateTime : value; }
		}

		public GradientColor GradientBackColor { get; set; }

		public bool ShowTodayBorder { get; set; }

		public new Color TitleBackColor
		{
			get { return base.TitleBackColor; }
			set { base.TitleBackColor = value; }
		}

		public new Color TitleForeColor
		{
			get { return base.TitleForeColor; }
			set { base.TitleForeColor = value; }
		}

		public int TitleHeight { get; set; }

		public bool TitleVistaStyle { get; set; }

		public Color WeekLettersForeColor { get; set; }
	}

	/// <summary>A date picker whose drop-down calendar state is DropDownVisible.</summary>
	public class TouchDateTimePicker : DateTimePicker
	{
		private bool _dropDownVisible;

		public TouchDateTimePicker()
		{
			DropDown += delegate { _dropDownVisible = true; };
			CloseUp += delegate { _dropDownVisible = false; };
		}

		private DateTimePickerFormat _format = DateTimePickerFormat.Long;

		public new DateTimePickerFormat Format
		{
			get { return _format; }
			set
			{
				_format = value;
				base.Format = value == DateTimePickerFormat.Custom ? System.Windows.Forms.DateTimePickerFormat.Custom : System.Windows.Forms.DateTimePickerFormat.Long;
			}
		}

		public bool DropDownVisible
		{
			get { return _dropDownVisible; }
			set { _dropDownVisible = value; }
		}

		public Color ActualItemForeColor { get; set; }

		public Color BackColorOfCalendar
		{
			get { return CalendarMonthBackground; }
			set { CalendarMonthBackground = value; }
		}

		public Color CalendarColorWindowFrame { get; set; }

		public Size DatePickerSize { get; set; }

		public Color DefaultTextColor
		{
			get { return CalendarForeColor; }
			set { CalendarForeColor = value; }
		}

		public Color InvertedTextColor { get; set; }

		public bool ShowFocus { get; set; }

		public bool ShowNone
		{
			get { return ShowCheckBox; }
			set { ShowCheckBox = value; }
		}

		public Size TimePickerSize { get; set; }

		public string TodayText { get; set; }
	}
}
