/*
 * Image and drawing helpers for the Compact Framework built on OpenNETCF imaging. IImage objects
 * are rendered by drawing into a GDI device context taken from a Graphics over a new Bitmap, which
 * is released afterwards; CreateBitmap, GetMaskedIImage and the file overload of ScaleBitmap all
 * follow that pattern. Masking runs GetMaskedIImage into GetMaskedBitmap, which replaces pure
 * green pixels with a background color before converting back to an IImage. Other helpers truncate
 * text with an ellipsis, draw a filled rounded rectangle, convert bitmaps to and from PNG bytes,
 * and shrink images to fit a box while keeping proportions.
 */
using System;
using System.Windows.Forms; // for Form
using System.Drawing; // for Bitmap, Graphics, Color, FromArgb, Brush, SolidFill, Point and
using System.Drawing.Imaging;
using System.IO;
using OpenNETCF.Drawing.Imaging;

namespace garsaTra.CF.Util
{
    public class Draw
    {
        /// <summary>
        /// Always true; when passed as the _alphaEnabled argument of CreateBitmap, masking is
        /// skipped.
        /// </summary>
        public static Boolean AlphaEnabled
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Renders baseImage stretched into a size by size square over backColor, whatever its
        /// aspect ratio. When _alphaEnabled is false, the image first goes through GetMaskedIImage,
        /// so pure green pixels show backColor; otherwise it is drawn as is. The intermediate
        /// bitmap is made at the target size in the image's own pixel format and then drawn through
        /// the HDC.
        /// </summary>
        public static Bitmap CreateBitmap(IImage baseImage, int size, Color backColor, Boolean _alphaEnabled)
        {
            Bitmap bitmap = new Bitmap(size, size); // returned bitmap
            Graphics g = Graphics.FromImage(bitmap); // returned graphic

            // blank it
            g.Clear(backColor);

            ImageInfo baseImageInfo;
            IImage imageWithBackColor;
            if (!_alphaEnabled)
            {
                imageWithBackColor = GetMaskedIImage(baseImage, backColor);
            }
            else
            {
                imageWithBackColor = baseImage;
            }

            imageWithBackColor.GetImageInfo(out baseImageInfo);
            IBitmapImage baseBitmap;
            IImagingFactory factory = new ImagingFactory();
            factory.CreateBitmapFromImage(imageWithBackColor, (uint)size, (uint)size, baseImageInfo.PixelFormat, InterpolationHint.InterpolationHintDefault, out baseBitmap);
            IntPtr baseDC = g.GetHdc();
            ((IImage)baseBitmap).Draw(baseDC, new OpenNETCF.Drawing.Imaging.RECT(0, 0, size, size), null);
            g.ReleaseHdc(baseDC);

            return bitmap;
        }

        /// <summary>
        /// Returns str unchanged only when it is narrower than width, so a string exactly width
        /// wide is still shortened. Otherwise it drops one trailing character at a time, trimming
        /// spaces, until str.Trim() plus "..." fits; if nothing fits, the result is just "...".
        /// </summary>
        public static string FitStringToWidth(Graphics g, string str, Font font, int width)
        {
            SizeF sizef = g.MeasureString(str, font);
            if (sizef.Width < width)
                return str;

            while (str.Length > 0 && g.MeasureString(str.Trim() + "...", font).Width > width)
                str = str.Substring(0, str.Length - 1).Trim();

            return str + "...";
        }

        /// <summary>
        /// Return an IImage with the transparent color masked out
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        public static IImage GetMaskedIImage(IImage image, Color backColor)
        {
            ImageInfo imageInfo;
            image.GetImageInfo(out imageInfo);
            Bitmap bmp = new Bitmap((int)imageInfo.Width, (int)imageInfo.Height);
            Graphics g = Graphics.FromImage(bmp);

            IntPtr imageDC = g.GetHdc();
            image.Draw(imageDC,
                new OpenNETCF.Drawing.Imaging.RECT(0, 0, (int)imageInfo.Width, (int)imageInfo.Height),
                null);
            g.ReleaseHdc(imageDC);

            Bitmap maskedBitmap = GetMaskedBitmap(bmp, backColor);

            return (IImage)ImageUtils.BitmapToIImageBitmap(maskedBitmap);
        }

        /// <summary>
        /// Return a Bitmap with the transparent color masked out
        /// </summary>
        /// <param name="bmp"></param>
        /// <returns></returns>
        public static Bitmap GetMaskedBitmap(Bitmap bmp, Color backColor)
        {
            Bitmap maskedBitmap = new Bitmap(bmp.Width, bmp.Height);
            Graphics g = Graphics.FromImage(maskedBitmap);

            // erase the current contents
            g.Clear(backColor);

            // don't draw the parts of the image with the transparency color
            ImageAttributes imgAttributes = new ImageAttributes();
            // Low and high keys are equal, so only exact RGB 0, 255, 0 pixels are skipped and the
            // cleared backColor shows through there; near-greens are still drawn.
            imgAttributes.SetColorKey(Color.FromArgb(0, 255, 0), Color.FromArgb(0, 255, 0));

            // draw the masked image
            g.DrawImage(
                bmp,
                new Rectangle(0, 0, bmp.Width, bmp.Height),
                0,
                0,
                bmp.Width,
                bmp.Height,
                GraphicsUnit.Pixel,
                imgAttributes);

            return maskedBitmap;
        }

        /// <summary>
        /// Draws a rectangle with rounded corners filled with the back color
        /// </summary>
        /// <param name="g"></param>
        /// <param name="p"></param>
        /// <param name="rc"></param>
        /// <param name="lineWidth"></param>
        public static void DrawRoundedRectangle(Graphics g, Pen p, Color backColor, Rectangle rc, int lineWidth)
        {
            // Corners are fixed 8 by 8 circles whatever the size of rc. The circles are filled and
            // outlined first and then the four edges are drawn; the polygon through the eight
            // points is filled last, so it paints over the parts of the circles that lie inside
            // the box.
            Point[] cornerPolyPoints = new Point[8];
            Size cc = new Size(8, 8);

            //// Make the rectangle smaller so we leave room for the pen to draw
            //// itself around the rect w/o overdrawing into the client area or
            //// stepping outside the control's boundaries.
            rc.Width -= lineWidth;
            rc.Height -= lineWidth;

            // Start with upper left corner
            cornerPolyPoints[0].X = rc.Left + (cc.Width / 2);
            // Each corner is cut by half the corner size: with rc.Left at 10, the top edge starts
            // at x 14.
            cornerPolyPoints[0].Y = rc.Top + lineWidth;

            // Now do upper right corner
            cornerPolyPoints[1].X = rc.Right - (cc.Width / 2);
            cornerPolyPoints[1].Y = rc.Top + lineWidth;

            // Now do upper right
            cornerPolyPoints[2].X = rc.Right;
            cornerPolyPoints[2].Y = rc.Top + (cc.Height / 2);

            // Now do bottom right corner
            cornerPolyPoints[3].X = rc.Right;
            cornerPolyPoints[3].Y = rc.Bottom - (cc.Height / 2);

            // Now do bottom edge
            cornerPolyPoints[4].X = rc.Right - (cc.Width / 2);
            cornerPolyPoints[4].Y = rc.Bottom;

            // Now do bottom left
            cornerPolyPoints[5].X = rc.Left + (cc.Width / 2);
            cornerPolyPoints[5].Y = rc.Bottom;

            // Now do left edge
            cornerPolyPoints[6].X = rc.Left + lineWidth;
            cornerPolyPoints[6].Y = rc.Bottom - (cc.Height / 2);

            // Now do top left
            // Now do left edge
            cornerPolyPoints[7].X = rc.Left + lineWidth;
            cornerPolyPoints[7].Y = rc.Top + (cc.Height / 2);

            Brush b = new SolidBrush(backColor);

            // Fund the area under the arcs - to hide the border
            g.FillEllipse(b, rc.Right - cc.Width - lineWidth / 2, rc.Top, cc.Width, cc.Height);
            g.DrawEllipse(p, rc.Right - cc.Width - lineWidth / 2, rc.Top, cc.Width, cc.Height);

            g.FillEllipse(b, rc.Right - cc.Width - lineWidth / 2, rc.Bottom - cc.Height, cc.Width, cc.Height);
            g.DrawEllipse(p, rc.Right - cc.Width - lineWidth / 2, rc.Bottom - cc.Height, cc.Width, cc.Height);

            g.FillEllipse(b, rc.Left + lineWidth / 2, rc.Bottom - cc.Height, cc.Width, cc.Height);
            g.DrawEllipse(p, rc.Left + lineWidth / 2, rc.Bottom - cc.Height, cc.Width, cc.Height);

            g.FillEllipse(b, rc.Left + lineWidth / 2, rc.Top, cc.Width, cc.Height);
            g.DrawEllipse(p, rc.Left + lineWidth / 2, rc.Top, cc.Width, cc.Height);

            // Top
            g.DrawLine(p, rc.Left + cc.Width / 2, rc.Top + lineWidth / 2, rc.Right - cc.Width / 2, rc.Top + lineWidth / 2);

            // Right
            g.DrawLine(p, rc.Right + lineWidth / 2, rc.Top + cc.Height / 2, rc.Right + lineWidth / 2, rc.Bottom - cc.Height / 2);

            // Bottom
            g.DrawLine(p, rc.Right - cc.Width / 2, rc.Bottom + lineWidth / 2, rc.Left + cc.Width / 2, rc.Bottom + lineWidth / 2);

            // Left
            g.DrawLine(p, rc.Left + lineWidth / 2, rc.Bottom - cc.Height / 2 + lineWidth / 2, rc.Left + lineWidth / 2, rc.Top + cc.Height / 2);

            //// Just fill the middle part of the rectangle
            g.FillPolygon(b, cornerPolyPoints);
            // Only the brush made here is disposed; the pen stays with the caller.
            b.Dispose();
        }

        /// <summary>
        /// Always encodes as PNG, whatever the bitmap came from; ToArray returns the full stream
        /// contents, replacing the array allocated just before.
        /// </summary>
        public static byte[] GetByteArrayFromBitmap(Bitmap TheBMP)
        {
            MemoryStream strm = new MemoryStream();
            TheBMP.Save(strm, System.Drawing.Imaging.ImageFormat.Png);

            Byte[] TheByteArray = new Byte[strm.Length];
            TheByteArray = strm.ToArray();

            return TheByteArray;
        }

        /// <summary>
        /// Copies the bytes into a new stream and rewinds it to 0, because the Bitmap constructor
        /// reads from the current position, which after the write sits at the end.
        /// </summary>
        public static Bitmap GetBitmapFromByteArray(Byte[] BMPArray)
        {
            MemoryStream buff = new MemoryStream();
            buff.Write(BMPArray, 0, BMPArray.Length);
            buff.Position = 0;
            return new Bitmap(buff);
        }

        /// <summary>
        /// Shrinks to fit inside maxWidth by maxHeight, keeping proportions, width first and then
        /// height; it never enlarges. Example: 400x1000 into 320x240 gives 320x800 after the width
        /// step, then a ratio of 0.3 gives 96x240. Sizes are truncated toward zero.
        /// </summary>
        public static Bitmap ScaleBitmap(Bitmap bitmap, int maxWidth, int maxHeight) {
            int newWidth = bitmap.Width;
            int newHeight = bitmap.Height;

            if (newWidth > maxWidth) {
                double ratio = (double)maxWidth / (double)newWidth;

                newWidth = maxWidth;
                newHeight = (int)(newHeight * ratio);
            }

            if (newHeight > maxHeight) {
                double ratio = (double)maxHeight / (double)newHeight;

                newHeight = maxHeight;
                newWidth = (int)(newWidth * ratio);
            }

            Bitmap newBitmap = new Bitmap(newWidth, newHeight);
            Graphics g = Graphics.FromImage(newBitmap);
            // The whole source is drawn stretched into the target size.
            g.DrawImage(bitmap, new Rectangle(0, 0, newWidth, newHeight), new Rectangle(0, 0, bitmap.Width, bitmap.Height), GraphicsUnit.Pixel);

            return newBitmap;
        }

        /// <summary>
        /// Uses the same fitting as the Bitmap overload, but decodes the file through the imaging
        /// factory and resizes it with CreateBitmapFromImage before drawing it into a bitmap of the
        /// final size; 800x600 into 320x240 uses a ratio of 0.4 and becomes 320x240.
        /// </summary>
        public static Bitmap ScaleBitmap(String filename, int maxWidth, int maxHeight) {
            ImagingFactory factory = new ImagingFactory();
            IImage image;
            factory.CreateImageFromFile(filename, out image);

            ImageInfo imageInfo;
            image.GetImageInfo(out imageInfo);

            int newWidth = (int)imageInfo.Width;
            int newHeight = (int)imageInfo.Height;

            if (newWidth > maxWidth) {
                double ratio = (double)maxWidth / (double)newWidth;

                newWidth = maxWidth;
                newHeight = (int)(newHeight * ratio);
            }

            if (newHeight > maxHeight) {
                double ratio = (double)maxHeight / (double)newHeight;

                newHeight = maxHeight;
                newWidth = (int)(newWidth * ratio);
            }

            Bitmap bitmap = new Bitmap(newWidth, newHeight);
            Graphics g = Graphics.FromImage(bitmap);
            IBitmapImage resizedImage;
            factory.CreateBitmapFromImage(image, (uint)newWidth, (uint)newHeight, imageInfo.PixelFormat, InterpolationHint.InterpolationHintDefault, out resizedImage);
            IntPtr imageDC = g.GetHdc();
            ((IImage)resizedImage).Draw(imageDC, new OpenNETCF.Drawing.Imaging.RECT(0, 0, bitmap.Width, bitmap.Height), null);
            g.ReleaseHdc(imageDC);

            return bitmap;
        }
    }
}
