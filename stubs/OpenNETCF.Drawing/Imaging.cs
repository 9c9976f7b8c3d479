// Stands in for OpenNETCF.Drawing.dll's imaging API (the Windows CE COM imaging library wrapped by OpenNETCF):
// images decoded and drawn with System.Drawing instead of the COM imaging factory.
using System;
using System.Drawing;
using System.IO;
using OpenNETCF.Runtime.InteropServices.ComTypes;

namespace OpenNETCF.Drawing.Imaging
{
    /// <summary>
    /// Images are System.Drawing bitmaps wrapped as GdiImage, and CreateBitmapFromImage reads the
    /// pixels of such an image only.
    /// </summary>
    public enum InterpolationHint
    {
        InterpolationHintDefault
    }

    public struct ImageInfo
    {
        public System.Drawing.Imaging.PixelFormat PixelFormat;
        public uint Width;
        public uint Height;
    }

    /// <summary>A Windows RECT: left, top, right, bottom.</summary>
    public class RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;

        public RECT(int left, int top, int right, int bottom)
        {
            this.left = left;
            this.top = top;
            this.right = right;
            this.bottom = bottom;
        }

        public RECT(Rectangle rect)
            : this(rect.Left, rect.Top, rect.Right, rect.Bottom)
        {
        }

        internal Rectangle ToRectangle()
        {
            return Rectangle.FromLTRB(left, top, right, bottom);
        }
    }

    public interface IImage
    {
        uint GetImageInfo(out ImageInfo info);

        /// <summary>Draws the part srcRect of the image (all of it when null) into dstRect of the device context hdc.</summary>
        uint Draw(IntPtr hdc, RECT dstRect, RECT srcRect);
    }

    public interface IBitmapImage
    {
    }

    public interface IImagingFactory
    {
        uint CreateImageFromStream(IStream stream, out IImage image);

        uint CreateImageFromFile(string filename, out IImage image);

        uint CreateBitmapFromImage(IImage image, uint width, uint height, System.Drawing.Imaging.PixelFormat pixelFormat, InterpolationHint hints, out IBitmapImage bitmap);
    }

    /// <summary>An image held as a System.Drawing bitmap; it is both IImage and IBitmapImage.</summary>
    internal class GdiImage : IImage, IBitmapImage
    {
        public GdiImage(Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public Bitmap Bitmap { get; private set; }

        public uint GetImageInfo(out ImageInfo info)
        {
            info = new ImageInfo();
            info.Width = (uint)Bitmap.Width;
            info.Height = (uint)Bitmap.Height;
            info.PixelFormat = Bitmap.PixelFormat;
            return 0;
        }

        public uint Draw(IntPtr hdc, RECT dstRect, RECT srcRect)
        {
            Rectangle src = srcRect == null ? new Rectangle(0, 0, Bitmap.Width, Bitmap.Height) : srcRect.ToRectangle();
            using (Graphics g = Graphics.FromHdc(hdc))
            {
                g.DrawImage(Bitmap, dstRect.ToRectangle(), src, GraphicsUnit.Pixel);
            }
            return 0;
        }
    }

    public class ImagingFactory : IImagingFactory
    {
        private const uint E_FAIL = 0x80004005;

        public uint CreateImageFromStream(IStream stream, out IImage image)
        {
            image = null;
            StreamOnFile source = stream as StreamOnFile;
            // Only a StreamOnFile over a managed stream is read; any other IStream gives E_FAIL,
            // whereas the COM imaging factory reads any IStream.
            if (source == null || source.Stream == null)
            {
                return E_FAIL;
            }
            // The bitmap keeps its own copy, so that the source stream may be closed.
            MemoryStream copy = new MemoryStream();
            source.Stream.CopyTo(copy);
            copy.Position = 0;
            image = new GdiImage(new Bitmap(copy));
            return 0;
        }

        public uint CreateImageFromFile(string filename, out IImage image)
        {
            using (FileStream fs = File.OpenRead(filename))
            {
                return CreateImageFromStream(new StreamOnFile(fs), out image);
            }
        }

        /// <summary>
        /// The pixel format and the interpolation hint are ignored, and the result is always 32bpp
        /// ARGB, whereas the COM factory makes the bitmap in the format it is asked for; here a
        /// zero width or height takes the image's own.
        /// </summary>
        public uint CreateBitmapFromImage(IImage image, uint width, uint height, System.Drawing.Imaging.PixelFormat pixelFormat, InterpolationHint hints, out IBitmapImage bitmap)
        {
            ImageInfo info;
            image.GetImageInfo(out info);
            if (width == 0)
            {
                width = info.Width;
            }
            if (height == 0)
            {
                height = info.Height;
            }
            Bitmap result = new Bitmap((int)width, (int)height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            Bitmap source = ((GdiImage)image).Bitmap;
            using (Graphics g = Graphics.FromImage(result))
            {
                g.DrawImage(source, new Rectangle(0, 0, (int)width, (int)height), new Rectangle(0, 0, source.Width, source.Height), GraphicsUnit.Pixel);
            }
            bitmap = new GdiImage(result);
            return 0;
        }
    }

    public class ImagingFactoryClass : ImagingFactory
    {
    }

    public static class ImageUtils
    {
        public static IBitmapImage BitmapToIImageBitmap(Bitmap bitmap)
        {
            return new GdiImage(bitmap);
        }
    }
}
