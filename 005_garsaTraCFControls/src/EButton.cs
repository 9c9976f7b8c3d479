using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using OpenNETCF.Drawing;
using OpenNETCF.Drawing.Imaging;
using System.Drawing.Imaging;

namespace garsaTra.CF.Controls
{
    /// <summary>
    /// Button with enhanced features including the ability to have text, images...
    /// </summary>
    public class EButton : UserControl
    {
        /// <summary>
        /// Distance of a TopLeft image from the left edge.
        /// </summary>
        private const int ImageMargin = 5;
        private const double imageScaleFactor = .8;
        private OpenNETCF.Drawing.Imaging.IImage _image;
        private bool _alphaEnabled;

        private Bitmap _normalBitmap;
        private Bitmap _pressedBitmap;

        private Pen _pen;
        private int _lineWidth;
        private IContainer components;
        
        /// <summary>
        /// Get or set if the EButton is in a grouped context
        /// </summary>
        public bool IsGrouped { get; set; }

        /// <summary>
        /// Get or set where the image is located on the EButton
        /// </summary>
        public ContentAlignment ImageAlignment { get; set; }

        /// <summary>
        /// Get or set if the border for the EButton is quare or oval
        /// </summary>
        public bool SquareBorder { get; set; }

        /// <summary>
        /// Overridden Text Property to get/set the Text on the EButton
        /// </summary>
        public override string Text { get; set; }

        // Mono's X11 driver cannot create a window whose caption is null, which Text is until a label is set.
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.Caption = cp.Caption ?? "";
                return cp;
            }
        }
        
        /// <summary>
        /// Get or set if the Text should be on the bottom of the control
        /// instead of on the left
        /// </summary>
        public bool TextOnBottom { get; set; }

        /// <summary>
        /// Get or set if the control has been pressed
        /// </summary>
        public bool Pressed { get; set; }

        /// <summary>
        /// Get or set if the Border for the control should be a boldface border
        /// </summary>
        public bool BoldFrame
        {
            get
            {
                return _boldFrame;
            }
            set
            {
                _boldFrame = value;
                SetLineWidth();
                ResetImages();
            }
        }
        private bool _boldFrame;
        
        /// <summary>
        /// Get or set if the control should draw a border.
        /// </summary>
        public bool DrawBorder { get; set; }
        
        /// <summary>
        /// Get or set if the control should draw a line along its bottom edge
        /// </summary>
        public bool DrawLowerLine { get; set; }
        
        /// <summary>
        /// Get or set if the EButton should behave as a PushButton (only changes state once)
        /// </summary>
        public bool PushButtonStyle { get; set; }
        
        /// <summary>
        /// Get or set the color of the Border
        /// </summary>
        public Color BorderColor
        {
            get
            {
                return _borderColor;
            }
            set
            {
                // The pen is rebuilt so the new colour is used, keeping the current line
                // width. The cached bitmaps are not cleared here.
                _borderColor = value;
                _pen = new Pen(_borderColor, (float)_lineWidth);
            }
        }

        /// <summary>
        /// Get or set the color for Filling the control
        /// </summary>
        public Color FillColor { get; set; }

        OpenNETCF.Drawing.Imaging.ImagingFactory factory = new ImagingFactoryClass();
        Color _borderColor = SystemColors.Highlight;

        #region Event Routines

        /// <summary>
        /// initializes a new instance of the EButton class
        /// </summary>
        public EButton()
        {
            InitializeComponent();

            DrawLowerLine = false;
            SetLineWidth();
        }

        /// <summary>
        /// 1 px of border per 96 dpi, twice that for a bold frame. For example, 192 dpi gives 2.
        /// </summary>
        private void SetLineWidth()
        {
            double accurateLineWidth = CurrentAutoScaleDimensions.Height / 96;
            if (BoldFrame)
            {
                accurateLineWidth *= 2;
            }
            _lineWidth = (int)accurateLineWidth;
            _pen = new Pen(_borderColor, (float)_lineWidth);
        }

        /// <summary>
        /// Sets an OpenNETCF.Drawing.Imaging.IImage image for the control
        /// </summary>
        /// <param name="image"></param>
        /// <param name="alphaEnabled"></param>
        public void SetIImage(IImage image, bool alphaEnabled)
        {
            _image = image;
            _alphaEnabled = alphaEnabled;
        }

        /// <summary>
        /// Overriden OnMouseDown event to change the state of
        /// the EButton (Pressed)
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A grouped button always ends up pressed, so tapping it never releases it.
            Pressed = !Pressed;
            if (IsGrouped)
            {
                Pressed = true;
            }
            Invalidate();
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Overriden OnMouseUp event to change the state of the 
        /// EButton (Pressed)
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            // In push style only the down event toggles, so each tap flips the state once.
            // Otherwise down and up both toggle, and the pressed look lasts only while the finger
            // is down.
            if (!this.PushButtonStyle)
            {
                Pressed = !Pressed;
            }
            if (IsGrouped)
            {
                Pressed = true;
            }
            Invalidate();
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Background painting is suppressed; OnPaint draws the whole control
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }


        private void DrawBitmapsOffscreen()
        {
            // Each state bitmap is built only when missing. Both cover the full client size.
            if (_normalBitmap == null)
            {
                _normalBitmap = new Bitmap(this.ClientSize.Width, this.ClientSize.Height);
                Graphics g = Graphics.FromImage(_normalBitmap);
                DrawBackground(g, FillColor);

                if (_image != null)
                {
                    DrawImage(g, _image, FillColor);
                }

                if (Text != null)
                {
                    DrawLabel(g, _image, false);
                }
            }

            if (_pressedBitmap == null)
            {
                _pressedBitmap = new Bitmap(this.ClientSize.Width, this.ClientSize.Height);
                Graphics g = Graphics.FromImage(_pressedBitmap);
                DrawBackground(g, SystemColors.Highlight);

                if (_image != null)
                {
                    DrawImage(g, _image, SystemColors.Highlight);
                }

                if (Text != null)
                {
                    DrawLabel(g, _image, true);
                }
            }
        }

        private void DrawBackground(Graphics graphics, Color fillColor)
        {
            Rectangle rc = new Rectangle(0, 0, this.ClientSize.Width, this.ClientSize.Height);

            // Clears to BackColor first, so the area outside a rounded border shows BackColor.
            graphics.Clear(this.BackColor);

            if (DrawBorder)
            {
                if (SquareBorder)
                {
                    DrawSquareRectangle(graphics, _pen, fillColor, rc);
                }
                else
                {
                    garsaTra.CF.Util.Draw.DrawRoundedRectangle(graphics, _pen, fillColor, rc, _lineWidth);
                }
            }
            else
            {
                using (Brush brush = new SolidBrush(fillColor))
                {
                    graphics.FillRectangle(brush, rc);
                }
            }
        }

        /// <summary>
        /// Method to update the Label shown in the EButton
        /// </summary>
        /// <param name="label">string to shorted to fit in EButton</param>
        public void UpdateLabel(string label)
        {
            // get the label shrunk down
            Graphics g = CreateGraphics();
            // The image size is taken from the current client size, before the width changes
            // below.
            int imageSize = GetImageSize(g);

            Text = label;
            // 16 px of padding scaled by DPI, and none when the label is null.
            int lablelBoundary = (int)(16 * (AutoScaleDimensions.Height / 96)); // 16 pixels for padding 
            if (label == null)
            {
                lablelBoundary = 0;
            }
            SizeF strSize = g.MeasureString(Text, this.Font);
            // Text width plus padding plus image. For example, 60 + 16 + 16 gives 92.
            this.Width = (int)strSize.Width + lablelBoundary + imageSize;

            // The width is capped at the parent width minus 4 scaled px, and the text is shortened
            // to whatever room is left after the image and padding.
            int buttonBoundary = Parent.Width - (int)(4 * (AutoScaleDimensions.Height / 96)); // 4 pixels for padding 
            if (this.Width > buttonBoundary)
            {
                Width = buttonBoundary;
                Text = garsaTra.CF.Util.Draw.FitStringToWidth(g, label, this.Font, Width - imageSize - lablelBoundary);
            }

            // The button is never narrower than it is tall, so a short or empty label still gives
            // a square.
            if (Width < Height)
            {
                Width = Height;
            }

            ResetImages();
            Refresh();
        }

        private int GetImageSize(Graphics graphics)
        {
            if (_image == null)
            {
                return 0;
            }

            if (TextOnBottom)
            {
                SizeF sz = graphics.MeasureString(Text, this.Font);
                // With text below, the text's height is taken off before the 80% scale.
                return (int)(Math.Min(ClientSize.Height - (int)sz.Height, ClientSize.Width) * imageScaleFactor);
            }
            else
            {
                return (int)(Math.Min(ClientSize.Height, ClientSize.Width) * imageScaleFactor);
            }
        }

        private void DrawImage(Graphics g, IImage baseImage, Color fillColor)
        {
            int size = GetImageSize(g);

            // figure out the destination rectanlge to center our image
            int ytop = (ClientSize.Height / 2) - (size / 2);

            if (TextOnBottom)
            {
                // With text below, the image is pinned 5 px from the top.
                ytop = 5 /* padding */;
            }

            Rectangle rect = new Rectangle();
            rect.Y = ytop;
            rect.Height = size;
            rect.Width = size;

            // Only the three Top alignments set X. Any other value leaves X at 0.
            switch (ImageAlignment)
            {
                case ContentAlignment.TopLeft:
                    rect.X = ImageMargin;
                    break;
                case ContentAlignment.TopCenter:
                    rect.X = (ClientSize.Width / 2) - (size / 2);
                    break;
                case ContentAlignment.TopRight:
                    rect.X = ClientSize.Width - size;
                    break;
            }

            IImage maskedImage;
            if (!_alphaEnabled)
            {
                maskedImage = garsaTra.CF.Util.Draw.GetMaskedIImage(baseImage, fillColor);
            }
            else
            {
                maskedImage = baseImage;
            }

            ImageInfo imageInfo;
            maskedImage.GetImageInfo(out imageInfo);
            IBitmapImage newImage;
            factory.CreateBitmapFromImage(maskedImage, (uint)size, (uint)size, imageInfo.PixelFormat, InterpolationHint.InterpolationHintDefault, out newImage);

            IntPtr graphics = g.GetHdc();
            ((IImage)newImage).Draw(graphics, new RECT(rect), null);
            g.ReleaseHdc(graphics);

            // The lower line is drawn only from here, so it appears only on buttons that have an
            // image.
            if (DrawLowerLine)
            {
                g.DrawLine(_pen, 0, ClientSize.Height - 1, ClientSize.Width, ClientSize.Height - 1);
            }
        }

        private void DrawLabel(Graphics graphics, IImage image, bool isPressedImage)
        {
            if (Text == null)
            {
                return;
            }

            Color fontColor = this.ForeColor;
            if (isPressedImage)
            {
                fontColor = SystemColors.HighlightText;
            }

            int imageSize = GetImageSize(graphics);

            string labelText = Text;
            string secondLabelText = null;
            // The first '|' splits the text into two lines, and any later bars stay in the second
            // line. A bar at index 0 does not split.
            if (Text.IndexOf('|') > 0)
            {
                int index = Text.IndexOf('|');
                labelText = Text.Substring(0, index);
                secondLabelText = Text.Substring(index + 1);
            }

            if (secondLabelText == null)
            {
                SizeF strSize = graphics.MeasureString(labelText, this.Font);

                float strY = ((float)this.ClientSize.Height - strSize.Height) / 2;
                if (TextOnBottom)
                {
                    strY = ClientSize.Height - (strSize.Height + 5 /* padding */);
                }
                float strX = 0;
                switch (ImageAlignment)
                {
                    case ContentAlignment.TopLeft:
                        strX = 10 /* padding */ + imageSize;
                        break;
                    case ContentAlignment.TopCenter:
                        strX = ((float)this.ClientSize.Width - strSize.Width) / 2;
                        break;
                    case ContentAlignment.TopRight:
                        strX = Width - (10 /* padding */ + imageSize);
                        break;
                }
                graphics.DrawString(labelText, this.Font, new SolidBrush(fontColor), strX, strY);
            }
            else
            {
                SizeF strSzTop = graphics.MeasureString(labelText, this.Font);
                SizeF strSzBottom = graphics.MeasureString(secondLabelText, this.Font);
                // Both lines are centred as a block that is twice the top line's height.
                float strYTop = ((float)this.ClientSize.Height - (strSzTop.Height * 2)) / 2;
                float strYBottom = strYTop + strSzTop.Height;
                float strXTop = 0;
                float strXBottom = 0;
                switch (ImageAlignment)
                {
                    case ContentAlignment.TopLeft:
                        strXTop = strXBottom = 10 /* padding */ + imageSize;
                        break;
                    case ContentAlignment.TopCenter:
                        strXTop = ((float)this.ClientSize.Width - strSzTop.Width) / 2;
                        strXBottom = ((float)this.ClientSize.Width - strSzBottom.Width) / 2;
                        break;
                    case ContentAlignment.TopRight:
                        strXTop = strXBottom = Width - (10 /* padding */ + imageSize);
                        break;
                }
                graphics.DrawString(labelText, this.Font, new SolidBrush(fontColor), strXTop, strYTop);
                graphics.DrawString(secondLabelText, this.Font, new SolidBrush(fontColor), strXBottom, strYBottom);
            }
        }

        /// <summary>
        /// Draw a filled square rectangle with a border
        /// </summary>
        /// <param name="g">Graphics surface to draw on</param>
        /// <param name="p">Pen for the border</param>
        /// <param name="fillColor">Fill color</param>
        /// <param name="rc">Rectangle to draw</param>
        public static void DrawSquareRectangle(Graphics g, Pen p, Color fillColor, Rectangle rc)
        {
            // DrawRectangle covers width + 1 by height + 1 pixels, so shrinking by 1 keeps the
            // right and bottom edges inside the bitmap.
            rc.Width -= 1;
            rc.Height -= 1;
            Brush b = new SolidBrush(fillColor);
            g.FillRectangle(b, rc);
            g.DrawRectangle(p, rc);
            b.Dispose();
        }

        /// <summary>
        /// Override to OnPaint
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            DrawBitmapsOffscreen();

            Rectangle rc = new Rectangle(0, 0, this.ClientRectangle.Width, this.ClientRectangle.Height);
            System.Drawing.Imaging.ImageAttributes imageAttr = new System.Drawing.Imaging.ImageAttributes();
            if (!Pressed)
            {
                // The cache is cleared on resize, so the bitmap size normally matches the client
                // size.
                e.Graphics.DrawImage(_normalBitmap, rc, 0, 0, _normalBitmap.Width, _normalBitmap.Height, GraphicsUnit.Pixel, imageAttr);
            }
            else
            {
                e.Graphics.DrawImage(_pressedBitmap, rc, 0, 0, _pressedBitmap.Width, _pressedBitmap.Height, GraphicsUnit.Pixel, imageAttr);
            }
        }

        /// <summary>
        /// Reset the Normal and Pressed images that get drawn
        /// to memory to save in performance
        /// </summary>
        public void ResetImages()
        {
            _normalBitmap = null;
            _pressedBitmap = null;
        }

        /// <summary>
        /// Any size change forces both state bitmaps to be redrawn.
        /// </summary>
        private void ImageButton_Resize(object sender, EventArgs e)
        {
            ResetImages();
        }

        #endregion
        /// <summary>
        /// Dispose the Control, release all resources
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ImageButton
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Name = "ImageButton";
            this.Size = new System.Drawing.Size(20, 20);
            this.Resize += new System.EventHandler(this.ImageButton_Resize);
            this.ResumeLayout(false);
        }
    }
}
