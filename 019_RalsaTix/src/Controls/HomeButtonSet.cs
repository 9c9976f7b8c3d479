/*
 * Draws a grid of touch buttons, each with an optional icon and a one- or two-line label, and
 * turns taps, arrow keys and shortcut keys into HomeButtonPressed events that carry the button's
 * index. Callers run Start, then AddButton for each button in row-major order, then Finish, which
 * scales sizes by the screen DPI, sizes the control and clears the cell map. Painting renders
 * whole-control bitmaps once for the normal and pressed looks, and on first use for the selected
 * look. Single buttons are then redrawn by copying their rectangle from one of these bitmaps.
 * _indexMap, filled while a bitmap is rendered, links grid cells to button indexes for keyboard
 * selection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using OpenNETCF.Drawing.Imaging;
using System.Drawing;
using garsaTra.CF.Util;
using System.Drawing.Imaging;

namespace RalsaTix.Controls
{
    public partial class HomeButtonSet : UserControl
    {
        /// <summary>
        /// Holds what one button needs to be drawn: its measured label, its optional icon and
        /// whether it is a half-width mini button.
        /// </summary>
        private class ButtonRef
        {
            public ButtonLabel Label { get; set; }
            public IImage Image { get; set; }
            public bool MiniButton { get; set; }

            public ButtonRef(ButtonLabel buttonLabel, IImage image, bool miniButton)
            {
                Label = buttonLabel;
                Image = image;
                MiniButton = miniButton;
            }
        }

        /// <summary>
        /// Splits a label at its first '|' and measures each line with the given font, so drawing
        /// can center the text without measuring again; "Time|Card" gives LineOne "Time", LineTwo
        /// "Card", LineCount 2 and a Height equal to both line heights added.
        /// </summary>
        private class ButtonLabel
        {
            public int LineCount { get; set; }
            public float Height { get; set; }
            public string LineOne { get; set; }
            public string LineTwo { get; set; }
            public float LineOneHeight { get; set; }
            public float LineTwoHeight { get; set; }
            public float LineOneWidth { get; set; }
            public float LineTwoWidth { get; set; }
            public Keys Shortcut { get; set; }

            public ButtonLabel(string label, Keys shortcut, Font font, Graphics g)
            {
                LineOne = label;
                LineTwo = null;
                // The test is greater than zero, so a pipe at position 0 does not split and the
                // whole label, pipe included, stays one line; only the first pipe splits, and any
                // later pipes stay inside LineTwo.
                if (label.IndexOf('|') > 0)
                {
                    int pipe = label.IndexOf('|');
                    LineOne = label.Substring(0, pipe);
                    LineTwo = label.Substring(pipe + 1);
                    LineCount = 2;
                    SizeF size = g.MeasureString(LineOne, font);
                    LineOneWidth = size.Width;
                    LineOneHeight = size.Height;
                    size = g.MeasureString(LineTwo, font);
                    LineTwoWidth = size.Width;
                    LineTwoHeight = size.Height;
                    Height = LineOneHeight + LineTwoHeight;
                }
                else
                {
                    // Single-line labels leave the LineTwo sizes at zero.
                    LineCount = 1;
                    SizeF size = g.MeasureString(LineOne, font);
                    LineOneWidth = size.Width;
                    Height = LineOneHeight = size.Height;
                }
                Shortcut = shortcut;
            }
        }

        public event HomeButtonPressedHandler HomeButtonPressed;

        /// <summary>
        /// Used to rescale each button icon to the computed image size while the button bitmaps are
        /// rendered.
        /// </summary>
        private IImagingFactory factory = new ImagingFactoryClass();
        public Image _backgroundImage;
        private int _buttonWidth = 0;
        private int _buttonHeight = 0;
        private List<ButtonRef> _buttons = null;
        private Bitmap _bitmapNormal = null;
        private Bitmap _bitmapPressed = null;
        private Bitmap _bitmapSelected = null;
        /// <summary>
        /// Index of the button under the last press, or -1; OnMouseUp raises a click only if the
        /// release lands on this same button.
        /// </summary>
        private int _activeIndex = -1;
        /// <summary>
        /// Ratio of the screen DPI to 96, used here to set the frame line width.
        /// </summary>
        private float _scaleFactor;
        private int _lineWidth;
        private int _gutter;
        private int _leftGutter;
        /// <summary>
        /// Lime is set as the color key, so lime pixels in a cached bitmap are skipped when a
        /// button's rectangle is copied to the screen.
        /// </summary>
        private ImageAttributes _imageAttr = new ImageAttributes();
        /// <summary>
        /// Maps [column, row] to a button index, or -1 where the cell has no button; Finish sizes
        /// it and PrepBitmap fills it.
        /// </summary>
        private int[,] _indexMap = null;
        /// <summary>
        /// Keyboard selection as X = column and Y = row; (-1, -1) means nothing is selected.
        /// </summary>
        private Point _selected = new Point(-1, -1);

        /// <summary>
        /// Mini buttons are drawn at 80% of the normal button height.
        /// </summary>
        private const double _miniButtonScaleFactor = 0.8;

        public int RowCount { get; set; }
        public int ColumnCount { get; set; }
        public int BtnWidth { get; set; }
        public int BtnHeight { get; set; }
        public int Guttr { get; set; }
        public int LeftGuttr { get; set; }
        public ContentAlignment Alignment { get; set; }

        public HomeButtonSet()
        {
            InitializeComponent();

            _imageAttr.SetColorKey(Color.Lime, Color.Lime);
            // With AutoScaleMode.Dpi, CurrentAutoScaleDimensions.Height is the screen DPI, so at
            // 192 DPI the factor is 2 and frames are 2 pixels wide; at 96 DPI they are 1 pixel.
            _scaleFactor = CurrentAutoScaleDimensions.Height / 96F;
            _lineWidth = (int)(1 * _scaleFactor);
        }

        public void SetBackground(Image backgroundImage)
        {
            // Image must be proper size already.
            _backgroundImage = backgroundImage;
        }

        /// <summary>
        /// Moves the selection one cell in the arrow's direction. It clamps to the grid and stays
        /// put on that axis when the target cell has no button. With no selection, any key picks
        /// cell (0, 0). Example: 7 buttons in 3 columns fill (0, 2) but not (1, 2), so Right from
        /// (0, 2) stays at (0, 2). Until a bitmap has been rendered every cell is -1, so a move
        /// never leaves the current cell.
        /// </summary>
        public void SelectInDirection(Keys directionKey)
        {
            // _selection X = column, Y = row;
            Point newSelection = _selected;
            if (newSelection.X == -1 && newSelection.Y == -1)
            {
                // If not selection, anything is a new selection.
                newSelection = Point.Empty;
            }
            else
            {
                switch (directionKey)
                {
                    case Keys.Up:
                        newSelection.Y--;
                        if (newSelection.Y < 0)
                            newSelection.Y = 0;
                        if (_indexMap[newSelection.X, newSelection.Y] == -1)
                            newSelection.Y = _selected.Y;
                        break;
                    case Keys.Down:
                        newSelection.Y++;
                        if (newSelection.Y > RowCount - 1)
                            newSelection.Y = RowCount - 1;
                        if (_indexMap[newSelection.X, newSelection.Y] == -1)
                            newSelection.Y = _selected.Y;
                        break;
                    case Keys.Left:
                        newSelection.X--;
                        if (newSelection.X < 0)
                            newSelection.X = 0;
                        if (_indexMap[newSelection.X, newSelection.Y] == -1)
                            newSelection.X = _selected.X;
                        break;
                    case Keys.Right:
                        newSelection.X++;
                        if (newSelection.X > ColumnCount - 1)
                            newSelection.X = ColumnCount - 1;
                        if (_indexMap[newSelection.X, newSelection.Y] == -1)
                            newSelection.X = _selected.X;
                        break;
                }
            }
            // SelectIndex repaints the old cell before highlighting the new one, so it also runs
            // when the position did not change.
            SelectIndex(newSelection);
        }

        /// <summary>
        /// Acts like a tap on the selected cell; a cell mapped to -1 is dropped by ClickButton's
        /// range check.
        /// </summary>
        public void ClickSelected()
        {
            if (_selected.X == -1 && _selected.Y == -1)
                return;    // Nothing selected.

            ClickButton(_indexMap[_selected.X, _selected.Y]);
        }

        /// <summary>
        /// Copies the selected button's rectangle from the normal bitmap onto the screen, erasing
        /// the highlight without a full repaint; _bitmapNormal must already be rendered.
        /// </summary>
        private void ClearSelected()
        {
            if (_selected.X == -1 && _selected.Y == -1)
                return;    // Nothing selected.

            int buttonIndex = _indexMap[_selected.X, _selected.Y];

            // repaint this one out with plain fill color:
            Rectangle buttonBounds = GetButtonBounds(buttonIndex);
            Graphics g = CreateGraphics();
            g.DrawImage(_bitmapNormal,
                buttonBounds,
                buttonBounds.X, buttonBounds.Y, buttonBounds.Width, buttonBounds.Height,
                GraphicsUnit.Pixel, _imageAttr);
        }

        /// <summary>
        /// Shows the selected button by copying its rectangle from the highlight bitmap, which is
        /// built on first use with a bold frame, a white fill and window-text labels.
        /// </summary>
        private void DrawSelectedHighlight()
        {
            if (_selected.X == -1 && _selected.Y == -1)
                return;    // Nothing selected.

            // Draw selection highight.
            if (_bitmapSelected == null)
                PrepBitmap(ref _bitmapSelected, SystemColors.WindowFrame, Color.White, SystemColors.WindowText, true);

            int buttonIndex = _indexMap[_selected.X, _selected.Y];

            Rectangle buttonBounds = GetButtonBounds(buttonIndex);
            Graphics g = CreateGraphics();
            g.DrawImage(_bitmapSelected,
                buttonBounds,
                buttonBounds.X, buttonBounds.Y, buttonBounds.Width, buttonBounds.Height,
                GraphicsUnit.Pixel, _imageAttr);
        }

        /// <summary>
        /// Order matters: the old cell is cleared while _selected still points to it, and only then
        /// is the new cell stored and highlighted.
        /// </summary>
        private void SelectIndex(Point newSelection)
        {
            ClearSelected();
            _selected = newSelection;
            DrawSelectedHighlight();
        }

        /// <summary>
        /// Creates the button list that AddButton fills and that Finish, GetButtonBounds and
        /// rendering read, so it must run before any button is added.
        /// </summary>
        public void Start()
        {
            _buttons = new List<ButtonRef>();
        }

        /// <summary>
        /// Converts the design sizes to pixels by DPI and makes the control exactly ColumnCount
        /// buttons wide. It sets the height from the rows actually used and resets the cell map and
        /// the selection. Example at 192 DPI: BtnHeight 40 gives 80-pixel rows, and mini rows of
        /// 64.
        /// </summary>
        public void Finish(int availableHeight)
        {
            // All buttons should be added by now.
            _gutter = (int)(Guttr * (CurrentAutoScaleDimensions.Height / 96F));
            _leftGutter = (int)(Guttr * (CurrentAutoScaleDimensions.Height / 96F));
            _buttonWidth = (int)(BtnWidth * (CurrentAutoScaleDimensions.Height / 96F));
            _buttonHeight = (int)(BtnHeight * (CurrentAutoScaleDimensions.Height / 96F));
            // Width counts every column even when the last row is short.
            Width = _buttonWidth * ColumnCount;

            // Check how much space we need to draw the buttons?
            this.Height = 0;
            {
                // Loops once per row (buttons divided by columns, rounded up) and checks the mini
                // flag of the row's first button; with 7 buttons and 3 columns it looks at
                // buttons 0, 3 and 6.
                for (int i = 0; i < Math.Ceiling((float)_buttons.Count / (float)ColumnCount); i++)
                {
                    if (_buttons[i * ColumnCount].MiniButton)
                        Height += (int)(_buttonHeight * _miniButtonScaleFactor);
                    else
                        Height += _buttonHeight;
                }
            }
            // If the rows don't fit, the row height becomes an even share of availableHeight over
            // RowCount (300 over 3 rows gives 100), and the control height is added up again with
            // the new value.
            if (Height > availableHeight)
            {
                // resize buttons to fit available height.
                _buttonHeight = availableHeight / RowCount;
                this.Height = 0;
                for (int i = 0; i < Math.Ceiling((float)_buttons.Count / (float)ColumnCount); i++)
                {
                    if (_buttons[i * ColumnCount].MiniButton)
                        Height += (int)(_buttonHeight * _miniButtonScaleFactor);
                    else
                        Height += _buttonHeight;
                }
            }

            // The map starts all -1 and receives indexes only when PrepBitmap renders a bitmap.
            _indexMap = new int[ColumnCount, RowCount];
            for (int i = 0; i < RowCount; i++)
                for (int j = 0; j < ColumnCount; j++)
                    _indexMap[j, i] = -1;

            // Clearing the selection here keeps it from pointing at a cell of the previous layout.
            _selected = new Point(-1, -1);
        }

        /// <summary>
        /// Row and column come from the index in row-major order, and y is the row times the full
        /// button height. Example: with 3 columns and 100x80 buttons, index 4 is row 1, column 1,
        /// giving (100, 80, 100, 80); as a mini button it becomes (150, 80, 50, 64).
        /// </summary>
        private Rectangle GetButtonBounds(int index)
        {
            int row = index / ColumnCount;
            int y = row * _buttonHeight;
            int col = index % ColumnCount;
            int x = col * _buttonWidth;
            int width = _buttonWidth;
            int height = _buttonHeight;

            // if button is a 'mini' button.
            if (_buttons[index].MiniButton)
            {
                // position mini button `over to the right' half a button.
                x += _buttonWidth / 2;
                // Scale down mini button height.
                height = (int)(height * _miniButtonScaleFactor);
                width /= 2;
            }
            return new Rectangle(x, y, width, height);
        }

        /// <summary>
        /// Returns the first button, in add order, whose rectangle contains the point, or -1 when
        /// none does.
        /// </summary>
        private int GetTappedButtonIndex(Point p)
        {
            for (int i = 0; i < _buttons.Count; i++)
            {
                Rectangle buttonBounds = GetButtonBounds(i);
                if (PointInRectangle(p.X, p.Y, buttonBounds))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// X counts both Left and Right as inside, while Y excludes both Top and Bottom. A point on
        /// a shared vertical edge therefore matches the earlier button, and a point on a top or
        /// bottom edge matches none.
        /// </summary>
        private bool PointInRectangle(int x, int y, Rectangle r)
        {
            if (x >= r.Left && x <= r.Right && y > r.Top && y < r.Bottom) return true;
            return false;
        }


        /// <summary>
        /// Draws the icon at the left, centered vertically, and the label to its right, starting
        /// after the left gutter, the icon and one more gutter; the label lines are centered
        /// vertically as one block.
        /// </summary>
        private void DrawButtonAlignLeft(Rectangle buttonBounds,
                                float imageSize,
                                Graphics g, Color fillColor, Color textColor,
                                ButtonRef buttonRef)
        {
            // make the tappable region for this button.
            Point buttonPoint = new Point(buttonBounds.X, buttonBounds.Y);

            float imageY = buttonPoint.Y + buttonBounds.Height / 2 - imageSize / 2f;
            float imageX = buttonPoint.X + _leftGutter;
            Rectangle imageRect = new Rectangle((int)imageX, (int)imageY, (int)imageSize, (int)imageSize);

            // Draw glyph.
            if (buttonRef.Image != null)
            {
                IImage icon;
                // Without alpha support, the icon is replaced by Draw.GetMaskedIImage's result for
                // the button's fill color; otherwise the original image is drawn.
                if (!Draw.AlphaEnabled)
                    icon = Draw.GetMaskedIImage(buttonRef.Image, fillColor);
                else
                    icon = buttonRef.Image;

                ImageInfo ii;
                icon.GetImageInfo(out ii);
                IBitmapImage resizedImage;
                // The icon is rescaled to an imageSize square in its own pixel format and drawn
                // through the device context. The Graphics can't be used while its HDC is held, so
                // the HDC is released straight after.
                factory.CreateBitmapFromImage(icon,
                    (uint)imageSize, (uint)imageSize, ii.PixelFormat, InterpolationHint.InterpolationHintDefault, out resizedImage);

                IntPtr hdc = g.GetHdc();
                ((IImage)resizedImage).Draw(hdc, new OpenNETCF.Drawing.Imaging.RECT(imageRect), null);
                g.ReleaseHdc(hdc);
            }

            float labelX = buttonBounds.X + _leftGutter + imageSize + _gutter;
            if (buttonRef.Label.LineCount == 1)
            {
                float labelY = buttonBounds.Y + (buttonBounds.Height - buttonRef.Label.Height) / 2;
                g.DrawString(buttonRef.Label.LineOne, Font, new SolidBrush(textColor),
                    labelX, labelY);
            }
            else
            {
                float labelOneY = buttonBounds.Y + (buttonBounds.Height - buttonRef.Label.Height) / 2;
                // The second line sits directly below the first, moved down by the first line's
                // measured height.
                float labelTwoY = labelOneY + buttonRef.Label.LineOneHeight;
                g.DrawString(buttonRef.Label.LineOne, Font, new SolidBrush(textColor), labelX, labelOneY);
                g.DrawString(buttonRef.Label.LineTwo, Font, new SolidBrush(textColor), labelX, labelTwoY);
            }
        }

        /// <summary>
        /// Stacks the icon, a gutter and the label, centers that stack vertically, and centers the
        /// icon and each label line horizontally. Example: height 100, image 60, gutter 4 and label
        /// height 20 give a verticalAdjust of 8, so the icon starts 8 pixels down and the label at
        /// 72.
        /// </summary>
        private void DrawButtonAlignCenter(Rectangle buttonBounds,
                                float imageSize,
                                Graphics g, Color textColor,
                                ButtonRef buttonRef)
        {
            // Vertical center.
            float verticalAdjust = (buttonBounds.Height - (buttonRef.Label.Height + imageSize + _gutter)) / 2f;

            // make the tappable region for this button.
            Point buttonPoint = new Point(buttonBounds.X, buttonBounds.Y);

            float imageX = buttonPoint.X + buttonBounds.Width / 2 - imageSize / 2f;
            float imageY = buttonPoint.Y + verticalAdjust;
            Rectangle imageRect = new Rectangle((int)imageX, (int)imageY, (int)imageSize, (int)imageSize);

            // Draw glyph.
            if (buttonRef.Image != null)
            {
                IImage icon;
                // Here the mask color is the control's BackColor, not the button's fill color as
                // in the left-aligned layout.
                if (!Draw.AlphaEnabled)
                    icon = Draw.GetMaskedIImage(buttonRef.Image, this.BackColor);
                else
                        icon = buttonRef.Image;

                ImageInfo ii;
                buttonRef.Image.GetImageInfo(out ii);
                IBitmapImage resizedImage;
                factory.CreateBitmapFromImage(icon,
                    (uint)imageSize, (uint)imageSize, ii.PixelFormat, InterpolationHint.InterpolationHintDefault, out resizedImage);

                IntPtr hdc = g.GetHdc();
                ((IImage)resizedImage).Draw(hdc, new OpenNETCF.Drawing.Imaging.RECT(imageRect), null);
                g.ReleaseHdc(hdc);
            }

            if (buttonRef.Label.LineCount == 1)
            {
                float labelX = buttonBounds.X + (buttonBounds.Width - buttonRef.Label.LineOneWidth) / 2;
                // The label starts one gutter below the icon; with no image imageSize is 0, so the
                // text sits at verticalAdjust plus one gutter.
                float labelY = imageY + imageSize + _gutter;
                g.DrawString(buttonRef.Label.LineOne, Font, new SolidBrush(textColor),
                    labelX, labelY);
            }
            else
            {
                // These offsets use the measured line width, as in the single-line case.
                float labelOneX = buttonBounds.X + (buttonBounds.Width - buttonRef.Label.LineOneWidth) / 2;
                float labelTwoX = buttonBounds.X + (buttonBounds.Width - buttonRef.Label.LineTwoWidth) / 2;
                float labelOneY = imageY + imageSize + _gutter;
                float labelTwoY = labelOneY + buttonRef.Label.LineOneHeight;
                g.DrawString(buttonRef.Label.LineOne, Font, new SolidBrush(textColor), labelOneX, labelOneY);
                g.DrawString(buttonRef.Label.LineTwo, Font, new SolidBrush(textColor), labelTwoX, labelTwoY);
            }
        }

        /// <summary>
        /// Insets the bounds by twice the base line width on every side, draws a rounded frame
        /// filled with fillColor, then lays out the content left- or center-aligned. Example:
        /// _lineWidth 2 moves X and Y by 4 and shrinks width and height by 8; a bold frame then
        /// uses a 4-pixel pen inside the same inset.
        /// </summary>
        private void DrawButton(Rectangle buttonBounds,
                                Graphics g, Color borderColor, Color fillColor, Color textColor,
                                ButtonRef buttonRef, bool boldFrame)
        {
            int frameWidth = _lineWidth;
            buttonBounds.X += frameWidth * 2;
            buttonBounds.Y += frameWidth * 2;
            buttonBounds.Width -= frameWidth * 4;
            buttonBounds.Height -= frameWidth * 4;

            if (boldFrame)
                frameWidth *= 2;

            // make border.
            Pen framePen = new Pen(borderColor, (float)frameWidth);
            Draw.DrawRoundedRectangle(g, framePen, fillColor, buttonBounds, frameWidth);

            // Calculate image size.
            float imageSize = 0;
            // The icon gets 75% of the inset height, truncated to whole pixels; buttons without an
            // image get 0 here, so the label takes the icon's place.
            if (buttonRef.Image != null)
                imageSize = (int)(buttonBounds.Height * .75);

            // Only TopLeft selects the left layout; every other ContentAlignment value is drawn
            // centered.
            if (Alignment == ContentAlignment.TopLeft)
                DrawButtonAlignLeft(buttonBounds, imageSize, g, fillColor, textColor, buttonRef);
            else
                DrawButtonAlignCenter(buttonBounds, imageSize, g, textColor, buttonRef);
        }

        /// <summary>
        /// Adds a normal, full-size button.
        /// </summary>
        public void AddButton(string label, Keys shortcut, IImage image)
        {
            AddButton(label, shortcut, image, false);
        }

        /// <summary>
        /// Add a button.
        /// </summary>
        /// <param name="label"></param>
        /// <param name="image"></param>
        /// <param name="miniButton">A 'mini' button is one height, but half width.</param>
        public void AddButton(string label, Keys shortcut, IImage image, bool miniButton)
        {
            // The label is measured once, here, with the control's current Font, so the Font must
            // be set before buttons are added; later Font changes leave these sizes as they are.
            ButtonLabel l = new ButtonLabel(label, shortcut, Font, CreateGraphics());
            _buttons.Add(new ButtonRef(l, image, miniButton));
        }

        /// <summary>
        /// Renders the whole control into a new bitmap: the background first, then every button in
        /// the given colors, while storing each button's index in _indexMap at its column and row.
        /// Buttons fill rows left to right, the same order GetButtonBounds uses, so the map matches
        /// the drawn positions.
        /// </summary>
        private void PrepBitmap(ref Bitmap bitmap, Color borderColor, Color fillColor, Color textColor, bool boldFrame)
        {
            bitmap = new Bitmap(Width, Height);
            Graphics bitmapGraphics = Graphics.FromImage(bitmap);

            // Draw background.
            DrawBackground(bitmapGraphics);

            int index = 0;
            int row = 0;
            int col = 0;
            while (index < _buttons.Count)
            {
                Rectangle buttonBounds = GetButtonBounds(index);

                DrawButton(buttonBounds, bitmapGraphics, borderColor, fillColor, textColor, _buttons[index], boldFrame);

                _indexMap[col, row] = index;

                col++;
                if (col > ColumnCount - 1)
                {
                    col = 0;
                    row++;
                }

                index++;
            }
        }

        /// <summary>
        /// Builds the normal and pressed bitmaps if they are missing; while the pressed bitmap is
        /// null, OnMouseDown shows no pressed look.
        /// </summary>
        public void Predraw()
        {
            if (_bitmapNormal == null)
                PrepBitmap(ref _bitmapNormal, SystemColors.Highlight, SystemColors.Control, SystemColors.WindowText, false);

            if (_bitmapPressed == null)
                PrepBitmap(ref _bitmapPressed, SystemColors.Highlight, SystemColors.Highlight, SystemColors.HighlightText, false);
        }

        /// <summary>
        /// Paints the whole control from the cached normal bitmap; the pressed and selected looks
        /// are copied over it separately.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Predraw();

            // And render it to the display.
            if (_bitmapNormal != null)
                e.Graphics.DrawImage(_bitmapNormal, 0, 0);
        }

        /// <summary>
        /// Drops all three cached bitmaps so the next paint renders them again with the current
        /// background and layout.
        /// </summary>
        public void Reset()
        {
            _bitmapNormal = null;
            _bitmapPressed = null;
            _bitmapSelected = null;
        }

        /// <summary>
        /// Copies the part of the background image that lies under the control into the full
        /// target, using the control's Location as the source offset; with no image it clears to
        /// BackColor.
        /// </summary>
        private void DrawBackground(Graphics g)
        {
            Rectangle tgt = new Rectangle(0, 0, Width, Height);
            Rectangle src = new Rectangle(Location.X, this.Location.Y, Width, ClientSize.Height);
            if (_backgroundImage != null)
                g.DrawImage(_backgroundImage, tgt, src, GraphicsUnit.Pixel);
            else
            {
                g.Clear(BackColor);
            }
        }

        /// <summary>
        /// Remembers which button was pressed and shows it pressed by copying its rectangle from
        /// the pressed bitmap. A press outside every button returns early, and then the base
        /// handler is not called.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            _activeIndex = GetTappedButtonIndex(new Point(e.X, e.Y));
            if (_activeIndex < 0 || _activeIndex > _buttons.Count - 1)
                return;
            if (_bitmapPressed != null)
            {
                // render the pressed version of the active button.
                Rectangle buttonBounds = GetButtonBounds(_activeIndex);
                Graphics g = CreateGraphics();
                g.DrawImage(_bitmapPressed,
                    buttonBounds,
                    buttonBounds.X, buttonBounds.Y, buttonBounds.Width, buttonBounds.Height,
                    GraphicsUnit.Pixel, _imageAttr);
            }
            base.OnMouseDown(e);
        }

        /// <summary>
        /// Restores the normal look of the pressed button and raises a click only if the release is
        /// over that same button, so sliding off cancels the click. Nothing is raised while
        /// _bitmapNormal is null.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (_activeIndex < 0 || _activeIndex > _buttons.Count - 1)
                return;
            if (_bitmapNormal != null)
            {
                // redraw the unpressed version of the active button.
                Rectangle buttonBounds = GetButtonBounds(_activeIndex);
                Graphics g = CreateGraphics();
                g.DrawImage(_bitmapNormal,
                    buttonBounds,
                    buttonBounds.X, buttonBounds.Y, buttonBounds.Width, buttonBounds.Height,
                    GraphicsUnit.Pixel, _imageAttr);

                int buttonIndex = GetTappedButtonIndex(new Point(e.X, e.Y));
                if (buttonIndex == _activeIndex)
                {
                    ClickButton(_activeIndex);
                }
            }
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Ignores indexes outside the button list, such as -1 from an empty cell or a missed tap.
        /// </summary>
        private void ClickButton(int buttonIndex)
        {
            if (buttonIndex < 0 || buttonIndex > _buttons.Count - 1)
                return;
            OnButtonPressed(new HomeButtonPressedArgs(buttonIndex));
        }

        /// <summary>
        /// Left empty so no default background fill is painted before OnPaint copies the full
        /// bitmap, which would cause flicker.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Ignore
        }

        protected virtual void OnButtonPressed(HomeButtonPressedArgs e)
        {
            HomeButtonPressed(this, e);
        }

        /// <summary>
        /// Arrow keys move the selection, and Enter or J clicks the selected button. Any other key
        /// is matched against the buttons' shortcuts in add order, and the first match wins.
        /// </summary>
        public void HandleKeyDown(KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Up:
                    SelectInDirection(Keys.Up);
                    break;
                case Keys.Down:
                    SelectInDirection(Keys.Down);
                    break;
                case Keys.Left:
                    SelectInDirection(Keys.Left);
                    break;
                case Keys.Right:
                    SelectInDirection(Keys.Right);
                    break;
                case Keys.Enter:
                    ClickSelected();
                    break;
                case Keys.J:
                    ClickSelected();
                    break;
                default:
                    for (int i = 0; i < _buttons.Count; i++)
                    {
                        ButtonRef button = (ButtonRef)_buttons[i];
                        if (e.KeyCode == button.Label.Shortcut)
                        {
                            ClickButton(i);
                            return;
                        }

                    }
                    break;
            }
        }
    }
}
