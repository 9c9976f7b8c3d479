namespace garsaTra.Controls
{
    /// <summary>
    /// Summary description for TimeDuraitonBox.
    /// </summary>
    public class TimeDurationBox : System.Windows.Forms.TextBox
    {
        private System.Windows.Forms.ErrorProvider validValue;
        private System.ComponentModel.Container components = null;

        public TimeDurationBox () : base ()
        {
            this.InitializeComponent ();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose (bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose ();
                }
            }
            base.Dispose (disposing);
        }

        public int Value
        {
            get
            {
                return this.ParseValue ();
            }
            set
            {
                this.Text = CommonMethods.FormatMinutes (value);
            }
        }

        /// <summary>
        /// The largest duration in minutes that the box accepts; 0 sets no limit.
        /// </summary>
        public int MaxValue { get; set; }

        private int ParseValue ()
        {
            int result = CommonMethods.StringToInt (this.Text, 0) * 60;
        
            if (this.Text.IndexOf (".") != -1)
                result = System.Convert.ToInt32 (CommonMethods.StringToDouble (this.Text, -1) * 60);
            else if (this.Text.IndexOf (":") != -1)
            {
                int i = this.Text.IndexOf (":");

                if (i > 0)
                    result = CommonMethods.StringToInt (this.Text.Substring (0, i), 0) * 60;

                result += CommonMethods.StringToInt (this.Text.Substring (i + 1), 0);
            }
            else
            {
                int j = this.Text.ToUpper ().IndexOf ("H");
                int h = j;

                if (j > 0)
                    result = CommonMethods.StringToInt (this.Text.Substring (0, j), 0) * 60;

                j = this.Text.ToUpper ().IndexOf ("M");

                if (j > 0)
                    result += CommonMethods.StringToInt (this.Text.Substring (h + 1, j - h - 1), 0);
            }

            return result;
        }

        protected override void OnValidating (System.ComponentModel.CancelEventArgs e)
        {
            System.Text.RegularExpressions.Regex rx = new System.Text.RegularExpressions.Regex (
                @"^((\d+(?=$))|(\d*\.\d*)|(\d+:\d+)|(\d+h\s*\d+m)|(\d+m)|(\d+h))$",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase);

            if (!rx.IsMatch (this.Text.Trim ()))
            {
                this.validValue.SetError (this, "Please enter a properly formated value.");
            }
            else if (this.ParseValue () < 0)
            {
                this.validValue.SetError (this, "The durration must be a positive value.");
            }
            else if (this.MaxValue > 0 && this.ParseValue () > this.MaxValue)
            {
                this.validValue.SetError (this, "The duration must not be more than " + CommonMethods.FormatMinutes (this.MaxValue) + ".");
            }
            else
            {
                this.validValue.SetError (this, "");
            }
        }

        public bool IsValid
        {
            get
            {
                this.OnValidating (null);
                return (this.validValue.GetError (this).Length == 0);
            }
        }

        private void InitializeComponent ()
        {
            this.validValue = new System.Windows.Forms.ErrorProvider ();
        }
    }
}
