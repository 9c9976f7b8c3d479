/*
 * Wraps a WinForms DateTimePicker so its date can be read and set as a nullable value. The Value
 * setter pushes changes down into the inner picker. The inner picker's ValueChanged handler pulls
 * user edits back up through SetValue. The shared updating flag stops each direction from
 * re-triggering the other. Each accepted change raises PropertyChanged for "Value" and then the
 * ValueChanged delegate.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace garsaTra.Controls
{

    public class NullableDateTimePicker : UserControl, INotifyPropertyChanged
    {
        private System.ComponentModel.IContainer components;
        private DateTimePicker dtpDate;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.dtpDate = new System.Windows.Forms.DateTimePicker();
            this.SuspendLayout();
            // dtpDate
            this.dtpDate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dtpDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dtpDate.Location = new System.Drawing.Point(0, 0);
            this.dtpDate.Name = "dtpDate";
            this.dtpDate.Size = new System.Drawing.Size(121, 20);
            this.dtpDate.TabIndex = 0;
            // DateAndTimePicker
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;            
            this.Controls.Add(this.dtpDate);
            this.Name = "DateAndTimePicker";
            this.Size = new Size(121, 21);
            this.ResumeLayout(false);
        }

     

        #region Attributes

        public event PropertyChangedEventHandler PropertyChanged;
        public EventHandler ValueChanged;
        private DateTime? _value;
        /// <summary>
        /// True while either sync direction runs, so dtp_ValueChanged ignores the picker changes
        /// that the Value setter makes itself.
        /// </summary>
        private bool updating = false;


        #endregion
        #region Properties

        void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        void OnValueChagned(EventArgs e)
        {

            if (ValueChanged != null)
            {
                ValueChanged(this, e);
            }
        }
        public DateTime MinDate
        {
            get
            {
                return dtpDate.MinDate;
            }
            set
            {
                if (dtpDate.MinDate != value)
                {
                    dtpDate.MinDate = value;
                }
            }
        }
        public DateTime MaxDate
        {
            get
            {
                return dtpDate.MaxDate;
            }
            set
            {
                if (dtpDate.MaxDate != value)
                {
                    dtpDate.MaxDate = value;
                }
            }
        }
        public DateTime? Value
        {

            get { return _value; }
            set
            {
                // Set before dtpDate is assigned below, so the inner ValueChanged fired by that
                // assignment is ignored.
                updating = true;
                // Null equals null and never equals a date, so assigning the current value again
                // raises no notifications.
                if (value != _value)
                {
                    if (value == null)
                    {
                        // The inner picker cannot show null, so it is parked at MinDate while
                        // _value stays null and the getter still returns null.
                        dtpDate.Value = dtpDate.MinDate;
                    }
                    else
                    {
                        dtpDate.Value = value.Value;
                    }
                    _value = value;
                    NotifyPropertyChanged("Value");
                    OnValueChagned(new EventArgs());
                }
                updating = false;

            }
        }

        #endregion

        #region CTORS
        public NullableDateTimePicker()
        {
            InitializeComponent();
            // Routes user edits on the inner picker into Value through dtp_ValueChanged and
            // SetValue.
            this.dtpDate.ValueChanged += new EventHandler(dtp_ValueChanged);
        }
        #endregion

        #region Methods

        #region Protected Methods
        #endregion
        public string CustomFormat
        {
            get
            {
                return (dtpDate.CustomFormat);
            }
            set
            {
                dtpDate.CustomFormat = value;
            }
        }
        public DateTimePickerFormat Format
        {
            get
            {
                return (dtpDate.Format);
            }
            set
            {
                dtpDate.Format = value;
            }
        }
        void SetValue()
        {
            // Round-trips through the short date string to drop the time of day, so a pick at
            // 14:30 on some day becomes that day at midnight before Value compares it.
            DateTime? v = DateTime.Parse(dtpDate.Value.ToShortDateString());
            Value = v;
        }

        #region Events
        void dtp_ValueChanged(object sender, EventArgs e)
        {
            if (!updating)
            {
                updating = true;
                // The Value setter clears updating on its way out, and the next line clears it
                // again either way.
                SetValue();
                updating = false;
            }
        }
        #endregion

        #region Private Methods

        #endregion
        #endregion
    }
}
