/*
 * Shows a borderless splash form that fills a progress image over a background image from the top
 * down, with optional message text. The three-argument constructor keeps a clean copy of the
 * splash image, makes the transparency colour see-through, sizes the form to the image and starts
 * a thread whose message loop runs the form. Each Progress call can come from another thread: it
 * draws a fresh frame from the kept background, then uses Invoke to set that frame as
 * BackgroundImage on the form's own thread. EndDisplay closes the form the same way, which ends
 * that message loop.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace garsaTra.Splash
{
    public class GraphicProgressSplash : Form
    {
        #region "Fields"

        /// <summary>
        /// The overlay image; its top slice is drawn over the background in proportion to the
        /// percentage.
        /// </summary>
        private Image _progress = null;
        /// <summary>
        /// The colour treated as see-through, both on the form and when the overlay is drawn.
        /// </summary>
        private Color _transparent = Color.Empty;
        /// <summary>
        /// An untouched copy of the splash image, so each frame starts clean and earlier bars or
        /// text do not build up.
        /// </summary>
        private Image _background = null;
        /// <summary>
        /// A reference to this form, used by Display to run the message loop and by EndDisplay to
        /// close it.
        /// </summary>
        private GraphicProgressSplash _splash = null;

        #endregion

        #region "Constructors"

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The transparent back-colour style is enabled before the designer setup runs, so the
        /// later BackColor of the transparency colour is accepted.
        /// </summary>
        public GraphicProgressSplash()
        {
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            InitializeComponent();
            _splash = this;
        }

        /// <summary>
        /// Runs the parameterless constructor first, then sizes the form to the splash image; the
        /// form's thread is started last, after all properties are set.
        /// </summary>
        public GraphicProgressSplash(Image SplashImage, Image ProgressImage, Color Transparency) : this()
        {
            _progress = ProgressImage;
            _transparent = Transparency;
            _background = (Image)SplashImage.Clone();

            Size = SplashImage.Size;
            Bitmap bm = new Bitmap(SplashImage);
            bm.MakeTransparent(Transparency);
            BackgroundImage = bm;

            // BackColor and TransparencyKey are set to the same colour, so the form's bare areas
            // and the image pixels of that colour are both shown as holes on screen.
            BackColor = Transparency;
            TransparencyKey = Transparency;

            // The form's handle and message loop belong to this new thread, so calls from the
            // creating thread must go through Invoke.
            Thread t = new Thread(new ThreadStart(Display));
            t.Name = "Start Splash Screen";
            t.Priority = ThreadPriority.Normal;
            t.Start();

        }

        #endregion

        #region "Show SPlash Screen"

        /// <summary>
        /// Application.Run blocks this thread until the form closes.
        /// </summary>
        private void Display()
        {
            // Start the form's message loop

            Application.Run(_splash);
        }

        #endregion

        #region "End Splash Screen"

        public void EndDisplay()
        {
            // Close the splash form

            if (_splash != null)
            {
                // Failures while closing are swallowed, so EndDisplay never throws.
                try
                {
                    MethodInvoker mi = new MethodInvoker(_splash.Close);
                    // On the splash thread, or whenever InvokeRequired reports false, Close is
                    // called directly instead of being marshalled.
                    if (_splash.InvokeRequired)
                    {
                        _splash.Invoke(mi);
                    }
                    else
                    {
                        _splash.Close();
                    }
                }
                catch
                {
                }
            }

        
        }

        #endregion

        #region "Update Progress Bar"

        /// <summary>
        /// Draws only the bar: the empty rectangle skips the text-area step and the empty message
        /// skips DrawString.
        /// </summary>
        public void Progress(Int32 ProgressPercent)
        {
            Progress(ProgressPercent, "", new Rectangle(0, 0, 0, 0), null, null);
        }

        public void Progress(Int32 ProgressPercent, String Message, Rectangle TextArea)
        {
            // Uses a 10-point regular sans-serif font in black when no font or brush is given.
            Progress(ProgressPercent, Message, TextArea, new Font(FontFamily.GenericSansSerif, 10, FontStyle.Regular), new SolidBrush(Color.Black));
        }

        public void Progress(Int32 ProgressPercent, String Message, Rectangle TextArea, Font MsgFont, Brush MsgBrush)
        {


            try
            {
                // Configure transparency settings
                ImageAttributes attr = new ImageAttributes();
                // The low and high keys are the same colour, so only pixels of exactly that colour
                // in the overlay are left undrawn and the background shows through them.
                attr.SetColorKey(_transparent, _transparent);

                Image progress = (Image)_background.Clone();

                // Create graphics device

                var graphics = Graphics.FromImage(progress);

                // The all-zero rectangle from the shorter overload counts as empty, so no area is
                // repainted.
                if (!TextArea.IsEmpty)
                {
                    // Clear out the previous text area with background image
                    graphics.DrawImage(_background, TextArea, TextArea, GraphicsUnit.Pixel);
                }

                // Draw progress message

                if (Message.Length > 0)
                {
                    graphics.DrawString(Message, MsgFont, MsgBrush, TextArea);
                }

                // Draw image

                // Calculate the destination and portion of image to show on the destination object
                Rectangle destRect = new Rectangle(0, 0, progress.Width, (Int32)(progress.Height * ((float)ProgressPercent / 100d)));

                // The height scales with the percentage and is truncated by the cast; for example,
                // 50 percent of a 200-pixel image gives 100 rows, and 33 percent gives 66.
                Rectangle bkqRect = new Rectangle(0, 0, _background.Width, (Int32)(_background.Height * ((float)ProgressPercent / 100d)));

                //destPoints will be the location of the destination image to draw.
                Point p1 = new Point(0, 0);
                // The three points are the upper-left, upper-right and lower-left corners of the
                // target, so the slice is drawn at the top without skew.
                Point p2 = new Point(destRect.Width, 0);
                Point p3 = new Point(0, destRect.Height);

                // Draw the progress image over the bakckground
                Point[] destPoints = { p1, p2, p3 };

                // Copies the top slice of the overlay onto the same place in the frame, leaving
                // the rest of the background showing.
                graphics.DrawImage(_progress, destPoints, bkqRect, GraphicsUnit.Pixel, attr);

                // Update the form with the new image

                MethodInvoker update = delegate
                {
                    this.BackgroundImage = progress;

                    //Force form to redraw with new background image

                    this.Invalidate();
                };
                // Invoke waits until the form's thread has swapped the image, so the caller does
                // not continue until the frame is in place.
                if (this.InvokeRequired)
                {
                    this.Invoke(update);
                }
                else
                {
                    update();
                }

            }
            catch (Exception ex)
            {
                // Any drawing or marshalling failure is passed on to the caller.
                throw ex;
            }



        }

        public void Progress(Int32 ProgressPercent, String Message, Rectangle TextArea, Font MsgFont, Brush MsgBrush, Int32 Wait)
        {
            Progress(ProgressPercent, Message, TextArea, MsgFont, MsgBrush);
            // The wait is in milliseconds and blocks the calling thread only after the frame has
            // already been applied.
            Thread.Sleep(Wait);
        }

        public void Progress(Int32 ProgressPercent, String Message, Rectangle TextArea, Int32 Wait)
        {
            Progress(ProgressPercent, Message, TextArea);
            Thread.Sleep(Wait);
        }


        #endregion

        #region "Dispose"

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region "Component Designer generated code"

        /// <summary>
        /// A double-buffered, borderless form, centred and hidden from the taskbar; the
        /// constructor's Size replaces this client size.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // GraphicProgressSplash
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(284, 264);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "GraphicProgressSplash";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);

        }
        #endregion
    }
}
