/*
 * Builds closed GraphicsPath outlines of rectangles with any chosen set of corners rounded. Each
 * public overload fills in defaults and passes the work to the private Create. Create traces the
 * outline clockwise from the top-left: a rounded corner becomes a quarter arc, a square corner
 * becomes two short lines, and straight edges join them. The result is a new GraphicsPath that the
 * caller owns and should dispose.
 */
using System.Drawing.Drawing2D;
using System.Drawing;

namespace garsaTra.Common
{
    /// <summary>
    /// It has only static members and, being abstract, is never instantiated.
    /// </summary>
    public abstract class RoundedRectangles
    {

        private static GraphicsPath Create(int x, int y, int width, int height, int radius, RectangleCorners corners)
        {
            // With x=0, y=0, width=100, height=50 and radius=5 these give xw=100, yh=50, xwr=95,
            // yhr=45, xr=5, yr=5, r2=10, xwr2=90 and yhr2=40. Each arc's bounding box is r2
            // square, so a radius above half the shorter side makes neighbouring arcs overlap.
            int xw = x + width;
            int yh = y + height;
            int xwr = xw - radius;
            int yhr = yh - radius;
            int xr = x + radius;
            int yr = y + radius;
            int r2 = radius * 2;
            int xwr2 = xw - r2;
            int yhr2 = yh - r2;

            GraphicsPath gp = new GraphicsPath();

            gp.StartFigure();

            // Top Left corner
            if ((RectangleCorners.TopLeft & corners) == RectangleCorners.TopLeft)
            {
                // The arc starts at 180 degrees, the left side, and sweeps 90 degrees clockwise to
                // the top, inside the square (x, y, r2, r2).
                gp.AddArc(x, y, r2, r2, 180, 90);
            }
            else
            {
                // A square corner is two lines meeting at the corner point, so the next edge still
                // starts at (xr, y), just as it would after an arc.
                gp.AddLine(x, yr, x, y);
                gp.AddLine(x, y, xr, y);
            }

            gp.AddLine(xr, y, xwr, y);

            // Top Right corner
            if ((RectangleCorners.TopRight & corners) == RectangleCorners.TopRight)
            {
                gp.AddArc(xwr2, y, r2, r2, 270, 90);
            }
            else
            {
                gp.AddLine(xwr, y, xw, y);
                gp.AddLine(xw, y, xw, yr);
            }

            gp.AddLine(xw, yr, xw, yhr);

            // Bottom Right corner
            if ((RectangleCorners.BottomRight & corners) == RectangleCorners.BottomRight)
            {
                // The bottom-right arc starts at 0 degrees (right side) and the bottom-left arc at
                // 90 degrees (bottom), which keeps the clockwise direction of travel.
                gp.AddArc(xwr2, yhr2, r2, r2, 0, 90);
            }
            else
            {
                gp.AddLine(xw, yhr, xw, yh);
                gp.AddLine(xw, yh, xwr, yh);
            }

            gp.AddLine(xwr, yh, xr, yh);

            // Bottom Left corner
            if ((RectangleCorners.BottomLeft & corners) == RectangleCorners.BottomLeft)
            {
                gp.AddArc(x, yhr2, r2, r2, 90, 90);
            }
            else
            {
                gp.AddLine(xr, yh, x, yh);
                gp.AddLine(x, yh, x, yhr);
            }

            gp.AddLine(x, yhr, x, yr);

            // Joins the last point (x, yr) back to the first point of the outline, so the path is
            // one closed shape.
            gp.CloseFigure();

            return gp;
        }

        /// <summary>
        /// Round rectangle only the corners specified.
        /// </summary>
        /// <param name="rect">Rectangle for the GraphicsPath</param>
        /// <param name="radius">Rounding radius for each corner</param>
        /// <param name="c">Corners to round</param>
        /// <returns>The GraphicsPath object</returns>
        public static GraphicsPath Create(Rectangle rect, int radius, RectangleCorners c)
        {
            return Create(rect.X, rect.Y, rect.Width, rect.Height, radius, c);
        }

        public static GraphicsPath Create(int x, int y, int width, int height, int radius)
        {
            return Create(x, y, width, height, radius, RectangleCorners.All);
        }

        public static GraphicsPath Create(Rectangle rect, int radius)
        {
            return Create(rect.X, rect.Y, rect.Width, rect.Height, radius);
        }

        public static GraphicsPath Create(int x, int y, int width, int height)
        {
            // 5 is the corner radius used by the overloads that omit one.
            return Create(x, y, width, height, 5);
        }

        public static GraphicsPath Create(Rectangle rect)
        {
            return Create(rect.X, rect.Y, rect.Width, rect.Height);
        }

        #region RectangleCorners

        public enum RectangleCorners
        {
            None = 0,
            TopLeft = 1,
            TopRight = 2,
            BottomLeft = 4,
            BottomRight = 8,
            /// <summary>
            /// The values are bit flags, and All is 1|2|4|8. Callers combine corners with | and
            /// Create tests each one with &amp;. For example, TopLeft|BottomRight is 9.
            /// </summary>
            All = 15
        }

        #endregion
    }
}
