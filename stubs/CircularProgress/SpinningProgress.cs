// Stand-in for the CircularProgress library's SpinningProgress: a ring of spokes whose highlighted spoke
// moves on by one every AutoIncrementFrequency milliseconds while AutoIncrement is on.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace CircularProgress.SpinningProgress
{
    public class SpinningProgress : Control
    {
        private const int Spokes = 12;
        private readonly Timer _timer = new Timer();
        private int _segment;

        public SpinningProgress()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
            _timer.Interval = 100;
            _timer.Tick += (s, e) => { TransistionSegment = (_segment + 1) % Spokes; };
        }

        public bool AutoIncrement
        {
            get { return _timer.Enabled; }
            set { _timer.Enabled = value; }
        }

        public double AutoIncrementFrequency
        {
            get { return _timer.Interval; }
            set { _timer.Interval = Math.Max(1, (int)value); }
        }

        public int TransistionSegment
        {
            get { return _segment; }
            set { _segment = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            float cx = Width / 2f, cy = Height / 2f, outer = Math.Min(cx, cy) - 2, inner = outer / 2;
            for (int i = 0; i < Spokes; i++)
            {
                double angle = i * 2 * Math.PI / Spokes;
                int age = (_segment - i + Spokes) % Spokes;
                using (Pen pen = new Pen(Color.FromArgb(255 - age * 200 / Spokes, ForeColor), Math.Max(2f, outer / 5)))
                {
                    pen.StartCap = pen.EndCap = LineCap.Round;
                    e.Graphics.DrawLine(pen, cx + (float)(inner * Math.Cos(angle)), cy + (float)(inner * Math.Sin(angle)), cx + (float)(outer * Math.Cos(angle)), cy + (float)(outer * Math.Sin(angle)));
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
