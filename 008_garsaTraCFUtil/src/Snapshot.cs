/*
 * Copies a rectangle of an existing Graphics surface into a new 32-bit bitmap with BitBlt; the
 * caller owns the returned Bitmap and must dispose it.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
 

namespace garsaTra.CF.Util
{
	public class Snapshot
	{
		[DllImport("coredll.dll")]
		public static extern int BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, uint dwRop); 
	
        public static Bitmap Capture(Graphics gx, Rectangle rect)
		{
            Bitmap bmpCap = new Bitmap(rect.Width, rect.Height, System.Drawing.Imaging.PixelFormat.Format32bppRgb);

            Graphics gxCap = Graphics.FromImage(bmpCap);
            IntPtr hdcSrc = gx.GetHdc();

			// The source rectangle's top-left maps to the bitmap's origin, so the result is
			// exactly rect.Width by rect.Height.
			BitBlt(gxCap.GetHdc(), 
                    0, 
                    0, 
                    rect.Width, rect.Height, 
                    hdcSrc, 
                    rect.Left, rect.Top, 
                    0xCC0020); // 0x00CC0020 is the copy source rop code 

			// The device context taken from gx is released here.
			gx.ReleaseHdc(hdcSrc);
			gxCap.Dispose();

			return bmpCap;
		}
	}
}
