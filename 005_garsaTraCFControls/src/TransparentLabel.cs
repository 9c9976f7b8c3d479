using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace garsaTra.CF.Controls
{
    /// <summary>
    /// Label with a transparent background.
    /// </summary>
    public class TransparentLabel : Label
    {
        private System.ComponentModel.IContainer components;

        private Control paintParent;

        /// <summary>
        /// Dispose this TransparentLabel
        /// </summary>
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
            this.components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// Sets the TransparentLabel to be multiline (split to be more than one line).
        /// </summary>
        public bool Multiline { get; set; }

        #region Transparent control routines
        /// <summary>
        /// Override OnParentChanged to reset the parent behavior so that
        /// the Label is "draw-only" for the designer
        /// </summary>
        /// <param name="e"></param>
        protected override void OnParentChanged(EventArgs e)
        {
            // The label never shows itself. DrawLabel paints its text onto the parent's surface
            // instead, so whatever the parent has drawn underneath stays visible around the
            // letters.
            this.Visible = false;
            if (paintParent != null)
            {
                paintParent.Paint -= new PaintEventHandler(DrawLabel);
            }
            paintParent = Parent;
            if (paintParent != null)
            {
                paintParent.Paint += new PaintEventHandler(DrawLabel);
            }
            base.OnParentChanged(e);
        }

        /// <summary>
        /// PaintEventHandler to be added to the parent's paint event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DrawLabel(object sender, PaintEventArgs e)
        {
            // A disabled label draws nothing at all, not even greyed text.
            if (!this.Enabled)
            {
                return;
            }

            // When wrapping, 3% of the width is kept free. For example, a width of 200 gives a
            // margin of 6, so each line may be up to 194 px wide.
            int widthMargin = (int)(this.Width * 0.03);
            string remainingText = this.Text.Trim();
            List<string> lines = new List<string>();

            if (!Multiline) // If the TransparentLabel is one line.
            {
                bool isTruncated = false;
                // Characters are dropped one at a time until the text plus "..." plus 3 px fits
                // the width, or none are left. The ellipsis is added only when at least one character was cut.
                while (remainingText.Length > 0 && e.Graphics.MeasureString(String.Format("{0}...", remainingText.Trim()), this.Font).Width + 3 > this.Width)
                {
                    // Truncate the string.
                    remainingText = remainingText.Substring(0, remainingText.Length - 1).Trim();
                    isTruncated = true;
                }
                if (isTruncated) remainingText += "...";
                lines.Add(remainingText);
            }
            // If the TransparentLabel is multiline.
            else
            {
                string origText = remainingText;
                int totalLength;
                int currentLength;

                do
                {
                    totalLength = origText.Length;
                    currentLength = origText.Length;

                    // Shrinks the candidate line one character at a time until it fits the width
                    // minus the margin.
                    while (e.Graphics.MeasureString(origText.Substring(0, currentLength), this.Font).Width > this.Width - widthMargin)
                    {
                        --currentLength;
                    }

                    // When the line had to be cut, it backs up to the last space so that a word is
                    // not split across lines.
                    if (currentLength < totalLength)
                    {
                        int fitLength = currentLength;
                        while(currentLength > 0 && origText.Substring(currentLength-1,1) != " ")
                        {
                            --currentLength;
                        }
                        if (currentLength == 0) currentLength = Math.Max(fitLength, 1);
                    }
                    lines.Add(origText.Substring(0, currentLength).Trim());
                    // The loop ends once the whole remainder fits on one line, which is when
                    // currentLength equals totalLength.
                    origText = origText.Substring(currentLength, origText.Length - currentLength).Trim();

                } while (currentLength != totalLength);
            } // End else.

            // Every line advances by the height of the first line.
            SizeF fontSize = e.Graphics.MeasureString(lines[0], this.Font);
            int fontHeight = (int)fontSize.Height;
            int min = 0;
            // Drawing starts at the label's top in parent coordinates, because the Graphics
            // belongs to the parent.
            int max = this.Bounds.Y;
            for (int i = 0; i < lines.Count; ++i)
            {
                string printLine = lines[i];
                if (this.TextAlign == ContentAlignment.TopLeft)
                {
                    min = 0;
                }
                else if (this.TextAlign == ContentAlignment.TopCenter)
                {
                    min = (int)((this.Width / 2.0) - (e.Graphics.MeasureString(printLine, this.Font).Width / 2.0));
                }
                else
                {
                    min = (int)(this.Width - e.Graphics.MeasureString(printLine, this.Font).Width);
                }
                e.Graphics.DrawString(printLine, this.Font, new SolidBrush(ForeColor), this.Bounds.X + min, max);
                max += fontHeight;
            }
        }

        /// <summary>
        /// TransparentLabels don't have a draw surface to invalidate, so we 
        /// need to override refresh and invalidate the parent surface
        /// </summary>
        public override void Refresh()
        {
            // Get our screen rect
            Rectangle rect = this.Bounds;

            // create a new one, relative to the parent
            Rectangle newRect = new Rectangle(rect.Left, this.Bounds.Top, this.ClientRectangle.Width, this.ClientRectangle.Height);

            // invalidate that rect on the parent
            Parent.Invalidate(newRect);

            // update the parent
            Parent.Update();
        }
        #endregion Transparent control routines
    }
}
