/*
 * Three small controls that show the GPS state from the GpsIntermediateDriver singleton, which
 * they share and do not keep a copy of. GpsIndicator polls the driver on a timer and paints a
 * green or red dot. GpsDetails and SatelliteStatus change only when their update methods are
 * called. All three treat a position as a fix only when it parses and lies within the valid
 * latitude and longitude ranges.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace garsaTra.CF.Gps
{
    /// <summary>
    /// A small light: green with a fix, red without. While listening it follows the driver every
    /// two seconds.
    /// </summary>
    public class GpsIndicator : UserControl
    {
        /// <summary>
        /// Windows Forms timer, so ticks run on the UI thread. It starts disabled, so nothing polls
        /// until StartListening.
        /// </summary>
        private Timer _timer;
        /// <summary>
        /// Read by OnPaint and set only by DrawAndRefresh. It starts false, so the dot is red until
        /// the first check.
        /// </summary>
        private bool _hasFix;

        public GpsIndicator()
        {
            _timer = new Timer();
            _timer.Interval = 2000;
            _timer.Tick += new EventHandler(OnTimerTick);
        }

        public void StartListening()
        {
            _timer.Enabled = true;
        }

        public void StopListening()
        {
            _timer.Enabled = false;
        }

        public void DrawAndRefresh()
        {
            // GetPositionXml returns null unless a position parsed and both coordinates are in
            // range, so this one test covers every no-fix case.
            _hasFix = GpsIntermediateDriver.Instance.GetPositionXml() != null;
            // Refresh repaints at once, so the new colour shows without waiting for the next tick.
            Refresh();
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            DrawAndRefresh();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Brush brush = new SolidBrush(_hasFix ? Color.LimeGreen : Color.Red))
            {
                // Keeps a 4-pixel margin on each side. For example, a 24×24 control gets a 16×16
                // circle at (4, 4).
                e.Graphics.FillEllipse(brush, 4, 4, Width - 8, Height - 8);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The timer is disposed only on an explicit dispose, which stops further ticks
                // that would query the driver.
                _timer.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// The fix and the position, as text.
    /// </summary>
    public class GpsDetails : UserControl
    {
        private Label _label;

        public GpsDetails()
        {
            _label = new Label();
            _label.Dock = DockStyle.Fill;
            Controls.Add(_label);
        }

        public void UpdateDetails()
        {
            GpsPosition p = GpsIntermediateDriver.Instance.GetPosition();
            // The same validity test that GetPositionXml uses, so this label and the indicator
            // agree on whether there is a fix.
            if (p == null || !p.LatitudeValid || !p.LongitudeValid)
            {
                _label.Text = "Fix: none";
            }
            else
            {
                // The invariant culture and six decimals give, for example, 51.5 as "51.500000",
                // whatever the device's locale.
                _label.Text = String.Format(CultureInfo.InvariantCulture,
                    "Fix: yes\r\nLatitude: {0:0.000000}\r\nLongitude: {1:0.000000}", p.Latitude, p.Longitude);
            }
        }

        public void Redraw()
        {
            UpdateDetails();
            // UpdateDetails has already set the label text; Invalidate only queues a repaint of
            // this control.
            Invalidate();
        }
    }

    /// <summary>
    /// The satellites in view. The driver reports positions only, so this tells whether there is a fix.
    /// </summary>
    public class SatelliteStatus : UserControl
    {
        private Label _label;

        public SatelliteStatus()
        {
            _label = new Label();
            _label.Dock = DockStyle.Fill;
            Controls.Add(_label);
        }

        public void UpdateSatellites()
        {
            // The driver gives no satellite data, so this label shows only the same fix test as
            // the indicator.
            _label.Text = GpsIntermediateDriver.Instance.GetPositionXml() != null
                ? "Satellites: fix" : "Satellites: no fix";
        }
    }
}
