/*
 * Defines the settings handed to a notification window, and the borderless window that slides up
 * from the bottom of the work area, waits, then slides back down and closes. PopUpParameters is
 * filled by the caller and read once by the PopUp constructor, which sizes the form to the
 * background image and shows the optional button. Load places the form just below the work area
 * and starts the 50 ms pop timer, which raises it 10 pixels per tick. Once it is fully visible,
 * Pause waits Delay seconds and UnPop lowers it 10 pixels per tick until it is off screen and
 * closes. Clicking the close image or the message cuts this short.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using garsaTra.AddIns;

namespace garsaTra.Notification
{
    internal class PopUpParameters
    {
        Image _BackgroundImage;
        NotificationClicked _Clicked;
        Color _ForeColor = Color.FromKnownColor(KnownColor.ControlText);
        string _Message = string.Empty;
        /// <summary>
        /// Default delay in seconds. PopUp keeps its own default of 10 when the delay passed is
        /// zero or less.
        /// </summary>
        short _Delay = 10;
        string _ButtonText = string.Empty;

        public PopUpParameters()
        { }
        public PopUpParameters(Image BackgroundImage, Color ForeColor, NotificationClicked Clicked, short Delay, string Message, string ButtonText)
        {
            _BackgroundImage = BackgroundImage;
            _ForeColor = ForeColor;
            _Message = Message;
            _Clicked = Clicked;
            _Delay = Delay;
            _ButtonText = ButtonText;
        }

        public string ButtonText
        {
            get { return _ButtonText; }
            set { _ButtonText = value; }
        }

        public Image BackgroundImage
        {
            get { return _BackgroundImage; }
            set { _BackgroundImage = value; }
        }

        public Color ForeColor
        {
            get { return _ForeColor; }
            set { _ForeColor = value; }
        }

        public NotificationClicked Clicked
        {
            get { return _Clicked; }
            set { _Clicked = value; }
        }

        public string Message
        {
            get { return _Message; }
            set { _Message = value; }
        }

        public short Delay
        {
            get { return _Delay; }
            set { _Delay = value; }
        }
    }

    internal class PopUp : System.Windows.Forms.Form
    {
        NotificationClicked _Clicked;

        #region Windows generated code
        private System.Windows.Forms.PictureBox pbClose;
        private System.Windows.Forms.Label lblInformation;
        private System.Windows.Forms.Timer pop;
        private System.Windows.Forms.Timer downPop;
        private System.Windows.Forms.Timer pause;
        private System.Windows.Forms.Button btnNotify;
        private System.ComponentModel.IContainer components;
        #endregion

        /// <summary>
        /// Seconds the form stays fully shown; replaced only by a positive Delay from the
        /// parameters.
        /// </summary>
        short _Delay = 10;

        public PopUp()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Returning true lets the popup appear without taking focus from the window the user is
        /// working in.
        /// </summary>
        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        public PopUp(PopUpParameters pm)
            : this()
        {

            this.BackgroundImage = pm.BackgroundImage;
            // The form takes the size of the background image, so the parameters must carry an
            // image.
            this.Size = pm.BackgroundImage.Size;
            this.lblInformation.ForeColor = pm.ForeColor;
            this.lblInformation.Text = pm.Message;
            _Clicked = pm.Clicked;
            if (pm.Delay > 0)
                _Delay = pm.Delay;
            // An empty button text keeps the button hidden. Otherwise it is shown and centred: on
            // a 150-pixel-wide form the 75-pixel button sits at (150 - 75) / 2 = 37.
            if (pm.ButtonText.Length > 0)
            {
                this.btnNotify.Visible = true;
                this.btnNotify.Text = pm.ButtonText;
                this.btnNotify.Left = (this.Width - this.btnNotify.Width) / 2;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PopUp));
            this.pbClose = new System.Windows.Forms.PictureBox();
            this.lblInformation = new System.Windows.Forms.Label();
            this.pop = new System.Windows.Forms.Timer(this.components);
            this.downPop = new System.Windows.Forms.Timer(this.components);
            this.pause = new System.Windows.Forms.Timer(this.components);
            this.btnNotify = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pbClose)).BeginInit();
            this.SuspendLayout();
            // 
            // pbClose
            // 
            this.pbClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pbClose.BackColor = System.Drawing.Color.Transparent;
            this.pbClose.Image = ((System.Drawing.Image)(resources.GetObject("pbClose.Image")));
            this.pbClose.Location = new System.Drawing.Point(136, 0);
            this.pbClose.Name = "pbClose";
            this.pbClose.Size = new System.Drawing.Size(16, 16);
            this.pbClose.TabIndex = 0;
            this.pbClose.TabStop = false;
            this.pbClose.Click += new System.EventHandler(this.pbClose_Click);
            // 
            // lblInformation
            // 
            this.lblInformation.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblInformation.BackColor = System.Drawing.Color.Transparent;
            this.lblInformation.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInformation.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblInformation.Location = new System.Drawing.Point(8, 40);
            this.lblInformation.Name = "lblInformation";
            this.lblInformation.Size = new System.Drawing.Size(136, 48);
            this.lblInformation.TabIndex = 1;
            this.lblInformation.Text = "Information";
            this.lblInformation.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblInformation.Click += new System.EventHandler(this.lblInformation_Click);
            // 
            // pause
            // 
            this.pause.Interval = 30000;
            // 
            // btnNotify
            // 
            this.btnNotify.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnNotify.Location = new System.Drawing.Point(38, 91);
            this.btnNotify.Name = "btnNotify";
            this.btnNotify.Size = new System.Drawing.Size(75, 20);
            this.btnNotify.TabIndex = 2;
            this.btnNotify.Text = "Notify";
            this.btnNotify.Visible = false;
            // 
            // PopUp
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.CausesValidation = false;
            this.ClientSize = new System.Drawing.Size(150, 115);
            this.ControlBox = false;
            this.Controls.Add(this.btnNotify);
            this.Controls.Add(this.lblInformation);
            this.Controls.Add(this.pbClose);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PopUp";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "PopUp";
            this.Load += new System.EventHandler(this.PopUp_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pbClose)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private void pbClose_Click(object sender, System.EventArgs e)
        {
            this.pop.Stop();
            this.pause.Stop();
            this.UnPop();
        }

        private void PopUp_Load(object sender, System.EventArgs e)
        {
            // The form starts with Top at the work area's height, just below the visible area and
            // 10 pixels in from the right edge.
            Size ScreenSize = System.Windows.Forms.SystemInformation.WorkingArea.Size;
            //Position it off screen
            SetDesktopLocation(ScreenSize.Width - this.Width - 10, ScreenSize.Height);
            this.pop.Enabled = true;
            this.pop.Interval = 50;
            this.pop.Start();
            this.pop.Tick += new EventHandler(this.pop_Tick);
        }

        private void pop_Tick(object sender, System.EventArgs e)
        {
            Size ScreenSize = System.Windows.Forms.SystemInformation.WorkingArea.Size;

            // Rises while Top is at or below the point where the whole form is visible. For
            // example, with a work area 1040 high and a form 115 high, rising continues until Top
            // is below 925.
            if (this.Top >= ScreenSize.Height - this.Size.Height)
            {
                this.Top -= 10;
            }
            else
            {
                this.Pause();
            }
        }
        private void Pause()
        {
            pop.Stop();
            pause.Enabled = true;
            // Converts seconds to milliseconds; a delay of 10 gives an interval of 10000.
            pause.Interval = _Delay * 1000;
            pause.Start();
            pause.Tick += new EventHandler(pause_Tick);
        }

        private void UnPop()
        {
            downPop.Enabled = true;
            downPop.Interval = 50;
            downPop.Start();
            downPop.Tick += new EventHandler(downPop_Tick);
        }

        private void downPop_Tick(object sender, System.EventArgs e)
        {
            Size ScreenSize = System.Windows.Forms.SystemInformation.WorkingArea.Size;

            // Keeps lowering until Top passes the work area's height, so the form is fully off
            // screen before Close ends the ShowDialog call.
            if (this.Top <= ScreenSize.Height)
            {
                this.Top += 10;
            }
            else
            {
                this.downPop.Stop();
                this.Close();
            }
        }

        private void pause_Tick(object sender, System.EventArgs e)
        {
            this.pause.Stop();
            this.UnPop();
        }

        private void lblInformation_Click(object sender, System.EventArgs e)
        {
            NotifyClick();
            // After notifying, closes the same way as the close image: it stops the rise or the
            // wait and starts the descent.
            pbClose_Click(null, null);
        }

        private void btnNotify_Click(object sender, System.EventArgs e)
        {
            NotifyClick();
            pbClose_Click(null, null);
        }

        private void NotifyClick()
        {
            if (_Clicked != null)
            {
                // Runs the callback on a new thread, so the form keeps sliding down instead of
                // waiting for the callback to return.
                System.Threading.Thread t = new System.Threading.Thread(_Clicked.Invoke);
                t.Name = "Notification Clicked";
                t.Priority = ThreadPriority.Normal;
                t.Start();
                t = null;
            }
        }
    }
}
