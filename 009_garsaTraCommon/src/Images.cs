using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace garsaTra.Common
{
    /// <summary>
    /// Conversions between images and the bytes stored in the database, resizing, and the colour
    /// squares shown beside coloured entities.
    /// </summary>
    public static class Images
    {
        /// <summary>
        /// Encodes the image in its own format when it came from a JPEG, PNG, GIF or BMP, else as PNG.
        /// </summary>
        public static byte[] ConvertImage(Image image)
        {
            ImageFormat format = new[] { ImageFormat.Jpeg, ImageFormat.Png, ImageFormat.Gif, ImageFormat.Bmp }.FirstOrDefault(f => f.Guid == image.RawFormat.Guid) ?? ImageFormat.Png;
            using (MemoryStream ms = new MemoryStream())
            {
                image.Save(ms, format);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Decodes stored bytes into an image that does not depend on the bytes afterwards.
        /// </summary>
        public static Image ConvertImage(byte[] bytes)
        {
            using (MemoryStream ms = new MemoryStream(bytes))
            using (Image image = Image.FromStream(ms))
            {
                return new Bitmap(image);
            }
        }

        public static Image Resize(Image image, Size size)
        {
            return Resize(image, size.Width, size.Height);
        }

        /// <summary>
        /// Scales the image to fit within width x height, keeping its proportions.
        /// </summary>
        public static Image Resize(Image image, int width, int height)
        {
            double scale = Math.Min((double)width / image.Width, (double)height / image.Height);
            int newWidth = Math.Max(1, (int)Math.Round(image.Width * scale));
            int newHeight = Math.Max(1, (int)Math.Round(image.Height * scale));
            Bitmap resized = new Bitmap(newWidth, newHeight);
            using (Graphics g = Graphics.FromImage(resized))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(image, 0, 0, newWidth, newHeight);
            }
            return resized;
        }

        /// <summary>
        /// A 16 x 16 square of the colour (an ARGB integer) with a grey border, made once per colour and
        /// kept in the caller's cache.
        /// </summary>
        public static Bitmap CreateColoredSquare(Dictionary<int, Bitmap> cache, int color)
        {
            Bitmap square;
            if (!cache.TryGetValue(color, out square))
            {
                square = new Bitmap(16, 16);
                using (Graphics g = Graphics.FromImage(square))
                using (SolidBrush brush = new SolidBrush(Color.FromArgb(color)))
                {
                    g.FillRectangle(brush, 0, 0, 16, 16);
                    g.DrawRectangle(Pens.Gray, 0, 0, 15, 15);
                }
                cache.Add(color, square);
            }
            return square;
        }
    }
}
