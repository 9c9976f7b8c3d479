using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using OpenNETCF.Drawing.Imaging;
using System.Drawing.Imaging;

namespace garsaTra.CF.Controls
{
    /// <summary>
    /// Button showing an image or text that can be paired with another TriggerButton
    /// </summary>
    public class TriggerButton : UserControl
    {
        /// <summary>
        /// Images take 80% of the shorter client side. For example, a 40x50 button gets a 32 px
        /// image.
        /// </summary>
        private const double imageScaleFactor = .8;
        private IContainer components;
        private bool _alphaEnabled;

        /// <summary>
        /// indicates the trigger button is displaying text only and not an image
        /// </summary>
        public bool TextStyle { get; set; }

        /// <summary>
        /// label is at the top right corner of the button
        /// </summary>
        public bool LabelAtTopRight { get; set; }

        /// <summary>
        /// label is at the bottom left corner of the button
        /// </summary>
        public bool LabelAtBottomLeft { get; set; }

        private IImage m_Picture = null;
        private bool m_Pressed = false;
        private Color m_TransparencyColor = Color.Empty;
        
        /// <summary>
        /// Cached renderings of the two states. Null means the state is rebuilt on the next paint.
        /// ResetImages and a resize clear both.
        /// </summary>
        private Bitmap m_NormalBitmap = null;
        private Bitmap m_PressedBitmap = null;
        private bool m_SimpleBackground;
        /// <summary>
        /// The partner button that is toggled and repainted together with this one.
        /// </summary>
        private TriggerButton m_TriggerButton;


        /// <summary>
        /// Dispose the TriggerButton object.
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

        /// <summary>
        /// Indicates if the label may take the parent's width minus only one paired button
        /// </summary>
        public bool FullScreenWidth { get; set; }
        OpenNETCF.Drawing.Imaging.ImagingFactory factory = new ImagingFactoryClass();

        /// <summary>
        /// Create an instance of the TriggerButton
        /// </summary>
        public TriggerButton()
        {
            InitializeComponent();
            FullScreenWidth = false;
        }

        /// <summary>
        /// Set an internal IImage (OpenNETCF.Drawing.Imaging namespace)
        /// </summary>
        /// <param name="image">IImage to use</param>
        /// <param name="alphaEnabled">true if the IImage has alpha support</param>
        public void SetIImage(IImage image, bool alphaEnabled)
        {
            // The cached bitmaps are not cleared here. The new image shows only after ResetImages
            // or a resize.
            m_Picture = image;
            _alphaEnabled = alphaEnabled;
        }

        /// <summary>
        /// Get or set the Text on the TriggerButton
        /// </summary>
        public string Label
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        /// <summary>
        /// Get or set if the Button is Pressed (Boolean) or Not
        /// </summary>
        public bool Pressed
        {
            get
            {
                return m_Pressed;
            }
            set
            {
                // This only stores the state. The caller must repaint.
                m_Pressed = value;
            }
        }

        /// <summary>
        /// Get or set the Transparency Color (making image transparent)
        /// </summary>
        public Color TransparencyColor
        {
            get
            {
                return m_TransparencyColor;
            }
            set
            {
                m_TransparencyColor = value;
            }
        }

        /// <summary>
        /// Get or se the TriggerButton that attached to this TriggerButton
        /// </summary>
        public TriggerButton PairedButton
        {
            get
            {
                return m_TriggerButton;
            }
            set
            {
                m_TriggerButton = value;
            }
        }

        /// <summary>
        /// Indicates if only the rounded rectangle is drawn, without the
        /// extension towards the paired button
        /// </summary>
        public bool SimpleBackground
        {
            get
            {
                return m_SimpleBackground;
            }
            set
            {
                m_SimpleBackground = value;
            }
        }

        /// <summary>
        /// Invoked when the Mouse is clicked (Down)
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // The partner is toggled first and repainted at once with Refresh, while this button
            // is only invalidated. Down and up each toggle both buttons, so a full tap leaves both
            // in their original state.
            if (m_TriggerButton != null)
            {
                m_TriggerButton.Pressed = !m_TriggerButton.Pressed;
                m_TriggerButton.Refresh();
            }
            m_Pressed = !m_Pressed;
            Invalidate();
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Invoked when the Mouse is released (Up)
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (m_TriggerButton != null)
            {
                m_TriggerButton.Pressed = !m_TriggerButton.Pressed;
                m_TriggerButton.Refresh();
            }

            m_Pressed = !m_Pressed;

            Invalidate();
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Invoked when the Control has been selected or tapped
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
        }

        /// <summary>
        /// Background painting is suppressed; OnPaint draws the whole control
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        /// <summary>
        /// Set the Label of this TriggerButton
        /// </summary>
        /// <param name="label"></param>
        public void UpdateLabel(string label)
        {
            // get the label shrunk down
            Graphics g = CreateGraphics();
            // PairedButton must be set before this call, because it is used without a null check.
            // A leading space is added when the partner sits bottom-left.
            if (PairedButton.LabelAtBottomLeft)
                label = " " + label;
            Text = label;
            // 8 px of padding, scaled by the AutoScaleDimensions height over 96.
            int min = (int)(8 * (AutoScaleDimensions.Height / 96)); // 8 pixels for padding 
            SizeF strSize = g.MeasureString(Text, Font);
            Width = (int)strSize.Width + min;
            // By default the label leaves room for two partner widths, and FullScreenWidth leaves
            // room for one. For example, a parent of 240, a partner of 40 and padding of 8 give
            // 152, or 192 with FullScreenWidth.
            int boundary = Parent.Width - (PairedButton.Width * 2) - min;
            if (this.FullScreenWidth)
            {
                boundary = Parent.Width - (PairedButton.Width) - min;
            }
            if (this.Width > boundary)
            {
                Width = boundary;
                Text = garsaTra.CF.Util.Draw.FitStringToWidth(g, label, Font, Width);
            }
            if (m_TriggerButton != null)
            {
                // A button left of its partner is moved so that its right edge ends one scaled
                // pixel inside the partner (2 px at 192 dpi), which makes the two shapes overlap
                // and join.
                if (Location.X < m_TriggerButton.Location.X)
                {
                    int newX = m_TriggerButton.Location.X - Width + (int)(CurrentAutoScaleDimensions.Width / 96);
                    Location = new Point(newX, Location.Y);
                }
            }
            // The size or text has changed, so both cached bitmaps must be rebuilt.
            ResetImages();
            Refresh();
        }

        /// <summary>
        /// Only missing bitmaps are built. Text style draws the text 3 px from the left and 1 px
        /// below centre: black on white for normal, white on Highlight for pressed.
        /// </summary>
        private void drawBitmapsOffscreen()
        {
            if (TextStyle)
            {
                if (m_NormalBitmap == null)
                {
                    m_NormalBitmap = new Bitmap(ClientSize.Width, ClientSize.Height);
                    Graphics g = Graphics.FromImage(m_NormalBitmap);
                    DrawBackground(g, Color.White);
                    SizeF strSize = g.MeasureString(this.Text, this.Font);
                    float strX = 3;
                    float strY = (this.ClientSize.Height / 2) - (strSize.Height / 2.0f) + 1;
                    g.DrawString(Text, Font, new SolidBrush(Color.Black), strX, strY);
                }
                if (m_PressedBitmap == null)
                {
                    m_PressedBitmap = new Bitmap(ClientSize.Width, ClientSize.Height);
                    Graphics g = Graphics.FromImage(m_PressedBitmap);
                    DrawBackground(g, SystemColors.Highlight);
                    SizeF strSize = g.MeasureString(Text, Font);
                    float strX = 3;
                    float strY = (this.ClientSize.Height / 2) - (strSize.Height / 2.0f) + 1;
                    g.DrawString(Text, Font, new SolidBrush(Color.White), strX, strY);
                }
            }
            else
            {
                if (m_NormalBitmap == null)
                {
                    m_NormalBitmap = new Bitmap(ClientSize.Width, ClientSize.Height);
                    Graphics g = Graphics.FromImage(m_NormalBitmap);
                    DrawBackground(g, Color.White);

                    if (m_Picture != null)
                        drawImage(g, m_Picture, Color.White);
                }
                if (m_PressedBitmap == null)
                {
                    m_PressedBitmap = new Bitmap(ClientSize.Width, ClientSize.Height);
                    Graphics g = Graphics.FromImage(m_PressedBitmap);
                    DrawBackground(g, SystemColors.Highlight);
                    if (m_Picture != null)
                        drawImage(g, m_Picture, SystemColors.Highlight);
                }
            }
        }

        private void DrawBackground(Graphics graphics, Color backgroundColor)
        {
            // The whole rectangle is filled with SystemColors.Control first, so the corners
            // outside the rounded shape take that colour.
            Rectangle rc = new Rectangle(0, 0, Width, Height); 
            Brush b = new SolidBrush(SystemColors.Control);
            graphics.FillRectangle(b, rc);

            if (TextStyle)
                DrawRoundedRectangleText(graphics, backgroundColor, rc, new Size(14, 14));
            else
                DrawRoundedRectangle(graphics, backgroundColor, rc, new Size(14, 14));
        }

        private void drawImage(Graphics g, IImage baseImage, Color backColor)
        {
            // Centred square of size x size.
            int size = (int)(Math.Min(ClientSize.Height, ClientSize.Width) * imageScaleFactor);
            // figure out the destination rectanlge to center our image
            Rectangle rect = new Rectangle();
            rect.X = (ClientSize.Width / 2) - (size / 2);
            rect.Width = size;
            rect.Y = (ClientSize.Height / 2) - (size / 2);
            rect.Height = size;

            IImage maskedImage;
            // Images without alpha go through GetMaskedIImage with the colour of the state being
            // drawn. Alpha images are drawn as they are.
            if (!_alphaEnabled)
            {
                maskedImage = garsaTra.CF.Util.Draw.GetMaskedIImage(baseImage, backColor);
            }
            else
            {
                maskedImage = baseImage;
            }

            ImageInfo imageInfo;
            maskedImage.GetImageInfo(out imageInfo);
            IBitmapImage newImage;
            // Scaled to size x size in the source's pixel format.
            factory.CreateBitmapFromImage(maskedImage, (uint)size, (uint)size, imageInfo.PixelFormat, InterpolationHint.InterpolationHintDefault, out newImage);

            // IImage draws through the HDC. ReleaseHdc must follow before g is used again.
            IntPtr graphics = g.GetHdc();
            ((IImage)newImage).Draw(graphics, new RECT(rect), null);
            g.ReleaseHdc(graphics);
        }

        /// <summary>
        /// Draw a rounded rectangle in rc
        /// </summary>
        /// <param name="g">Graphics surface to draw on</param>
        /// <param name="backColor">Color of the background</param>
        /// <param name="rc">Rectangle to draw the rounded rectangle</param>
        /// <param name="size">Size</param>
        public void DrawRoundedRectangle(Graphics g, Color backColor, Rectangle rc, Size size)
        {
            // 1 px at 96 dpi, 2 px at 192 dpi.
            int lineWidth = (int)(CurrentAutoScaleDimensions.Height / 96);
            Pen p = new Pen(Color.Black, lineWidth);
            Brush b = new SolidBrush(backColor);

            garsaTra.CF.Util.Draw.DrawRoundedRectangle(g, p, backColor, rc, lineWidth);

            if (m_SimpleBackground)
            {
                return;
            }

            // A fill block is laid over the corner facing the partner, which squares it off so the
            // button joins the partner. The straight border is then redrawn across it.
            if (LabelAtTopRight)
            {
                Rectangle rw = new Rectangle(rc.Right - size.Width, rc.Top, size.Width,
                    PairedButton.Height - lineWidth);
                g.FillRectangle(b, rw);
                // Offsetting by lineWidth / 2 keeps the pen centred on the same row as the rounded
                // border.
                g.DrawLine(p, rc.Right - size.Width, rc.Top + lineWidth / 2, rc.Right, rc.Top + lineWidth / 2);
            }
            else if (LabelAtBottomLeft)
            {
                Rectangle rw = new Rectangle(rc.Left, rc.Bottom - (PairedButton.Height) + lineWidth, size.Width,
                    PairedButton.Height - lineWidth);
                g.FillRectangle(b, rw);
                g.DrawLine(p, rc.Left, rc.Bottom - lineWidth + lineWidth / 2, rc.Left + size.Width, rc.Bottom - lineWidth + lineWidth / 2);
            }
        }

        /// <summary>
        /// Create a rounded corner rectangle behind the text
        /// </summary>
        /// <param name="g">Graphics object on which to draw this rectangle</param>
        /// <param name="backColor">Background color</param>
        /// <param name="rc">Rectangle</param>
        /// <param name="size">Size of the rectangle (text size)</param>
        public void DrawRoundedRectangleText(Graphics g, Color backColor, Rectangle rc, Size size)
        {
            int lineWidth = (int)(CurrentAutoScaleDimensions.Height / 96);
            Pen p = new Pen(Color.Black, lineWidth);
            Brush b = new SolidBrush(backColor);

            garsaTra.CF.Util.Draw.DrawRoundedRectangle(g, p, backColor, rc, lineWidth);
            // In text style, the right corners are squared when the partner sits bottom-left,
            // otherwise the left corners. The fill spans the full height, so both the top and
            // bottom lines are redrawn.
            if (PairedButton.LabelAtBottomLeft)
            {
                Rectangle rw = new Rectangle(rc.Right - size.Width, rc.Top, size.Width,
                    Height);
                g.FillRectangle(b, rw);
                g.DrawLine(p, rc.Right - size.Width, rc.Top + lineWidth / 2, rc.Right, rc.Top + lineWidth / 2);
                g.DrawLine(p, rc.Right - size.Width, rc.Bottom - lineWidth + lineWidth / 2, rc.Right, rc.Bottom - lineWidth + lineWidth / 2);
            }
            else
            {
                Rectangle rw = new Rectangle(rc.Left, rc.Top, size.Width,
                    Height);
                g.FillRectangle(b, rw);
                g.DrawLine(p, rc.Left, rc.Top + lineWidth / 2, rc.Left + size.Width, rc.Top  + lineWidth / 2);
                g.DrawLine(p, rc.Left, rc.Bottom - lineWidth + lineWidth / 2, rc.Left + size.Width, rc.Bottom - lineWidth + lineWidth / 2);
            }
        }

        /// <summary>
        /// Override of OnPaint to draw the Control
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The caches are rebuilt lazily here and reused by later paints.
            drawBitmapsOffscreen();

            Rectangle rc = new Rectangle(0, 0, ClientRectangle.Width, ClientRectangle.Height);
            System.Drawing.Imaging.ImageAttributes imageAttr = new System.Drawing.Imaging.ImageAttributes();
            if (!m_Pressed)
            {
                e.Graphics.DrawImage(m_NormalBitmap, rc, 0, 0, rc.Width, rc.Height, GraphicsUnit.Pixel, imageAttr);
            }
            else
            {
                e.Graphics.DrawImage(m_PressedBitmap, rc, 0, 0, rc.Width, rc.Height, GraphicsUnit.Pixel, imageAttr);
            }
        }

        /// <summary>
        /// Reset the internal images that are used to draw this control
        /// </summary>
        public void ResetImages()
        {
            m_NormalBitmap = null;
            m_PressedBitmap = null;
        }

        /// <summary>
        /// A new size makes the cached bitmaps the wrong size.
        /// </summary>
        private void ImageButton_Resize(object sender, EventArgs e)
        {
            m_NormalBitmap = null;
            m_PressedBitmap = null;
        }

    }

}
