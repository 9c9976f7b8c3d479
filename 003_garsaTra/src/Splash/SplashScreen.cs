using System;
using System.Threading;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using garsaTra.Resources;
using garsaTra.Resources.PNG;

namespace garsaTra.Splash
{
    public class SplashScreen : Form
    {
        #region Private Delegate

        /// <summary>
        /// These delegate types let the calls be sent to the thread that owns the target form.
        /// </summary>
        private delegate void BringFront();
        private delegate Form GetForm();
        private delegate void SetStepHandler(string step);

        #endregion

        #region internal Catagories

        // Synchronize the process
        private static bool _Loaded;
        /// <summary>
        /// The one instance shared by all static members; each Display replaces it.
        /// </summary>
        private static SplashScreen _SplashScreen;

        #endregion

        #region private Fields

        /// <summary>
        /// The last step name; the bar only moves when the name changes.
        /// </summary>
        private string _Step = string.Empty;
        private System.Windows.Forms.Form _FormToFront;
        /// <summary>
        /// The image the Paint handler stretches over the whole form.
        /// </summary>
        private Image _background;

        private System.Windows.Forms.ProgressBar progress;
        private System.Windows.Forms.Label lblCopyright;
        private System.Windows.Forms.Label lblVersion;
        private System.Windows.Forms.PictureBox uiLogoPictureBox;
        private System.ComponentModel.Container components = null;

        #endregion

        #region Constructors

        /// <summary>
        /// Scales the background by the screen DPI over 96; for example, a 320x160 image at 144 DPI
        /// gives a factor of 1.5 and a 480x240 form, and Ceiling rounds any fraction up.
        /// </summary>
        public SplashScreen(int totalSteps, string title, Icon appIcon, Image background, float ScreenDPI)
        {
            InitializeComponent();
            // Paint does the drawing instead of BackgroundImage, so a null background leaves the
            // plain form.
            Paint += new PaintEventHandler(SplashScreen_Paint);

            if (background != null)
            {
                _background = background;
                Size = new System.Drawing.Size(Convert.ToInt32(Math.Ceiling((double)(background.Size.Width * (ScreenDPI / 96f)))), Convert.ToInt32(Math.Ceiling((double)(background.Size.Height * (ScreenDPI / 96f)))));
                BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            }

            Text = title;
            this.Icon = appIcon;

            // Get the Version
            System.Version version = System.Reflection.Assembly.GetEntryAssembly().GetName().Version;
            this.lblVersion.Text = string.Format("{0}.{1}", version.Major, version.Minor);

            // Each distinct step adds one, so totalSteps is the number of different step names
            // expected.
            progress.Maximum = totalSteps;

            // Get Copyright Info

            string copyright = ((System.Reflection.AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(System.Reflection.Assembly.GetEntryAssembly(), typeof(System.Reflection.AssemblyCopyrightAttribute))).Copyright;

            this.lblCopyright.Text = copyright;
            this.uiLogoPictureBox.Image = Resource.GetImage(PNG.ProductName_NO_TAG);

        }

        /// <summary>
        /// Draws a Bitmap copy of the background stretched to the current form size.
        /// </summary>
        void SplashScreen_Paint(object sender, PaintEventArgs e)
        {
            if (_background == null)
                return;

            Bitmap bit = new Bitmap(_background);

            e.Graphics.DrawImage(bit, new RectangleF(0, 0, this.Width, this.Height));
        }

        /// <summary>
        /// Passes a null background to the chained constructor so it skips sizing there; the size
        /// is then set here with the same DPI scaling.
        /// </summary>
        public SplashScreen(int totalSteps, string title, Icon appIcon, Image background, string otherText, Point transparencyColorLocation, Point locationToDisplayText, float ScreenDPI)
            : this(totalSteps, title, appIcon, null, ScreenDPI)
        {
            Size = new System.Drawing.Size(Convert.ToInt32(Math.Ceiling((double)(background.Size.Width * (ScreenDPI / 96f)))), Convert.ToInt32(Math.Ceiling((double)(background.Size.Height * (ScreenDPI / 96f)))));

            // An X of -1 means no transparency; the Display overloads pass (0,0), which reads the
            // top-left pixel.
            if (transparencyColorLocation.X != -1)
            {
                //A transparent color is specified which means that the background should be made transparent

                Bitmap bm = new Bitmap(background);
                // The point is read from the unscaled image, so it must lie inside the
                // background's own pixel bounds.
                Color transparentColor = bm.GetPixel(transparencyColorLocation.X, transparencyColorLocation.Y);
                bm.MakeTransparent(transparentColor);
                _background = bm;
                // Using the same colour for BackColor and TransparencyKey makes both the bare form
                // and the matching image pixels see-through.
                BackColor = transparentColor;
                TransparencyKey = transparentColor;
            }
            else
            {
                _background = background;
            }

            BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
        }

        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Set the step that the program is working on

        /// <summary>
        /// Repeating the same step name leaves the bar as it is.
        /// </summary>
        public void SetStep(string step)
        {
            // Going past Maximum throws, and the catch ignores it; for example, with 3 total
            // steps, a fourth distinct step leaves the bar full and leaves _Step unchanged,
            // because the assignment is skipped.
            try
            {
                if (_Step != step)
                    progress.Value += 1;

                _Step = step;
            }
            catch
            {
                //eat it, nothing to do about it
            }
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// The Activated and Closing handlers are wired here; Activated drives the static loaded
        /// flag.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblCopyright = new System.Windows.Forms.Label();
            this.progress = new System.Windows.Forms.ProgressBar();
            this.lblVersion = new System.Windows.Forms.Label();
            this.uiLogoPictureBox = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.uiLogoPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // lblCopyright
            // 
            this.lblCopyright.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblCopyright.AutoSize = true;
            this.lblCopyright.BackColor = System.Drawing.Color.Transparent;
            this.lblCopyright.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblCopyright.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.lblCopyright.Location = new System.Drawing.Point(11, 138);
            this.lblCopyright.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblCopyright.Name = "lblCopyright";
            this.lblCopyright.Size = new System.Drawing.Size(159, 13);
            this.lblCopyright.TabIndex = 5;
            this.lblCopyright.Text = "Copyright © {0} MitaTo, Inc.";
            // 
            // progress
            // 
            this.progress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.progress.Location = new System.Drawing.Point(14, 121);
            this.progress.Margin = new System.Windows.Forms.Padding(2);
            this.progress.Name = "progress";
            this.progress.Size = new System.Drawing.Size(292, 15);
            this.progress.TabIndex = 7;
            // 
            // lblVersion
            // 
            this.lblVersion.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lblVersion.BackColor = System.Drawing.Color.Transparent;
            this.lblVersion.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblVersion.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this.lblVersion.Location = new System.Drawing.Point(232, 138);
            this.lblVersion.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(74, 13);
            this.lblVersion.TabIndex = 8;
            this.lblVersion.Text = "4.2";
            this.lblVersion.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // uiLogoPictureBox
            // 
            this.uiLogoPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.uiLogoPictureBox.BackColor = System.Drawing.Color.Transparent;
            this.uiLogoPictureBox.Location = new System.Drawing.Point(220, 101);
            this.uiLogoPictureBox.Name = "uiLogoPictureBox";
            this.uiLogoPictureBox.Size = new System.Drawing.Size(86, 15);
            this.uiLogoPictureBox.TabIndex = 9;
            this.uiLogoPictureBox.TabStop = false;
            // 
            // SplashScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(320, 160);
            this.Controls.Add(this.uiLogoPictureBox);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.progress);
            this.Controls.Add(this.lblCopyright);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "SplashScreen";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "SplashScreen";
            this.Activated += new System.EventHandler(this.SplashScreen_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.SplashScreen_Closing);
            ((System.ComponentModel.ISupportInitialize)(this.uiLogoPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        #region Start and stop the Splash Screen
        [Obsolete("The version parameter is no longer used.")]
        public static void Display(string title, Icon appIcon, Image background, string version, int totalSteps, float screenDPI)
        {
            // The version argument is dropped; the null otherText selects the simpler constructor.
            Display(totalSteps, title, appIcon, background, null, new Point(0, 0), new Point(0, 0), screenDPI);
        }

        /// <summary>
        /// This will start the splash screen using the default configuration
        /// </summary>
        /// <param name="totalSteps"></param>
        /// <param name="title"></param>
        /// <param name="appIcon"></param>
        /// <param name="background"></param>
        /// <param name="screenDPI"></param>
        public static void Display(int totalSteps, string title, Icon appIcon, Image background, float screenDPI)
        {
            Display(totalSteps, title, appIcon, background, null, new Point(0, 0), new Point(0, 0), screenDPI);
        }

        /// <summary>
        /// Only a null otherText selects the simpler constructor; any other value, including empty,
        /// uses the transparency constructor.
        /// </summary>
        public static void Display(int totalSteps, string title, Icon appIcon, Image background, string otherText, Point transparencyColorLocation, Point locationToDisplayText, float screenDPI)
        {
            // An earlier instance is disposed, so only the newest splash is used by the static
            // members.
            if (_SplashScreen != null)
            {
                _SplashScreen.Dispose();
                _SplashScreen = null;
            }

            if (otherText == null)
            {
                _SplashScreen = new SplashScreen(totalSteps, title, appIcon, background, screenDPI);
            }
            else
            {
                _SplashScreen = new SplashScreen(totalSteps, title, appIcon, background, otherText, transparencyColorLocation, locationToDisplayText, screenDPI);
            }

            // The new thread owns the form's handle and message loop.
            Thread t = new Thread(new ThreadStart(ShowSplashScreen));
            t.Name = "Start Splash Screen";
            t.Priority = ThreadPriority.Normal;
            t.Start();
        }
        /// <summary>
        /// Blocks the splash thread until the form closes.
        /// </summary>
        private static void ShowSplashScreen()
        {
            Application.Run(_SplashScreen);
        }

        public static void CloseSplash()
        {
            if (_SplashScreen != null)
            {
                // The loop polls every 10 ms, because before the handle exists InvokeRequired is
                // false and the close could not be sent to the owning thread.
                while (!_SplashScreen.IsHandleCreated && !_SplashScreen.IsDisposed)
                {
                    System.Threading.Thread.Sleep(10);
                }
                MethodInvoker mi = new MethodInvoker(_SplashScreen.Close);
                if (_SplashScreen.InvokeRequired)
                {
                    // Invoke waits until the form has closed on its own thread.
                    _SplashScreen.Invoke(mi);
                }
                else
                {
                    _SplashScreen.Close();
                }
            }
        }
        #endregion

        #region Public properties

        public Form FormToBringToFront
        {
            set { _FormToFront = value; }
        }

        /// <summary>
        /// Needs a prior Display, because it writes through the current static instance.
        /// </summary>
        public static Form SetFormToBringToFront
        {
            set
            {
                _SplashScreen.FormToBringToFront = value;
            }
        }

        // Update the step
        public static void UpdateStep(string step)
        {
            //need be sure that the splash screen has displayed fully before trying to get control because
            //on FAST machines, the update can take place before the form has displayed
            while (!_Loaded)
            {
                // The loop polls every 10 ms until Activated has fired, so the form is shown
                // before its controls are touched.
                System.Threading.Thread.Sleep(10);
            }

            SetStepHandler s = new SetStepHandler(_SplashScreen.SetStep);

            // Need to be sure that the form has been shown
            if (_SplashScreen.InvokeRequired)
            {
                // Invoke waits until SetStep has run on the splash thread.
                _SplashScreen.Invoke(s, new object[] { step });
            }
            else
            {
                _SplashScreen.SetStep(step);
            }

            s = null;
        }

        // The activated event tells us that the form has been loaded
        private void SplashScreen_Activated(object sender, EventArgs e)
        {
            // Set from the splash thread; UpdateStep is waiting on this flag.
            _Loaded = true;
        }
        #endregion

        /// <summary>
        /// When closing, bring the specified form in front of all other forms
        /// </summary>
        private void SplashScreen_Closing(object sender, CancelEventArgs e)
        {
            // When the target form belongs to another thread, BeginInvoke queues BringToFront
            // without waiting on that thread while the splash closes.
            if (_FormToFront != null)
            {
                BringFront BF = new BringFront(_FormToFront.BringToFront);
                if (_FormToFront.InvokeRequired)
                {
                    _FormToFront.BeginInvoke(BF);
                }
                else
                {
                    BF.Invoke();
                }
            }

        }
    }
}
