using System;
using System.Text;
using System.Threading;
using garsaTra.Common;

namespace garsaTra
{
    /// <summary>
    /// Carries the serial number of a badge touched on the USB badge reader, as the host shows it: 16 hex digits, the
    /// family code, the six button bytes high byte first and the check code.
    /// </summary>
    public class KeytabTouchedArgs : EventArgs
    {
        public KeytabTouchedArgs(string serialNumber)
        {
            SerialNumber = serialNumber;
        }

        public string SerialNumber { get; private set; }
    }

    /// <summary>
    /// The USB HID badge reader (KeytabReader opens it as 1CC1/0006). Each input report it sends is one badge touch:
    /// the family code, then the six button bytes low byte first, as the badge gives them on the 1-Wire bus. It
    /// reports the reader plugged in and pulled out, and reads touches while the reader is open.
    /// </summary>
    public class HIDKeytabReader : IDisposable
    {
        public delegate void KeytabReaderFoundHandler(object sender, EventArgs e);
        public delegate void KeytabReaderNotFoundHandler(object sender, EventArgs e);
        public delegate void KeytabTouchedHandler(object sender, KeytabTouchedArgs e);

        public event KeytabReaderFoundHandler KeytabReaderFound;
        public event KeytabReaderNotFoundHandler KeytabReaderNotFound;
        public event KeytabTouchedHandler KeytabTouched;

        private readonly HID _hid;
        private readonly object _lock = new object();
        private bool _disposed;

        public HIDKeytabReader(string vendor, string product)
        {
            _hid = new HID(vendor, product);
            _hid.TimeOut = 500;
            _hid.OnInserted += _hid_OnInserted;
            _hid.OnRemoved += _hid_OnRemoved;
            new Thread(Listen) { IsBackground = true, Name = "Keytab reader" }.Start();
        }

        public bool Connected
        {
            get { return _hid.Connected; }
        }

        public bool Connect()
        {
            return _hid.Connect();
        }

        void _hid_OnInserted()
        {
            if (KeytabReaderFound != null) KeytabReaderFound(this, EventArgs.Empty);
        }

        void _hid_OnRemoved()
        {
            if (KeytabReaderNotFound != null) KeytabReaderNotFound(this, EventArgs.Empty);
        }

        /// <summary>
        /// Reads the reader's reports until disposed; while it is missing, looks for it again every half second.
        /// </summary>
        void Listen()
        {
            while (true)
            {
                bool connected;
                lock (_lock)
                {
                    if (_disposed) return;
                    connected = _hid.Connected;
                }
                if (!connected)
                {
                    Thread.Sleep(500);
                    continue;
                }

                byte[] report = _hid.Read();
                if (report != null && KeytabTouched != null)
                {
                    KeytabTouched(this, new KeytabTouchedArgs(SerialNumber(_hid.RemoveByteZero(report))));
                }
            }
        }

        /// <summary>
        /// Family code, the button bytes from the last to the first, and the check code of those (009's KeytabCRC), the
        /// form of a serial number that 009's TimeRecord gives for a touch record.
        /// </summary>
        static string SerialNumber(byte[] touch)
        {
            StringBuilder sn = new StringBuilder(touch[0].ToString("X2"));
            for (int i = 6; i > 0; i--) sn.Append(touch[i].ToString("X2"));
            sn.Append(new KeytabCRC().GenerateCRC(sn.ToString()));
            return sn.ToString();
        }

        public void Dispose()
        {
            lock (_lock)
            {
                _disposed = true;
                _hid.Dispose();
            }
        }
    }
}
