using System;
using System.Drawing;
using System.Windows.Forms;
using OpenNETCF.Drawing.Imaging;
using OpenNETCF.Runtime.InteropServices.ComTypes;
using garsaTra.CF.Util;

namespace RalsaTix.Controls
{
	public class MaskLabel : UserControl
	{
		#region Private Members

		private System.ComponentModel.IContainer components = null;

		// Images
		private Image _backgroundImage;
		private IImage _maskIcon;

		#endregion

		#region Public Properties

		public int Length { get; set; } 	// PIN length 

		#endregion

		#region Construction

		public MaskLabel()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// MaskLabel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Name = "MaskLabel";
			this.Size = new System.Drawing.Size(20, 20);
			this.ResumeLayout(false);
		}

		#endregion

		#region Initialization Methods

		public void Initialize()
		{
			LoadImages();
		}
		
		private void LoadImages()
		{
			_maskIcon = garsaTra.CF.Images.ImageStore.FetchImage("MaskIcon.png", Draw.AlphaEnabled);
		}

		#endregion

		#region Update / Set Methods

		public void Update(string PIN)
		{
			Length = PIN.Length;
			this.Refresh();
		}

		public void SetBackground(Image backgroundImage)
		{
			_backgroundImage = backgroundImage;
		}

		#endregion

		#region Paint Methods

		OpenNETCF.Drawing.Imaging.ImagingFactory factory = new OpenNETCF.Drawing.Imaging.ImagingFactoryClass();

		private void DrawMaskIcon(Graphics g, Rectangle rect)
		{
			// Determine minimum square dimension as we can only draw squarish 
			// CE UI standard recommends always drawing centered, but minLen just seems useful
			int minLen = Math.Min(ClientSize.Width, ClientSize.Height);

			IImage image;
			if (!Draw.AlphaEnabled)
			{
				image = Draw.GetMaskedIImage(_maskIcon, BackColor);
			}
			else
			{
				image = _maskIcon;
			}
			ImageInfo imageInfo;
			image.GetImageInfo(out imageInfo);
			IBitmapImage mask;
			factory.CreateBitmapFromImage(image, (uint)minLen, (uint)minLen, imageInfo.PixelFormat, InterpolationHint.InterpolationHintDefault, out mask);
			IntPtr dc = g.GetHdc();
			((IImage)mask).Draw(dc, new OpenNETCF.Drawing.Imaging.RECT(rect), null);
			g.ReleaseHdc(dc);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// Paint the background image, if set
			// this doesn't really work well, as the image is horizontally stretched to fill control.
			Rectangle src = new Rectangle(Location.X, Location.Y, ClientSize.Width, ClientSize.Height);
			Rectangle dest = new Rectangle(0, 0, ClientSize.Width, ClientSize.Height);
			if (_backgroundImage != null) 
			{
				e.Graphics.DrawImage(_backgroundImage, dest, src, GraphicsUnit.Pixel);
			}
			else
			{
				e.Graphics.Clear(BackColor);
			}

			// Determine minimum square dimension as we can only draw squarish 
			// CE UI standard recommends always drawing centered, but minLen just seems useful
			int minLen = Math.Min(ClientSize.Width, ClientSize.Height);
			
			// Draw mask for each digit
			if (ClientRectangle.Height < ClientRectangle.Width)
			{
				int drawAreaWidth = Length * minLen;
				if (drawAreaWidth > ClientSize.Width) drawAreaWidth = ClientSize.Width;
				int xPosition = ClientSize.Width / 2 - drawAreaWidth / 2;
				for (int digit = 0; digit < Length; digit++)
				{
					if ((digit + 1) * minLen > ClientSize.Width)
					{
						return;
					}
					
					Rectangle destRect = new Rectangle(xPosition + (minLen * digit), 0, minLen, minLen);
					DrawMaskIcon(e.Graphics, destRect);
				}
			}
			else
			{
				// Draw centered, within available box, but butted up to the left/right ends of available height
				int drawAreaHeight = Length * minLen;
				if (drawAreaHeight > ClientSize.Height) drawAreaHeight = ClientSize.Height;
				int yPosition = ClientSize.Height / 2 - drawAreaHeight / 2;
				for (int digit = 0; digit < Length; digit++)
				{
					if ((digit + 1) * minLen > ClientSize.Height)
					{
						return;
					}

					Rectangle destRect = new Rectangle(0, yPosition + (minLen * digit), minLen, minLen);
					DrawMaskIcon(e.Graphics, destRect);
				}
			}
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		#endregion
	}
}
