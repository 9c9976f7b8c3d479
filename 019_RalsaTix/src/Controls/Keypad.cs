/*
 * Draws a four-row, three-column numeric keypad as a user control. Redraw renders every button and
 * its digit image once into an offscreen bitmap, and OnPaint copies that bitmap to the screen. A
 * mouse press is mapped to a key by splitting the client area into equal cells, and the pressed
 * button is painted over with a pressed image. On release the cell is restored from the offscreen
 * bitmap. Digits and Clear raise KeyPressed on press, and Enter raises it on release. A separate
 * selection, moved by arrow keys through a grid that wraps, is shown as a highlight rectangle and
 * can be fired with PressSelectedKey.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using garsaTra.CF.Util;
using garsaTra.CF.Images;

namespace RalsaTix.Controls
{
    public class Keypad : UserControl
    {
        private IContainer components;

        /// <summary>
        /// One imaging factory is kept for the control's lifetime, and every button and digit image
        /// is scaled to its target size through it before drawing.
        /// </summary>
        private OpenNETCF.Drawing.Imaging.ImagingFactory factory = new OpenNETCF.Drawing.Imaging.ImagingFactoryClass();
        /// <summary>
        /// Digit images are indexed [row, col] in the same layout as the drawn keypad, so the
        /// bottom row holds the images for Clear, Zero and Enter in that order.
        /// </summary>
        private OpenNETCF.Drawing.Imaging.IImage[,] _digits = new OpenNETCF.Drawing.Imaging.IImage[4, 3];

        public Keypad()
        {
            InitializeComponent();

            // Disabled controls receive no mouse input, so taps are ignored until Redraw has built
            // the offscreen bitmap; Redraw turns the control back on when it finishes.
            this.Enabled = false;
            
            // Images are fetched once here and rescaled on every draw, so the same source image
            // serves any control size.
            _digits[0, 0] = ImageStore.FetchImage("Keypad.D1.png", Draw.AlphaEnabled);
            _digits[0, 1] = ImageStore.FetchImage("Keypad.D2.png", Draw.AlphaEnabled);
            _digits[0, 2] = ImageStore.FetchImage("Keypad.D3.png", Draw.AlphaEnabled);
            _digits[1, 0] = ImageStore.FetchImage("Keypad.D4.png", Draw.AlphaEnabled);
            _digits[1, 1] = ImageStore.FetchImage("Keypad.D5.png", Draw.AlphaEnabled);
            _digits[1, 2] = ImageStore.FetchImage("Keypad.D6.png", Draw.AlphaEnabled);
            _digits[2, 0] = ImageStore.FetchImage("Keypad.D7.png", Draw.AlphaEnabled);
            _digits[2, 1] = ImageStore.FetchImage("Keypad.D8.png", Draw.AlphaEnabled);
            _digits[2, 2] = ImageStore.FetchImage("Keypad.D9.png", Draw.AlphaEnabled);
            _digits[3, 0] = ImageStore.FetchImage("Keypad.DX.png", Draw.AlphaEnabled);
            _digits[3, 1] = ImageStore.FetchImage("Keypad.D0.png", Draw.AlphaEnabled);
            _digits[3, 2] = ImageStore.FetchImage("Keypad.DArrow.png", Draw.AlphaEnabled);
        }

        /// <summary>
        /// Only the designer container is disposed here; the fields holding images and bitmaps are
        /// not touched.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Dpi scaling makes CurrentAutoScaleDimensions report the screen DPI, which
        /// DrawSelectedImage uses to scale the highlight pen.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            this.AutoScaleMode = AutoScaleMode.Dpi;
        }

        /// <summary>
        /// Only stores the image; nothing is repainted until Redraw or the next background paint.
        /// </summary>
        public void SetBackground(Image backgroundImage) 
        {
            _backgroundImage = backgroundImage;
        }

        /// <summary>
        /// Builds the full keypad image in the offscreen bitmap, which OnPaint, OnMouseUp and
        /// ClearSelected copy from, so it has to run before any of those can show buttons.
        /// </summary>
        public void Redraw() 
        {
            // The bitmap is sized from the client area on the first call only, and later calls
            // draw into the same bitmap.
            if (_offscreenBitmap == null)
                _offscreenBitmap = new Bitmap(this.ClientRectangle.Width, this.ClientRectangle.Height);

            Graphics g = Graphics.FromImage(_offscreenBitmap);

            // The background is drawn into the bitmap only when alpha drawing is on; otherwise the
            // buttons are drawn over whatever the bitmap already holds.
            if (Draw.AlphaEnabled)
            {
                if (_backgroundImage != null)
                {
                    // The source rectangle starts at the control's Location, so the part of the
                    // background image lying under the control in parent coordinates is copied,
                    // keeping it in line with the parent's picture.
                    g.DrawImage(_backgroundImage, this.ClientRectangle, new Rectangle(this.Location.X, this.Location.Y, this.ClientSize.Width, this.ClientSize.Height), GraphicsUnit.Pixel);
                }
                else
                {
                    g.Clear(this.BackColor);
                }
            }          

            // Dividing by 3.2 and 4.2 instead of 3 and 4 leaves room for gaps; for a 240x320
            // client area a button is 75x76 pixels.
            int buttonWidth = (int)(this.ClientRectangle.Width / 3.2);
            int buttonHeight = (int)(this.ClientRectangle.Height / 4.2);
            // The leftover width is split into two gaps between three columns: (240 - 225) / 2 = 7
            // pixels.
            int xPadding = (this.ClientRectangle.Width - (buttonWidth * 3)) / 2;
            // The leftover height is split into three gaps between four rows: (320 - 304) / 3 = 5
            // pixels with integer division.
            int yPadding = (this.ClientRectangle.Height - (buttonHeight * 4)) / 3;
            // Each digit is drawn at 60% of the button height and 25% of its width, which is 45x18
            // pixels for a 75x76 button.
            int dHeight = (int)(buttonHeight * 0.6);
            int dWidth = (int)(buttonWidth * 0.25);

            // The normal button image is scaled only once per Redraw and then drawn in all twelve
            // cells.
            OpenNETCF.Drawing.Imaging.IImage nImg = ImageStore.FetchImage("Keypad.ButtonNormal.png", Draw.AlphaEnabled);
            OpenNETCF.Drawing.Imaging.IBitmapImage bImg;
            ((OpenNETCF.Drawing.Imaging.IImagingFactory)factory).CreateBitmapFromImage(nImg, (uint)buttonWidth, (uint)buttonHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb, OpenNETCF.Drawing.Imaging.InterpolationHint.InterpolationHintDefault, out bImg);
            OpenNETCF.Drawing.Imaging.IBitmapImage numImage = null;

            // GDI HDC for all the images
            IntPtr hdc = g.GetHdc();
            // All image drawing goes through the native device context, so the Graphics object
            // must not be drawn on until ReleaseHdc.
            OpenNETCF.Drawing.Imaging.RECT r = new OpenNETCF.Drawing.Imaging.RECT(0, 0, 0, 0);
            for (int row = 0; row < 4; row++)
            {
                for (int col = 0; col < 3; col++)
                {
                    // Each cell steps by button size plus gap; with the 240x320 numbers, column 2
                    // runs from x = 164 to 239 and row 3 from y = 243 to 319.
                    r.left = col * (buttonWidth + xPadding);
                    r.top = row * (buttonHeight + yPadding);
                    r.right = r.left + buttonWidth;
                    r.bottom = r.top + buttonHeight;
                    ((OpenNETCF.Drawing.Imaging.IImage)bImg).Draw(hdc, r, null);

                    
                    // Add the extra space for the enter key
                    if (row == 3 && col == 2)
                    {
                        // This is the last cell in the loop, so the doubled width does not carry
                        // over into any other digit.
                        dWidth = dWidth * 2;
                    }

                    // Calculate where to draw the number                    
                    r.left += buttonWidth/2 - dWidth/2;
                    // The digit rectangle is centred in the button; for column 0 the left edge
                    // moves by 75/2 - 18/2 = 37 - 9 = 28 pixels.
                    r.top = r.top + (buttonHeight / 2 - dHeight / 2);
                    r.right = r.left + dWidth;
                    r.bottom = r.top + dHeight;

                    // Resize and draw the number
                    ((OpenNETCF.Drawing.Imaging.IImagingFactory)factory).CreateBitmapFromImage(_digits[row, col], (uint)dWidth, (uint)dHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb, OpenNETCF.Drawing.Imaging.InterpolationHint.InterpolationHintDefault, out numImage);
                    ((OpenNETCF.Drawing.Imaging.IImage)numImage).Draw(hdc, r, null);
                    
                }
            }
            // The device context is released before the method returns so the bitmap can be used
            // by GDI+ again.
            g.ReleaseHdc(hdc);
            // Records the control position at which the offscreen bitmap was rendered.
            _lastDrawnAt = new Point(this.Location.X, this.Location.Y);
            if (!this.Enabled)
                this.Enabled = true;
        }
        
        #region pubic properties

        /// <summary>
        /// Public field also read by OnPaintBackground; when it is null, both paths clear to
        /// BackColor instead.
        /// </summary>
        public Image _backgroundImage;
        private Bitmap _offscreenBitmap;

               
        /// <summary>
        /// The key found under the last mouse press; OnMouseUp restores and fires against this
        /// value, not against the release point.
        /// </summary>
        private NumKey m_activeKey;

        /// <summary>
        /// Backing delegate for KeyPressed, which uses explicit add and remove accessors over this
        /// field.
        /// </summary>
        private KeyPressedHandler m_keyPressedDelegate;
        public event KeyPressedHandler KeyPressed
        {
            add {m_keyPressedDelegate += value;}
            remove {m_keyPressedDelegate -= value;}
        }

        #endregion

        protected virtual void OnKeyPressed(KeyPressedArgs e)
        {
            // The delegate is copied to a local first, so the null check and the call both use the
            // same delegate even if a handler is removed in between.
            KeyPressedHandler handler = m_keyPressedDelegate;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// Builds the offscreen bitmap on the first paint if Redraw has not run yet, then copies it
        /// to the screen in one draw.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (_offscreenBitmap == null)
                Redraw();
            e.Graphics.DrawImage(_offscreenBitmap, 0, 0);
        }
        /// <summary>
        /// Loaded on the first press and then kept for all later presses.
        /// </summary>
        private OpenNETCF.Drawing.Imaging.IImage _pressedButton;
        /// <summary>
        /// Draws the pressed button straight onto the given Graphics, bypassing the offscreen
        /// bitmap, so OnMouseUp can undo it by copying the cell back from that bitmap.
        /// </summary>
        private void DrawAltImage(NumKey key, Graphics g) 
        {
            int buttonWidth = (int)(this.ClientRectangle.Width / 3.2);
            int buttonHeight = (int)(this.ClientRectangle.Height / 4.2);
            int xPadding = (this.ClientRectangle.Width - (buttonWidth * 3)) / 2;
            int yPadding = (this.ClientRectangle.Height - (buttonHeight * 4)) / 3;
            // The pressed digit is larger than the normal one, 70% by 30% against 60% by 25%; for
            // a 75x76 button that is 53x22 against 45x18 pixels.
            int dHeight = (int)(buttonHeight * 0.7);
            int dWidth = (int)(buttonWidth * 0.3);

            if (_pressedButton == null)
                _pressedButton = ImageStore.FetchImage("Keypad.ButtonPressed.png", Draw.AlphaEnabled);
            OpenNETCF.Drawing.Imaging.IBitmapImage numImage = null;
            OpenNETCF.Drawing.Imaging.IBitmapImage bImg;
            ((OpenNETCF.Drawing.Imaging.IImagingFactory)factory).CreateBitmapFromImage(_pressedButton, (uint)buttonWidth, (uint)buttonHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb, OpenNETCF.Drawing.Imaging.InterpolationHint.InterpolationHintDefault, out bImg);
            
            IntPtr hdc = g.GetHdc();

            // Keys not listed, such as None, keep row 0 and column 0.
            int row=0, col=0;
            switch (key)
            {
                case NumKey.One:
                    row = 0;
                    col = 0;
                    break;
                case NumKey.Two:
                    row = 0;
                    col = 1;
                    break;
                case NumKey.Three:
                    row = 0;
                    col = 2;
                    break;
                case NumKey.Four:
                    row = 1;
                    col = 0;
                    break;
                case NumKey.Five:
                    row = 1;
                    col = 1;
                    break;
                case NumKey.Six:
                    row = 1;
                    col = 2;
                    break;
                case NumKey.Seven:
                    row = 2;
                    col = 0;
                    break;
                case NumKey.Eight:
                    row = 2;
                    col = 1;
                    break;
                case NumKey.Nine:
                    row = 2;
                    col = 2;
                    break;
                case NumKey.Clear:
                    row = 3;
                    col = 0;
                    break;
                case NumKey.Zero:
                    row = 3;
                    col = 1;
                    break;
                case NumKey.Enter:
                    row = 3;
                    col = 2;
                    break;
            }

            // Uses the same cell formula as Redraw, so the pressed image lands exactly on the
            // normal button it covers.
            OpenNETCF.Drawing.Imaging.RECT r = new OpenNETCF.Drawing.Imaging.RECT(0, 0, 0, 0);
            r.left = col * (buttonWidth + xPadding);
            r.top = row * (buttonHeight + yPadding);
            r.right = r.left + buttonWidth;
            r.bottom = r.top + buttonHeight;
            ((OpenNETCF.Drawing.Imaging.IImage)bImg).Draw(hdc, r, null);

            
            // Add the extra space for the enter key
            if (row == 3 && col == 2)
            {
                // Enter's digit slot is twice as wide here too, matching Redraw.
                dWidth = dWidth * 2;
            }

            // Calculate where to draw the number                    
            r.left += (buttonWidth / 2) - (dWidth / 2);
            r.top += (buttonHeight / 2) - (dHeight / 2);
            r.right = r.left + dWidth;
            r.bottom = r.top + dHeight;

            // Resize and draw the number
            ((OpenNETCF.Drawing.Imaging.IImagingFactory)factory).CreateBitmapFromImage(_digits[row, col], (uint)dWidth, (uint)dHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb, OpenNETCF.Drawing.Imaging.InterpolationHint.InterpolationHintDefault, out numImage);
            ((OpenNETCF.Drawing.Imaging.IImage)numImage).Draw(hdc, r, null);

            g.ReleaseHdc(hdc);
        }
        /// <summary>
        /// Outlines the selected key with a DPI-scaled rectangle in the system highlight colour,
        /// drawn directly on screen and not into the offscreen bitmap.
        /// </summary>
        private void DrawSelectedImage(NumKey key, Graphics g) 
        {
            int buttonWidth = (int)(this.ClientRectangle.Width / 3.2);
            int buttonHeight = (int)(this.ClientRectangle.Height / 4.2);
            int xPadding = (this.ClientRectangle.Width - (buttonWidth * 3)) / 2;
            int yPadding = (this.ClientRectangle.Height - (buttonHeight * 4)) / 3;

            int row=0, col=0;
            switch (key)
            {
                case NumKey.One:
                    row = 0;
                    col = 0;
                    break;
                case NumKey.Two:
                    row = 0;
                    col = 1;
                    break;
                case NumKey.Three:
                    row = 0;
                    col = 2;
                    break;
                case NumKey.Four:
                    row = 1;
                    col = 0;
                    break;
                case NumKey.Five:
                    row = 1;
                    col = 1;
                    break;
                case NumKey.Six:
                    row = 1;
                    col = 2;
                    break;
                case NumKey.Seven:
                    row = 2;
                    col = 0;
                    break;
                case NumKey.Eight:
                    row = 2;
                    col = 1;
                    break;
                case NumKey.Nine:
                    row = 2;
                    col = 2;
                    break;
                case NumKey.Clear:
                    row = 3;
                    col = 0;
                    break;
                case NumKey.Zero:
                    row = 3;
                    col = 1;
                    break;
                case NumKey.Enter:
                    row = 3;
                    col = 2;
                    break;
            }

            // The rectangle uses the padded drawing layout, not GetKeyBounds, so it sits on the
            // visible button.
            Rectangle r = new Rectangle();
            r.X = col * (buttonWidth + xPadding);
            r.Y = row * (buttonHeight + yPadding);
            r.Width = buttonWidth;
            r.Height = buttonHeight;

            // The pen is 2 pixels at 96 DPI and scales with it; at 192 DPI it becomes 4.
            int pen = (int)(2.0 * (this.CurrentAutoScaleDimensions.Height / 96.0));
            // The rectangle shrinks by the pen width on each side, so for pen 2 a button at (0,0)
            // of 75x76 becomes (2,2) with size 71x72.
            r.Inflate(-1*pen, -1*pen);

            g.DrawRectangle(new Pen(System.Drawing.SystemColors.Highlight, (float)pen), r);
        }


        /// <summary>
        /// Pressing shows the pressed image right away; taps outside every cell leave m_activeKey
        /// as None and do nothing more.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            m_activeKey = GetKey(e.X, e.Y);
            if (m_activeKey == NumKey.None) return;

            Graphics g = this.CreateGraphics();

            DrawAltImage(m_activeKey, g);
            // Every key except Enter fires on press, and Enter waits for OnMouseUp.
            if (m_activeKey != NumKey.Enter)
            {
                OnKeyPressed(new KeyPressedArgs(m_activeKey));
            }

            
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // The restored region is the equal-split cell from GetKeyBounds, which covers the
            // drawn button and its gaps. For None it falls to the default case, which is the
            // top-left cell.
            Rectangle r = GetKeyBounds(m_activeKey);
            Graphics g = this.CreateGraphics();
            g.DrawImage(_offscreenBitmap,
                r, r, 
                GraphicsUnit.Pixel);
            // Enter fires only here, after its pressed image has been replaced.
            if (m_activeKey == NumKey.Enter)
            {
                OnKeyPressed(new KeyPressedArgs(m_activeKey));
            }


            base.OnMouseUp(e);
        }

        /// <summary>
        /// While Animating is true, nothing is painted behind the control.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (Animating)
                return;

            if (_backgroundImage != null)
            {
                // Uses the same Location-based source rectangle as Redraw, so the background
                // around the buttons matches the bitmap.
                e.Graphics.DrawImage(_backgroundImage, this.ClientRectangle, new Rectangle(this.Location.X, this.Location.Y, this.ClientSize.Width, this.ClientSize.Height), GraphicsUnit.Pixel);
            }
            else
            {
                e.Graphics.Clear(this.BackColor);
            }
        }
        
        /// <summary>
        /// The keyboard-style selection, separate from the key under the mouse; None means nothing
        /// is selected.
        /// </summary>
        public NumKey SelectedKey { get; set; }
        /// <summary>
        /// Clears only the property, and no drawing is done here.
        /// </summary>
        public void Reset()
        {
            SelectedKey = NumKey.None;
        }

        /// <summary>
        /// The old highlight is cleared before SelectedKey changes, because ClearSelected finds the
        /// cell to restore from SelectedKey.
        /// </summary>
        public void SelectKey(NumKey key)
        {
            ClearSelected();
            SelectedKey = key;
            Graphics g = this.CreateGraphics();
            DrawSelectedImage(key, g);
        }

        public bool Animating { get; set; }

        /// <summary>
        /// Removes the highlight by copying the selected cell back from the offscreen bitmap; with
        /// no selection, nothing is drawn.
        /// </summary>
        private void ClearSelected()
        {
            if (SelectedKey != NumKey.None)
            {
                Rectangle r = GetKeyBounds(SelectedKey);
                Graphics g = this.CreateGraphics();
                g.DrawImage(_offscreenBitmap,
                    r, r,
                    GraphicsUnit.Pixel);
            }
         }

        /// <summary>
        /// Raises KeyPressed with whatever SelectedKey holds, including None.
        /// </summary>
        public void PressSelectedKey()
        {
            OnKeyPressed(new KeyPressedArgs(SelectedKey));
        }

        /// <summary>
        /// Raises KeyPressed for any key without drawing a pressed image.
        /// </summary>
        public void PressKey(NumKey key)
        {
            OnKeyPressed(new KeyPressedArgs(key));
        }

        /// <summary>
        /// Horizontal edges count as inside and vertical edges do not, so x = 80 with 80-pixel
        /// cells matches the left cell, because GetKey tests it first.
        /// </summary>
        public bool PointInRectangle(int x, int y, Rectangle r)
        {
            if (x >= r.Left && x <= r.Right &&
                y > r.Top && y < r.Bottom)
            {
                return true;
            }
            return false;
        }
        
        private Point _lastDrawnAt;
        /// <summary>
        /// Tests the cells in a fixed order and returns the first match, so a point on a shared
        /// vertical edge goes to the earlier key; outside all cells it returns None.
        /// </summary>
        private NumKey GetKey(int x, int y) 
        {
            if (PointInRectangle(x, y, GetKeyBounds(NumKey.One)))
                return NumKey.One;
            if (PointInRectangle(x, y, GetKeyBounds(NumKey.Two)))
                return NumKey.Two;
            if (PointInRectangle(x, y, GetKeyBounds(NumKey.Three)))
                return NumKey.Three;
            if (PointInRectangle(x, y, GetKeyBounds(NumKey.Four)))
                return NumKey.Four;
            if (PointInRectangle(x, y, GetKeyBounds(NumKey.Five)))
                return NumKey.Five;
            if (PointInRectangle(x, y, GetKeyBounds(NumKey.Six)))
                return NumKey.Six;
            if (PointInRectangle(x, y, GetKeyBounds(NumKey.Seven)))
                return NumKey.Seven;
            if (PointInRectangle(x, y, GetKeyBounds(NumKey.Eight)))
                return NumKey.Eight;
            if (PointInRectangle(x, y, GetKeyBounds(NumKey.Nine)))
                return NumKey.Nine;
            if (PointInRectangle(x, y, GetKeyBounds(NumKey.Clear)))
                return NumKey.Clear;
            if (PointInRectangle(x, y, GetKeyBounds(NumKey.Zero)))
                return NumKey.Zero;
            if (PointInRectangle(x, y, GetKeyBounds(NumKey.Enter)))
                return NumKey.Enter;
            return NumKey.None;
        }

        /// <summary>
        /// Splits the client area into equal thirds and quarters without gaps; for 240x320 every
        /// cell is 80x80, and Enter starts at (160, 240).
        /// </summary>
        private Rectangle GetKeyBounds(NumKey key)
        {
            int width = this.ClientRectangle.Width/3;
            int height = this.ClientRectangle.Height/4;

            Rectangle r = new Rectangle(0, 0, width, height);
            switch (key)
            {
                case NumKey.Two:
                    r.X = width;
                    break;
                case NumKey.Three:
                    r.X = (width*2);
                    break;
                case NumKey.Four:
                    r.Y = height;
                    break;
                case NumKey.Five:
                    r.X = width;
                    r.Y = height;
                    break;
                case NumKey.Six:
                    r.X = (width*2);
                    r.Y = height;
                    break;
                case NumKey.Seven:
                    r.Y = (height*2);
                    break;
                case NumKey.Eight:
                    r.X = width;
                    r.Y = (height*2);
                    break;
                case NumKey.Nine:
                    r.X = (width*2);
                    r.Y = (height*2);
                    break;
                case NumKey.Clear:
                    r.Y = (height*3);
                    break;
                case NumKey.Zero:
                    r.X = width;
                    r.Y = (height*3);
                    break;
                case NumKey.Enter:
                    r.X = (width*2);
                    r.Y = (height*3);
                    break;
                // One sits at the origin; None and any other value also end up here and get the
                // top-left cell.
                case NumKey.One:
                default:
                    break;
            }
            return r;
        }

        /// <summary>
        /// With nothing selected, the first arrow key selects Five instead of moving.
        /// </summary>
        public void SelectKeyInDirection(Keys key)
        {
            if (SelectedKey == NumKey.None)
            {
                SelectKey(NumKey.Five);
                return;
            }
            SelectKey(GetKeyInDirection(SelectedKey, key));
        }

        /// <summary>
        /// Moves one cell in a grid that wraps, so Up from One gives Clear and Right from Three
        /// gives One. The bottom row is treated as an ordinary fourth row.
        /// </summary>
        private NumKey GetKeyInDirection(NumKey key, Keys directionKey) 
        {
            switch (directionKey)
            {
                case Keys.Up:
                    switch (key)
                    {
                        case NumKey.One:
                            return NumKey.Clear;
                        case NumKey.Two:
                            return NumKey.Zero;
                        case NumKey.Three:
                            return NumKey.Enter;
                        case NumKey.Four:
                            return NumKey.One;
                        case NumKey.Five:
                            return NumKey.Two;
                        case NumKey.Six:
                            return NumKey.Three;
                        case NumKey.Seven:
                            return NumKey.Four;
                        case NumKey.Eight:
                            return NumKey.Five;
                        case NumKey.Nine:
                            return NumKey.Six;
                        case NumKey.Clear:
                            return NumKey.Seven;
                        case NumKey.Zero:
                            return NumKey.Eight;
                        case NumKey.Enter:
                            return NumKey.Nine;
                    }
                    break;
                case Keys.Down:
                    switch (key)
                    {
                        case NumKey.One:
                            return NumKey.Four;
                        case NumKey.Two:
                            return NumKey.Five;
                        case NumKey.Three:
                            return NumKey.Six;
                        case NumKey.Four:
                            return NumKey.Seven;
                        case NumKey.Five:
                            return NumKey.Eight;
                        case NumKey.Six:
                            return NumKey.Nine;
                        case NumKey.Seven:
                            return NumKey.Clear;
                        case NumKey.Eight:
                            return NumKey.Zero;
                        case NumKey.Nine:
                            return NumKey.Enter;
                        case NumKey.Clear:
                            return NumKey.One;
                        case NumKey.Zero:
                            return NumKey.Two;
                        case NumKey.Enter:
                            return NumKey.Three;
                    }
                    break;
                case Keys.Left:
                    switch (key)
                    {
                        case NumKey.One:
                            return NumKey.Three;
                        case NumKey.Two:
                            return NumKey.One;
                        case NumKey.Three:
                            return NumKey.Two;
                        case NumKey.Four:
                            return NumKey.Six;
                        case NumKey.Five:
                            return NumKey.Four;
                        case NumKey.Six:
                            return NumKey.Five;
                        case NumKey.Seven:
                            return NumKey.Nine;
                        case NumKey.Eight:
                            return NumKey.Seven;
                        case NumKey.Nine:
                            return NumKey.Eight;
                        case NumKey.Clear:
                            return NumKey.Enter;
                        case NumKey.Zero:
                            return NumKey.Clear;
                        case NumKey.Enter:
                            return NumKey.Zero;
                    }
                    break;
                case Keys.Right:
                    switch (key)
                    {
                        case NumKey.One:
                            return NumKey.Two;
                        case NumKey.Two:
                            return NumKey.Three;
                        case NumKey.Three:
                            return NumKey.One;
                        case NumKey.Four:
                            return NumKey.Five;
                        case NumKey.Five:
                            return NumKey.Six;
                        case NumKey.Six:
                            return NumKey.Four;
                        case NumKey.Seven:
                            return NumKey.Eight;
                        case NumKey.Eight:
                            return NumKey.Nine;
                        case NumKey.Nine:
                            return NumKey.Seven;
                        case NumKey.Clear:
                            return NumKey.Zero;
                        case NumKey.Zero:
                            return NumKey.Enter;
                        case NumKey.Enter:
                            return NumKey.Clear;
                    }
                    break;
            }
            // Reached for a direction that is not an arrow key or for a key not in the grid, such
            // as None.
            return NumKey.None;
        }
    }
}
