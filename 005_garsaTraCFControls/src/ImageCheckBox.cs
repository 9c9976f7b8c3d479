using System;
using System.Drawing;
using System.Windows.Forms;

using OpenNETCF.Drawing.Imaging;
using garsaTra.CF.Images;
using garsaTra.CF.Util;

namespace garsaTra.CF.Controls
{
    /// <summary>
    /// Represents a checkbox
    /// that draws an image for its checked state followed by its text
    /// </summary>
    public partial class ImageCheckBox : UserControl
    {

        /// <summary>
        /// scale of the image relative to the smaller side of the control
        /// </summary>
        private const double imageScaleFactor = .6;

        private IImage _imageChecked;
        private IImage _imageUnchecked;
        private Bitmap _bitmapChecked;
        private Bitmap _bitmapUnchecked;
        private bool _alphaEnabled;

        /// <summary>
        /// Gets or sets the text associated with this control.
        /// </summary>
        public override string Text { get; set; }

        /// <summary>
        /// Gets a value indicating whether the CheckBox is in the checked state.
        /// </summary>
        public bool Checked { get; set; }

        /// <summary>
        /// Pairing is one way: set it on both boxes for radio-button behaviour.
        /// </summary>
        public ImageCheckBox PairedCheckBox { get; set; }

        ImagingFactory factory = new ImagingFactory();

        /// <summary>
        /// Initializes a new instance of the ImageCheckBox class
        /// </summary>
        public ImageCheckBox(bool alphaEnabled)
        {
            InitializeComponent();
            _alphaEnabled = alphaEnabled;
            LoadImages();
        }

        /// <summary>
        /// Loads the appropriate image for checkmark state
        /// </summary>
        private void LoadImages()
        {
            _imageChecked = ImageStore.FetchImage("CheckmarkOn.png", _alphaEnabled);
            _imageUnchecked = ImageStore.FetchImage("CheckmarkOff.png", _alphaEnabled);
        }

        /// <summary>
        /// Raises the MouseDown event.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Clear the partner before checking this box so only one of the pair shows checked.
            // Refresh repaints the partner at once.
            if (PairedCheckBox != null)
            {
                PairedCheckBox.Checked = false;
                PairedCheckBox.Refresh();
            }

            // Pressing only ever sets Checked to true. A checked box stays checked until its
            // partner is pressed.
            Checked = true;
            Invalidate();
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Raises the MouseUp event.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Raises the Click event.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
        }

        /// <summary>
        /// Paints the background of the control.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        /// <summary>
        /// Draws checkmark and checkmark box bitmaps for checkbox control.
        /// </summary>
        private void DrawBitmapsOffscreen()
        {
            // Both state bitmaps are built on the first paint and cached. Resize and ResetImages
            // null them, so they are rebuilt at the current size.
            if (_bitmapUnchecked == null)
            {
                _bitmapUnchecked = new Bitmap(ClientSize.Width, ClientSize.Height);
                Graphics g = Graphics.FromImage(_bitmapUnchecked);

                g.Clear(BackColor);

                if (_imageUnchecked != null)
                {
                    DrawImage(g, _imageUnchecked, this.BackColor);
                }

                // Text starts one pixel right of the image and one pixel from the top. With no
                // image it starts at x = 1.
                g.DrawString(Text, this.Font, new SolidBrush(Color.Black), GetImageSize() + 1, 1);
            }

            if (_bitmapChecked == null)
            {
                _bitmapChecked = new Bitmap(ClientSize.Width, ClientSize.Height);
                Graphics g = Graphics.FromImage(_bitmapChecked);

                g.Clear(BackColor);

                if (_imageChecked != null)
                {
                    DrawImage(g, _imageChecked, this.BackColor);
                }

                g.DrawString(Text, this.Font, new SolidBrush(Color.Black), GetImageSize() + 1, 1);
            }
        }

        /// <summary>
        /// Draws Image to Bitmap.
        /// And if bitmap is in compatible format, transparency is preserved
        /// </summary>
        private void DrawImage(Graphics g, IImage baseImage, Color fillColor)
        {
            int imageSize = GetImageSize();

            Rectangle bounds = new Rectangle();

            // Centres the image vertically. For a 20x20 control with a 12 pixel image, Y = 10 - 6
            // = 4.
            bounds.Y = ClientSize.Height / 2 - imageSize / 2;
            bounds.Height = imageSize;

            bounds.Width = imageSize;
            bounds.X = 1;

            IImage newImage;


            // Without alpha, the image is first masked against the fill colour, which is the back
            // colour.
            if (!_alphaEnabled)
                newImage = Draw.GetMaskedIImage(baseImage, fillColor);
            else
                newImage = baseImage;

            ImageInfo imageInfo;
            newImage.GetImageInfo(out imageInfo);

            IBitmapImage isomething;

            factory.CreateBitmapFromImage(newImage,
                (uint)imageSize,
                (uint)imageSize,
                imageInfo.PixelFormat,
                InterpolationHint.InterpolationHintDefault,
                out isomething);

            // The imaging interface draws to a device context, so the handle is taken from the
            // Graphics and released afterwards.
            IntPtr bitmapHandle = g.GetHdc();
            ((IImage)isomething).Draw(bitmapHandle, new RECT(bounds), null);
            g.ReleaseHdc(bitmapHandle);
        }

        /// <summary>
        /// Gets the size of the image depending on the control's height or width
        /// </summary>
        private int GetImageSize()
        {
            // Returns 0 when the checked image is missing, so the text moves to the left edge.
            if (_imageChecked == null)
                return 0;

            Size containerSize = ClientSize;

            // Uses the smaller side: 20x20 gives 20 * 0.6 = 12, and 100x40 gives 24.
            return (int)(Math.Min(containerSize.Height, ClientSize.Width) * imageScaleFactor);
        }


        /// <summary>
        /// Raises the Paint event.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            DrawBitmapsOffscreen();

            Rectangle drawRect =
                new Rectangle(0, 0, ClientRectangle.Width, ClientRectangle.Height);

            // The source and destination rectangles match, so the cached bitmap is copied one to
            // one without scaling.
            if (!Checked)
                e.Graphics.DrawImage(_bitmapUnchecked, drawRect, drawRect, GraphicsUnit.Pixel);
            else
                e.Graphics.DrawImage(_bitmapChecked, drawRect, drawRect, GraphicsUnit.Pixel);
        }

        /// <summary>
        /// Call this after changing Text, Font or BackColor. It does not repaint; the bitmaps are
        /// rebuilt on the next paint.
        /// </summary>
        public void ResetImages()
        {
            _bitmapUnchecked = null;
            _bitmapChecked = null;
        }

        private void ImageButton_Resize(object sender, EventArgs e)
        {
            //Invalidate checkmarks if control was resized
            _bitmapUnchecked = null;
            _bitmapChecked = null;
        }
    }
}
