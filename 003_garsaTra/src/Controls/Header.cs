/*
 * Paints its own heading: the text at the left, centred vertically, then a one-pixel line in the
 * bar colour running from four pixels past the text to the right edge. Each property setter
 * invalidates the control, so the next paint uses the new value.
 */
using System.Drawing;
using System.Windows.Forms;

namespace garsaTra.Controls
{
    /// <summary>
    /// A section heading for forms: the heading text followed by a bar to the right edge.
    /// </summary>
    public class Header : UserControl
    {
        private string _heading = string.Empty;
        private Color _headingForeColor = SystemColors.ControlText;
        private Color _barColor = SystemColors.ControlLight;

        public Header()
        {
            // ResizeRedraw repaints the whole control on resize, so the line follows a new width;
            // double buffering avoids flicker.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        public string Heading
        {
            get { return _heading; }
            // Null is stored as an empty string, so measuring and drawing always get text.
            set { _heading = value ?? string.Empty; Invalidate(); }
        }

        public Color HeadingForeColor
        {
            get { return _headingForeColor; }
            set { _headingForeColor = value; Invalidate(); }
        }

        public Color BarColor
        {
            get { return _barColor; }
            set { _barColor = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Size text = TextRenderer.MeasureText(e.Graphics, _heading, Font);
            // For a client height of 24 and text 16 high, top is 4.
            int top = (ClientSize.Height - text.Height) / 2;
            TextRenderer.DrawText(e.Graphics, _heading, Font, new Point(0, top), _headingForeColor);
            int left = text.Width + 4;
            // When the text fills the width, no line is drawn.
            if (left < ClientSize.Width)
            {
                using (Pen pen = new Pen(_barColor))
                {
                    e.Graphics.DrawLine(pen, left, ClientSize.Height / 2, ClientSize.Width, ClientSize.Height / 2);
                }
            }
        }
    }
}
