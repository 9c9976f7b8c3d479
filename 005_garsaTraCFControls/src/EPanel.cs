using System.Windows.Forms;
using System.Drawing;

namespace garsaTra.CF.Controls
{
    /// <summary>
    /// A Panel with (extra) support for drawing a border
    /// </summary>
    public class EPanel : Panel
    {
        /// <summary>
        /// Get or set if a border will be drawn on the top of the Panel
        /// </summary>
        public bool DrawUpperBorder { get; set; }
        #region Constructors
        /// <summary>
        /// create a new instance of the EPanel
        /// </summary>
        public EPanel() : base()
        {
        }
        #endregion

        /// <summary>
        /// overridden OnPaint event for drawing the Panel
        /// </summary>
        /// <param name="e"></param>

        protected override void OnPaint(PaintEventArgs e)
        {
            // The background is filled here rather than in OnPaintBackground, and only inside the
            // clip rectangle.
            e.Graphics.FillRectangle(new SolidBrush(this.BackColor), e.ClipRectangle);
            base.OnPaint(e);
            if (DrawUpperBorder)
            {
                // Drawn after base.OnPaint, so the one-pixel line along the top edge sits over the
                // panel's content.
                e.Graphics.DrawLine(new Pen(SystemColors.WindowFrame), 0, 0, Width, 0);
            }
        }

        /// <summary>
        /// overridden OnPaintBackground event to draw the background of the
        /// panel
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // don't paint background
        }
    }

}
