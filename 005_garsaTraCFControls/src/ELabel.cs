/*
 * Draws a flat, single-line label whose text is cut short with "..." when it would not fit the
 * control's width, then placed by TextAlign. The text is always vertically centred. The component
 * container is created in InitializeComponent and released in Dispose.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

/// Custom label control class definition for easy use of garsaTra client
// :flat label, non selectable
// - auto shortened text if text is larger than text box width
// :using specified text alignment
namespace garsaTra.CF.Controls
{
    public class ELabel : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components;

        private ContentAlignment _textAlign;
        public ContentAlignment TextAlign
        {
            get { return _textAlign; }
            set { _textAlign = value; }
        }

        public ELabel()
        {
            InitializeComponent();
        }
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            string txt = this.Text;
            SizeF sz = e.Graphics.MeasureString(txt, this.Font);

            // Shortening also starts when the text exactly equals the width.
            if (sz.Width >= this.Width)
            {
                // Each pass drops the last character and any trailing spaces until the text plus
                // "..." plus a 3-pixel margin fits. If nothing fits, the text becomes empty and
                // only "..." is drawn.
                while (txt.Length > 0 && (e.Graphics.MeasureString(txt.Trim() + "...", this.Font).Width + 3) > this.Width)
                {
                    //remove space and one char, and then add...
                    txt = txt.Substring(0, txt.Length - 1).Trim();
                }
                txt = txt + "...";
            }
            SizeF size = e.Graphics.MeasureString(txt, this.Font);
            // Y goes negative when the font is taller than the control.
            float Y = ((float)this.Height / 2.0F) - (size.Height / 2);
            float X;
            if (this.TextAlign == ContentAlignment.TopLeft)
            {
                X = 1.0f;
            }
            else if (this.TextAlign == ContentAlignment.TopCenter)
            {
                X = ((float)this.Width / 2.0F) - (size.Width / 2);
            }
            else
            {
                // Every other alignment, including MiddleLeft and BottomLeft, is drawn flush
                // against the right edge.
                X = (float)this.Width - size.Width;
            }
            RectangleF sizeing = new RectangleF(X, Y, size.Width, this.Height);
            e.Graphics.DrawString(txt, this.Font, new SolidBrush(this.ForeColor), sizeing);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
