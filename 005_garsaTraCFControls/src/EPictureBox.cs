/*
 * User control that paints an imaging-factory IImage through a cached off-screen bitmap. SetIImage
 * stores the image and alpha flag and drops the cache. The next paint rebuilds the bitmap from the
 * image, client width, back colour and alpha flag, then draws it at the top-left corner.
 */
using Resco.Controls.AdvancedList;
using System.Drawing;
using OpenNETCF.Drawing;
using OpenNETCF.Drawing.Imaging;
using garsaTra.CF.Util;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace garsaTra.CF.Controls
{
	public class EPictureBox : UserControl
	{
		private ImagingFactory factory = new ImagingFactoryClass();
		
		private IImage _baseImage;
		private bool _alphaEnabled;
		private Bitmap _bitmap;
		
		public EPictureBox()
		{
		}

		/// <summary>
		/// Skipping the background erase leaves all painting to OnPaint.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// do nothing
		}
		
		public void SetIImage(IImage image, bool alphaEnabled)
		{
			_baseImage = image;
			_alphaEnabled = alphaEnabled;
			
			// Clear out old offscreen bitmap
			_bitmap = null;
		}
		
		private void DrawBitmapOffscreen()
		{
			// Create the alpha-transparent bitmap
			_bitmap = Draw.CreateBitmap(_baseImage, 
			                            this.ClientRectangle.Width, 
			                            this.BackColor,
			                            _alphaEnabled);
		}
		
		protected override void OnPaint(PaintEventArgs e)
		{
			// The bitmap is built once per image. A resize does not rebuild it, because only
			// SetIImage clears the cache.
			if (_bitmap == null)
			{
				DrawBitmapOffscreen();
			}
			
			// Blit the bitmap to the screen
			e.Graphics.DrawImage(_bitmap, 0, 0);
		}
	}
}
