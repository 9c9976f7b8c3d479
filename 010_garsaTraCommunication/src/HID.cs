/*
 * Implements ICommunication over a USB HID device through garsaTra.HID, which is opened with a
 * fixed first argument and one of two product ID strings chosen by BootloaderMode. Connect creates
 * that object on first use and keeps it. Changing BootloaderMode disposes it, so the next Connect
 * opens the other product ID. Write and Read lock the instance, raise Status at progress 1 and
 * 100, and report any failure as NoConnectionException; Read returns one whole report per call.
 */
using System;

namespace garsaTra.Communication
{
    class HID : ICommunication, IDisposable
    {
        private const string _productID = "0009";
        private const string _productIDBootloaderMode = "000A";
        private garsaTra.HID _hid;
        private bool _bootloaderMode;

        public HID()
        {
        }

        public event CommunicationStatusHandler Status;

        #region ICommunication Members

        public CommunicationType CommunicationType
        {
            get { return CommunicationType.HID; }
        }

        public bool Connect(long address)
        {
            //ignore address
            return Connect();

        }

        public bool Connect(long address, string pin)
        {
            //ignore address and pin
            return Connect();
        }

        public bool Connect()
        {
            if (_hid == null)
            {
                // Built once and reused until Disconnect or a BootloaderMode change clears it; the
                // address and PIN overloads also end up here.
                _hid = new garsaTra.HID("1CC1", BootloaderMode ? _productIDBootloaderMode : _productID);
            }

            // Reset to one second on every Connect; Read sets its own timeout before reading.
            _hid.TimeOut = 1000;
            if (!_hid.Connected)
            {
                _hid.Connect();
            }

            return _hid.Connected;
        }

        public bool BootloaderMode
        {
            get
            {
                return _bootloaderMode;
            }
            set
            {
                // Disposes only on a real change and only when an object exists, so setting the
                // same value keeps the current connection.
                if (value != _bootloaderMode && _hid != null)
                {
                    _hid.Dispose();
                    _hid = null;
                }
                _bootloaderMode = value;
            }
        }

        public bool HasDevice
        {
            get
            {
                // Same test as Connected: true only with an open HID connection, not merely an
                // attached device.
                return _hid != null && _hid.Connected;
            }
        }

        public void Disconnect()
        {
            if (_hid != null)
            {
                _hid.Disconnect();
                _hid.Dispose();
                _hid = null;
            }
        }


        public bool Connected
        {
            get
            {
                return _hid != null && _hid.Connected;
            }
        }

        public void Write(byte[] data)
        {
            lock (this)
            {
                try
                {
                    if (Connected)
                    {
                        if (Status != null)
                        {
                            Status(this, new CommunicationStatusEventArgs(CommunicationStatusType.Sending, 1, string.Format("Sending {0} byte{1}", data.Length, data.Length != 1 ? "s" : "")));
                        }
                        _hid.Write(data);
                        if (Status != null)
                        {
                            Status(this, new CommunicationStatusEventArgs(CommunicationStatusType.Sending, 100, "Sent"));
                        }

                    }
                    else
                    {
                        throw new NoConnectionException();
                    }
                }
                catch
                {
                    throw new NoConnectionException();
                }
            }
        }

        public byte[] Read(int length)
        {
            return Read(length, 10000);

        }

        public byte[] Read(int length, int timeOut)
        {
            // Waits 100 ms before every read and raises the Receiving event outside the lock.
            System.Threading.Thread.Sleep(100);

            if (Status != null)
            {
                Status(this, new CommunicationStatusEventArgs(CommunicationStatusType.Receiving, 1, string.Format("Receiving {0} byte{1}", length, length != 1 ? "s" : "")));
            }

            byte[] data = new byte[length];

            lock (this)
            {
                try
                {
                    // Applies this call's timeout, replacing the one-second value set by Connect.
                    _hid.TimeOut = timeOut;
                    // One HID read returns a whole report, no matter how many bytes were asked
                    // for, so length only sets the size reported in the status message.
                    data = _hid.Read();
                    if (data != null)
                    {
                        // The report passes through RemoveByteZero before it is raised and
                        // returned, so callers should use the returned array's length, not the
                        // requested one.
                        data = _hid.RemoveByteZero(data);
                    }
                    else
                    {
                        // When nothing arrives before the timeout, the read fails.
                        throw new NoConnectionException();
                    }


                    if (Status != null)
                    {
                        Status(this, new CommunicationStatusEventArgs(CommunicationStatusType.Receiving, 100, string.Format("Received: {0}", BitConverter.ToString(data))));
                    }

                }
                catch (Exception)
                {
                    // A null _hid when not connected, a timeout and the empty-read case all end as
                    // NoConnectionException.
                    throw new NoConnectionException();
                }
            }
            return data;
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Skips Disconnect when nothing was ever opened.
            if (_hid != null)
            {
                Disconnect();
            }
        }

        #endregion
    }
}
