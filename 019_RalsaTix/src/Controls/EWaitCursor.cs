/*
 * Shows a four-frame waiting animation in a small user control. The constructor fetches four PNG
 * images and starts at frame 0, which paints only the back color. Start creates a timer whose tick
 * advances the frame through 1 to 4 and repaints; Stop disables it. OnPaint renders each frame
 * once into a cached offscreen bitmap, scaled by the imaging factory, and copies that bitmap to
 * the screen on later paints.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using OpenNETCF.Drawing;
using OpenNETCF.Drawing.Imaging;
using garsaTra.CF.Images;
using garsaTra.CF.Util;


namespace RalsaTix.Controls
{
	public class EWaitCursor : System.Windows.Forms.UserControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private OpenNETCF.Drawing.Imaging.ImagingFactory factory = new OpenNETCF.Drawing.Imaging.ImagingFactoryClass();

		/// <summary>
		/// Current frame: 0 paints a blank back color, and 1 to 4 select the matching image and
		/// cached bitmap.
		/// </summary>
		private int    _bitmapNumber;
		private OpenNETCF.Drawing.Imaging.IImage _wait1Image;
		private OpenNETCF.Drawing.Imaging.IImage _wait2Image;
		private OpenNETCF.Drawing.Imaging.IImage _wait3Image;
		private OpenNETCF.Drawing.Imaging.IImage _wait4Image;
		/// <summary>
		/// Offscreen renderings of the four frames, each created on the first paint of its frame
		/// and reused afterwards, so each keeps the client size it was first drawn at.
		/// </summary>
		private Bitmap _bitmapWait1;
		private Bitmap _bitmapWait2;
		private Bitmap _bitmapWait3;
		private Bitmap _bitmapWait4;
		private System.Windows.Forms.Timer _timer;

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
            this.SuspendLayout();
            // 
            // EWaitCursor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Name = "EWaitCursor";
            this.Size = new System.Drawing.Size(48, 48);
            this.ResumeLayout(false);
		}

		public int Length { get; set; }

		public EWaitCursor()
		{
			InitializeComponent();

			LoadImages();
			_bitmapNumber = 0;
		}

		public void Start() {

			// Only one timer is ever created until Stop clears it, so repeated Start calls do
			// nothing.
			if (_timer == null) {
				_timer = new System.Windows.Forms.Timer();
				_timer.Interval = 2000;
				_timer.Tick += new EventHandler(_timer_Tick);
				_timer.Enabled = true;
			}
		}

		private void _timer_Tick(object sender, EventArgs e) {
			// Set the animation frame
			updateAnimation();
		}

		public void Stop() {

			// _bitmapNumber is left as it is, so the control keeps showing the last frame rather
			// than going blank.
			if (_timer != null) {
				_timer.Enabled = false;
				_timer = null;
			}
		}

		// Load animation images
		private void LoadImages() {

			_wait1Image = ImageStore.FetchImage("Wait.Wait1.png", Draw.AlphaEnabled);
			_wait2Image = ImageStore.FetchImage("Wait.Wait2.png", Draw.AlphaEnabled);
			_wait3Image = ImageStore.FetchImage("Wait.Wait3.png", Draw.AlphaEnabled);
			_wait4Image = ImageStore.FetchImage("Wait.Wait4.png", Draw.AlphaEnabled);
		}

		private void updateAnimation() {

			// Step
			_bitmapNumber++;
			// Cycles 1, 2, 3, 4, 1 and so on; starting from the initial 0, the first tick, two
			// seconds after Start, shows frame 1.
			if (_bitmapNumber > 4) {
				_bitmapNumber = 1;
			}

			// Trigger repaint
			this.Refresh();
		}

        /// <summary>
        /// The bitmap is passed by ref so a newly created bitmap is stored back into its field;
        /// once set, it is never redrawn.
        /// </summary>
        private void DrawBitmapOffscreen(ref Bitmap bitmap, ref IImage image)
        {
            if (bitmap == null)
            {
                bitmap = new Bitmap(ClientSize.Width, ClientSize.Height);
                Graphics g = Graphics.FromImage(bitmap);
                g.Clear(BackColor);
                DrawImage(g, image, BackColor);
            }
        }



        private void DrawImage(Graphics g, IImage baseImage, Color fillColor)
        {
            // The image is drawn as a square with the control's width as its side, centered
            // vertically and one pixel in; at the default 48×48 size, Y = 24 - 24 = 0 and the
            // square is 48×48 at X = 1.
            int Size = Bounds.Width;
            Rectangle WidgetRect = new Rectangle();
            WidgetRect.Y = ClientSize.Height / 2 - Size / 2;
            WidgetRect.Height = Size;
            WidgetRect.Width = Size;
            WidgetRect.X = 1;
            IBitmapImage widgetBitmap;
            ImageInfo info;
            baseImage.GetImageInfo(out info);
            factory.CreateBitmapFromImage(baseImage, (uint)Size, (uint)Size, info.PixelFormat, InterpolationHint.InterpolationHintDefault, out widgetBitmap);
            // The imaging bitmap draws through a device context, so the HDC is taken from the
            // Graphics and released right after.
            IntPtr hGraphics = g.GetHdc();
            ((IImage)widgetBitmap).Draw(hGraphics, new RECT(WidgetRect), null);
            g.ReleaseHdc(hGraphics);
        }

		protected override void OnPaint(PaintEventArgs e) {

			Rectangle r = new Rectangle(0, 0, this.ClientRectangle.Width, this.ClientRectangle.Height);

			switch (_bitmapNumber) {

				case 0:

					e.Graphics.Clear(BackColor);
					break;

				case 1:

					DrawBitmapOffscreen(ref _bitmapWait1, ref _wait1Image);
					e.Graphics.DrawImage(_bitmapWait1, r, r, GraphicsUnit.Pixel);
					break;

				case 2:

					DrawBitmapOffscreen(ref _bitmapWait2, ref _wait2Image);
					e.Graphics.DrawImage(_bitmapWait2, r, r, GraphicsUnit.Pixel);
					break;

				case 3:

					DrawBitmapOffscreen(ref _bitmapWait3, ref _wait3Image);
					e.Graphics.DrawImage(_bitmapWait3, r, r, GraphicsUnit.Pixel);
					break;

				case 4:

					DrawBitmapOffscreen(ref _bitmapWait4, ref _wait4Image);
					e.Graphics.DrawImage(_bitmapWait4, r, r, GraphicsUnit.Pixel);
					break;
			}

		}

		/// <summary>
		/// Skips the base background fill, because OnPaint clears or covers the client area itself.
		/// </summary>
		protected override void OnPaintBackground (PaintEventArgs e) {

			// **nothing**
		}

	}
}
