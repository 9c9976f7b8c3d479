using System;
using System.Text.RegularExpressions;

namespace garsaTra.Controls
{
    /// <summary>
    /// Summary description for TimeEntry.
    /// </summary>
    public class TimeEntry : System.Windows.Forms.TextBox
    {
        public event EventHandler ValueUpdated;

        private DateTime? _compareTime = null;
        private DateTime _date = new DateTime ();
        private bool _isStartTime = true;
        private bool _isValidTime = true;
        private DateTime? _value = null;
        private System.Windows.Forms.ToolTip _toolTip = new System.Windows.Forms.ToolTip ();
        private string _title = string.Empty;

        #region Components Intialization

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #endregion

        public TimeEntry () : base ()
        {
            this.Text = string.Empty;
            this.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
        }

        public DateTime? CompareTime
        {
            get
            {
                return _compareTime;
            }
            set
            {
                _compareTime = value;
            }
        }

        public bool IsStartTime
        {
            get
            {
                return _isStartTime;
            }
            set
            {
                _isStartTime = value;
            }
        }

        public bool IsValidTime
        {
            get
            {
                return _isValidTime;
            }
            set
            {
                _isValidTime = value;
            }
        }

        public DateTime Date
        {
            get
            {
                return _date.Date;
            }
            set
            {
                _date = value.Date;
            }
        }
        public TimeSpan Time
        {
            get
            {
                return _value.Value.TimeOfDay;
            }
        }

        public DateTime? Value
        {
            get
            {
                _value = this.ParseValue();
                return _value;
            }
            set
            {
                _value = value;
                if (_value != null)
                {
                    this.Text = string.Format ("{0:" + Common.DateTimeMethods.GetShortTimePattern + "}", this._value);
                }
                else
                {
                    this.Text = string.Empty;
                }
            }
        }

        public DateTime DateTime
        {
            get
            {
                DateTime? parsedValue = this.ParseValue();

                if (parsedValue == null)
                {
                    parsedValue = new DateTime();
                }

                _value = parsedValue;

                return (DateTime)_value;
            }
        }

        public bool IsNull
        {
            get
            {
                return (_value == null);
            }
        }

        public bool IsValid
        {
            get
            {
                return true;
            }
        }

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
            }
        }

        protected override void OnValidating (System.ComponentModel.CancelEventArgs e)
        {
            bool isValid = true;
            System.Text.RegularExpressions.Regex rx = new System.Text.RegularExpressions.Regex (
                @"^((\d{1,2}:\d{0,2}\b)|(\d{1,4}))(pm|am| pm| am|p|a| a| p|\b)",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            if (!rx.IsMatch (this.Text.Trim ()))
            {
                this.SetToolTip (System.Windows.Forms.ToolTipIcon.Error, _title, "Please enter a properly formatted time.");
                isValid = false;
            }
            else
            {
                _value = this.ParseValue ();
            }

            if (_value == null)
            {
                this.SetToolTip (System.Windows.Forms.ToolTipIcon.Error, _title, "Please enter a valid time.");
                isValid = false;
            }

            base.OnValidating (e);

            _isValidTime = isValid;

            if (isValid && this.ValueUpdated != null)
            {
                this.ValueUpdated.Invoke (this, EventArgs.Empty);
            }

        }

        protected override void OnGotFocus (EventArgs e)
        {
            this.SelectAll ();

            base.OnGotFocus (e);
        }

        protected override void OnTextChanged (EventArgs e)
        {
            this.ClearToolTip ();

            base.OnTextChanged (e);
        }

        private void SetToolTip (System.Windows.Forms.ToolTipIcon icon, string title, string message)
        {
            this._toolTip.ToolTipIcon = icon;
            this._toolTip.ToolTipTitle = title;
            this._toolTip.Show (message, this, 2, this.Height + 2, 10000);
        }

        private void ClearToolTip ()
        {
            this._toolTip.Hide (this);
        }

        private DateTime? ParseValue ()
        {
            DateTime? retval = new DateTime ();
            bool hasAmPm = false;
            bool goodFormat = true;

            try
            {
                if (this.Text.Trim ().Length > 0)
                {
                    string _timeEnt = (this.Text.ToUpper ()).Trim ();

                    // Regex removes ALL non-alphanumeric characters:
                    // added 'p' & 'a' so the user doesn't have to type 'pm'
                    // or 'am'. If they just type '5p' we'll understand
                    // what them mean and still check for more than 24 hours.
                    _timeEnt = Regex.Replace (_timeEnt, @"[^0-9:apAP]*", "");

                    int hours = 0;
                    int mins = 0;
                    bool PM = false;

                    int pos = _timeEnt.IndexOf (":", 0);
                    int ampmPos = -1;

                    if (pos == 0)
                    {
                        retval = new DateTime ();
                    }
                    else if (pos != -1)
                    {
                        hours = Convert.ToInt32(_timeEnt.Substring(0, pos));

                        ampmPos = _timeEnt.IndexOf ("A", pos);

                        if (ampmPos == -1)
                        {
                            ampmPos = _timeEnt.IndexOf ("P", pos);
                        }

                        string str = string.Empty;

                        if (ampmPos == -1)
                        {
                            str = _timeEnt.Substring (pos + 1);
                        }
                        else
                        {
                            hasAmPm = true;
                            str = _timeEnt.Substring (pos + 1, ampmPos - pos - 1).Trim ();
                            PM = (_timeEnt.Substring (ampmPos, 1) == "P");
                        }

                        str = str.PadRight (2 - str.Length, '0');

                        mins = Convert.ToInt32(str);
                    }
                    else
                    {
                        // colon might not be there so we need to handle it with out it...
                        pos = _timeEnt.IndexOf ("A");

                        if (pos == -1)
                        {
                            pos = _timeEnt.IndexOf ("P");
                        }

                        if (pos != -1)
                        {
                            hasAmPm = true;
                            PM = (_timeEnt.Substring (pos, 1) == "P");
                            _timeEnt = _timeEnt.Substring (0, pos).Trim ();
                        }

                        switch (_timeEnt.Length)
                        {
                            case 1:
                                hours = Convert.ToInt32 (_timeEnt.Substring (0, 1));
                                mins = 0;
                                break;
                            case 2:
                                // make sure it is not > 24
                                if (Convert.ToInt32 (_timeEnt.Substring (0, 2)) > 24)
                                {
                                    goodFormat = false;
                                }
                                else
                                {
                                    hours = Convert.ToInt32 (_timeEnt.Substring (0, 2));
                                    mins = 0;
                                }
                                break;
                            case 3:
                                hours = Convert.ToInt32 (_timeEnt.Substring (0, 1));
                                mins = Convert.ToInt32 (_timeEnt.Substring (1, 2));
                                break;
                            case 4:
                                hours = Convert.ToInt32 (_timeEnt.Substring (0, 2));
                                mins = Convert.ToInt32 (_timeEnt.Substring (2, 2));
                                break;
                        }
                    }

                    if (hours < 12)
                        if (PM)
                            hours = hours + 12;

                    if (hours == 24 || (hours == 12 && hasAmPm != false && !PM))
                        hours = 0;

                    retval = new DateTime (this._date.Year, this._date.Month, this._date.Day, hours, mins, 0);

                    if (this._compareTime != null)
                    {
                        if (_isStartTime)
                        {
                            if (!hasAmPm)
                            {
                                if (this._compareTime.Value.Hour >= 12 &&
                                    ((DateTime)retval).Hour < 12)
                                {
                                    if (this._compareTime.Value.Day == ((DateTime)retval).Day)
                                    {
                                        retval = ((DateTime)retval).AddHours (12.0);
                                    }
                                }
                            }
                        }
                        else
                        {
                            while ((((TimeSpan?)(retval - this._compareTime.Value)).Value).TotalHours < 0) retval = ((DateTime)retval).AddHours (12.0);
                        }
                    }
                }
            }
            // swallow the exceptions since we are handling another way
            catch (ArgumentOutOfRangeException)
            {
                goodFormat = false;
            }
            catch (FormatException)
            {
            }

            if (!goodFormat)
            {
                retval = null;
            }
            else if (((DateTime)retval).Ticks == 0)
            {
                retval = this._value;
            }

            return retval;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose (bool disposing)
        {
            if (disposing)
            {
                this._toolTip.Dispose ();
            }
            if (disposing && (components != null))
            {
                components.Dispose ();
            }
            base.Dispose (disposing);
        }
    }
}
