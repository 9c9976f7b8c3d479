using System;
using System.Drawing;
using System.Windows.Forms;

using OpenNETCF.Drawing;
using OpenNETCF.Drawing.Imaging;

using garsaTra.CF.Images;
using garsaTra.CF.Util;

namespace RalsaTix.Controls
{
	/// <summary>
	/// Raised once per completed press; e.Button carries which clock button was hit.
	/// </summary>
	public delegate void ClockButtonPressedHandler(object sender, ClockButtonPressedArgs e);

	public class ClockButtonPressedArgs : EventArgs
	{
		public ClockButton Button;

		public ClockButtonPressedArgs(ClockButton b)
		{
			this.Button = b;
		}
	}

	public partial class ClockButtons : UserControl
	{
		#region Fields (6) 

		// Event subscribers
		private ClockButtonPressedHandler _clockButtonPressed;
		// Image resources
		private IImage _imageInNormal;
		private IImage _imageInPressed;
		private IImage _imageOutNormal;
		private IImage _imageOutPressed;
		private int _loadedImageLanguage;
		// Image resource factory
		private OpenNETCF.Drawing.Imaging.ImagingFactory factory = new OpenNETCF.Drawing.Imaging.ImagingFactory();
		// Buffers
		private Bitmap _bitmapNormal;
		private Bitmap _bitmapPressed;
		// pressed button and selected button
		private ClockButton _activeButton;
		private ClockButton _selectedButton;
		#endregion Fields 

		#region Constructors (1) 

		/// <summary>
		/// LoadImages runs before _loadedImageLanguage is set to -1, so the first UpdateLanguage
		/// call always reloads the images and redraws any built buffer, even if the language has
		/// not changed.
		/// </summary>
		public ClockButtons()
		{
			InitializeComponent();

			LoadImages();

			// Both buffers start empty and are filled lazily by OnPaint, which is the first point
			// where Width and Height are reliable.
			_bitmapNormal = null;
			_bitmapPressed = null;

			_activeButton = ClockButton.None;
			_selectedButton = ClockButton.None;

			_loadedImageLanguage = -1;
		} 

		#endregion Constructors 

		#region Events (1) 

		public event ClockButtonPressedHandler ClockButtonPressed
		{
            add { _clockButtonPressed += value; }
            remove { _clockButtonPressed -= value; }
		}

		#endregion Events 

		#region Methods (22) 

		// Public Methods (10) 

		public void Reset()
		{
			_selectedButton = ClockButton.None;
		}

		/// <summary>
		/// Highlight a button and set it up for pressing.
		/// </summary>
		/// <param name="button"></param>
		public void SelectButton(ClockButton button)
		{
			ClearSelected();
			_selectedButton = button;
			DrawSelectedHalo(button);
		}

		/// <summary>
		/// Fires even when nothing is selected, so handlers can receive ClockButton.None here,
		/// unlike PressKey.
		/// </summary>
		public void PressSelectedKey()
		{
			OnClockButtonPressed(new ClockButtonPressedArgs(_selectedButton));
		}

		/// <summary>
		/// A press on ClockButton.None is dropped, so handlers never see None from touch input.
		/// </summary>
		public void PressKey(ClockButton button)
		{
			if (button == ClockButton.None) {
				return;
			}
			OnClockButtonPressed(new ClockButtonPressedArgs(button));
		}

		/// <summary>
		/// Existing buffers are redrawn after a reload with the new language's images, and the
		/// control is repainted.
		/// </summary>
		public void UpdateLanguage()
		{
			// The images were last loaded in the current language, don't
			// bother changing them, otherwise, we forget any work done
			// removing the mask color.
			if (_loadedImageLanguage != AppSettings.Instance.EmployeeLanguage)
			{
				LoadImages();
				if (_bitmapNormal != null) DrawNormalOffscreen();
				if (_bitmapPressed != null) DrawPressedOffscreen();
				Invalidate();
			}
		}

        /// <summary>
        /// Any language code other than 1 or 2 falls through to English and records 0, so
        /// UpdateLanguage keeps reloading while such a code stays set.
        /// </summary>
        private void LoadImages()
        {
			// Load the images in the appropriate language
			switch (AppSettings.Instance.EmployeeLanguage)
			{
				case 1:	// Spanish
					_imageInNormal = ImageStore.FetchImage("ClockInOut.GoNormalSpanish.png", Draw.AlphaEnabled);
					_imageInPressed = ImageStore.FetchImage("ClockInOut.GoPressedSpanish.png", Draw.AlphaEnabled);
					_imageOutNormal = ImageStore.FetchImage("ClockInOut.StopNormalSpanish.png", Draw.AlphaEnabled);
					_imageOutPressed = ImageStore.FetchImage("ClockInOut.StopPressedSpanish.png", Draw.AlphaEnabled);
					_loadedImageLanguage = 1;
					break;
				case 2:	// French
					_imageInNormal = ImageStore.FetchImage("ClockInOut.GoNormalFrench.png", Draw.AlphaEnabled);
					_imageInPressed = ImageStore.FetchImage("ClockInOut.GoPressedFrench.png", Draw.AlphaEnabled);
					_imageOutNormal = ImageStore.FetchImage("ClockInOut.StopNormalFrench.png", Draw.AlphaEnabled);
					_imageOutPressed = ImageStore.FetchImage("ClockInOut.StopPressedFrench.png", Draw.AlphaEnabled);
					_loadedImageLanguage = 2;
					break;
				default:	// English, the default language (0)
					_imageInNormal = ImageStore.FetchImage("ClockInOut.GoNormalEnglish.png", Draw.AlphaEnabled);
					_imageInPressed = ImageStore.FetchImage("ClockInOut.GoPressedEnglish.png", Draw.AlphaEnabled);
					_imageOutNormal = ImageStore.FetchImage("ClockInOut.StopNormalEnglish.png", Draw.AlphaEnabled);
					_imageOutPressed = ImageStore.FetchImage("ClockInOut.StopPressedEnglish.png", Draw.AlphaEnabled);
					_loadedImageLanguage = 0;
					break;
			}
		}

		// Protected Methods (2) 

		protected virtual void OnClockButtonPressed(ClockButtonPressedArgs e)
		{
			ClockButtonPressedHandler handler = _clockButtonPressed;
			if (handler != null)
				handler(this, e);
		}

		protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
		{
			DrawBackground(e.Graphics);
		}

		// Private Methods (10) 

		private void ClearSelected()
		{
			// The saved normal buffer is copied back over the old button, which removes its halo
			// without a full repaint.
			if (_selectedButton != ClockButton.None)
			{
				// Normal image draw
				Rectangle r = GetButtonBounds(_selectedButton);
				Graphics g = this.CreateGraphics();
				g.DrawImage(_bitmapNormal, r, r, GraphicsUnit.Pixel);
			}
		}

        private void DrawBackground(Graphics g)
        {
			g.Clear(this.BackColor);
        }

		/// <summary>
		/// Find out which button the coordinates map to on the control.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		private ClockButton GetButtonAt(int x, int y)
		{
			if (PointInRectangle(x, y, GetButtonBounds(ClockButton.In)))
			{
				return ClockButton.In;
			}
			if (PointInRectangle(x, y, GetButtonBounds(ClockButton.Out)))
			{
				return ClockButton.Out;
			}		
			return ClockButton.None;			
		}

		/// <summary>
		/// Gets the rectangular bounds for a button.
		/// </summary>
		/// <param name="button"></param>
		/// <returns></returns>
		private Rectangle GetButtonBounds(ClockButton button)
		{
			switch (button)
			{
				case ClockButton.In:
					return new Rectangle(0,
										0,
										ClientSize.Height,
										ClientSize.Height);
				case ClockButton.Out:										
					return new Rectangle(Width-ClientSize.Height,
										 0,
										 ClientSize.Height,
										 ClientSize.Height);

			}
			return new Rectangle();
		}
		
		/// <summary>
		/// The image is always scaled to a square the height of the client area, whatever rect is
		/// given. Without alpha, the back color is masked out first.
		/// </summary>
		private void DrawBitmap(Graphics g, IImage baseImage, Rectangle rect)
		{
			IImage maskedImage;

			// Draws an image to a graphics object
			// If we're not in alphaEnabled mode, then draw it masked.

			if(!Draw.AlphaEnabled)
				maskedImage = Draw.GetMaskedIImage(baseImage, this.BackColor);
			else
				maskedImage = baseImage;

			ImageInfo info;
			maskedImage.GetImageInfo(out info);

			IBitmapImage bitmapImage;
			factory.CreateBitmapFromImage(maskedImage, (uint)ClientSize.Height, (uint)ClientSize.Height, info.PixelFormat, 0, out bitmapImage);
			IntPtr hdc = g.GetHdc();
			((IImage)bitmapImage).Draw(hdc, new RECT(rect), (RECT)null);
			g.ReleaseHdc(hdc);
		}

		/// <summary>
		/// The buffer is sized once from the control's size, and later redraws reuse it even if the
		/// control is resized. The button rectangles match GetButtonBounds.
		/// </summary>
		private void DrawNormalOffscreen()
		{
			if (_bitmapNormal == null) {
				_bitmapNormal = new Bitmap(Width, Height);
			}

			Graphics g = Graphics.FromImage(_bitmapNormal);
			DrawBackground(g);
			Rectangle r = new Rectangle(0, 0, ClientSize.Height, ClientSize.Height);
			DrawBitmap(g, _imageInNormal, r);
			r = new Rectangle(Width-ClientSize.Height, 0, ClientSize.Height, ClientSize.Height);
			DrawBitmap(g, _imageOutNormal, r);
		}

		/// <summary>
		/// Same layout as the normal buffer, so the same rectangle can be copied from either buffer
		/// to swap one button's look.
		/// </summary>
		private void DrawPressedOffscreen()
		{
			if (_bitmapPressed == null) {
				_bitmapPressed = new Bitmap(Width, Height);
			}

			Graphics g = Graphics.FromImage(_bitmapPressed);
			DrawBackground(g);
			Rectangle r = new Rectangle(0, 
										0, 
										ClientSize.Height, 
										ClientSize.Height);
			DrawBitmap(g, _imageInPressed, r);
			r = new Rectangle(Width-ClientSize.Height, 
							  0, 
							  ClientSize.Height, 
							  ClientSize.Height);
			DrawBitmap(g, _imageOutPressed, r);
		}

		/// <summary>
		/// Highlight a selected button with a black outline
		/// </summary>
		/// <param name="button"></param>
		private void DrawSelectedHalo(ClockButton button)
		{
			Rectangle r = GetButtonBounds(button);
			Graphics g = this.CreateGraphics();
			r.Width -= 1;
			r.Height -= 1;
			g.DrawRectangle(new Pen(Color.Black), r);
		}

		/// <summary>
		/// Set up a selected button for pressing next.
		/// </summary>
		/// <param name="key"></param>
		public void SelectKeyInDirection(Keys key)
		{
			switch (_selectedButton)
			{
				case ClockButton.None:
					SelectButton(ClockButton.In);
					break;
				case ClockButton.In:
					SelectButton(ClockButton.Out);
					break;
				case ClockButton.Out:
					SelectButton(ClockButton.In);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Return true if (x,y) are within rectangle r.
		/// </summary>
		/// <param name="r"></param>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		public bool PointInRectangle(int x, int y, Rectangle r)
		{
			if ((x >= r.Left && x <= r.Right) &&
				(y > r.Top && y < r.Bottom))
			{
				return true;
			}
			return false;
		}

        /// <summary>
        /// The pressed buffer is built here even though it is not drawn, because OnMouseDown copies
        /// from it and needs it to exist before the first touch.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Draw the buffer.  This allows for the Button's Image to change without
            // redrawing the Bitmap.
            if (_bitmapNormal == null)
            {
                DrawNormalOffscreen();
            }
			e.Graphics.DrawImage(_bitmapNormal, 0, 0);

            if (_bitmapPressed == null)
            {
                DrawPressedOffscreen();
            }

        }

        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
			// The button under the touch is remembered so OnMouseUp can restore that button and
			// check the release point against it.
			_activeButton = GetButtonAt(e.X, e.Y);
			if (_activeButton == ClockButton.None) {
				return;
			}

			Rectangle r = GetButtonBounds(_activeButton);
			Graphics g = CreateGraphics();

			// Show the pressed image in place of the normal one.
			g.DrawImage(_bitmapPressed, r, r, GraphicsUnit.Pixel);
			// Copying from the buffer wipes out the halo, so it is drawn again when the pressed
			// button is the selected one.
			if (_selectedButton == _activeButton) {
				DrawSelectedHalo(_selectedButton);
			}

            base.OnMouseDown(e);
        }

		/// <summary>
		/// A touch that began outside both buttons ends here with no redraw and no event.
		/// </summary>
		protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
		{
			if (_activeButton == ClockButton.None) {
				return;
			}

			Rectangle r = GetButtonBounds(_activeButton);
			Graphics g = CreateGraphics();

			// Show the normal image in place of the pressed one.
			g.DrawImage(_bitmapNormal, r, r, GraphicsUnit.Pixel);
			if (_selectedButton == _activeButton) {
				DrawSelectedHalo(_selectedButton);
			}

			// Fire a key event if the mouse being up is over the same key we went down on.
			ClockButton mouseUpButton = GetButtonAt(e.X, e.Y);
			if (mouseUpButton == _activeButton) {
				PressKey(_activeButton);
			}
			   
			base.OnMouseUp(e);
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
		}

		#endregion Methods 
	}
}
