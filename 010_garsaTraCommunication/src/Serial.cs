/*
 * Drives a device over a classic COM port at 115200 baud, 8 data bits, no parity and one stop bit.
 * Connect opens the port by number. Write runs a one-byte handshake before sending the payload.
 * Read loops until the requested count arrives. Both lock the instance and report progress through
 * Status. Failures other than a read timeout surface as NoConnectionException.
 */
using System;
using System.IO.Ports;
using System.Threading;
using garsaTra.Logging;

namespace garsaTra.Communication
{
    /// <summary>
    /// Classic Serial Port COM1 - COM999 Usage
    /// </summary>
    public class Serial : ICommunication
    {
        private SerialPort _serial = null;
        /// <summary>
        /// Port number from the last Connect(long) call, reused by the other overloads; it stays 0
        /// until set, which gives "COM0".
        /// </summary>
        private int _portNumber = 0;

        public void Disconnect()
        {
        }

        public bool Connect()
        {
            return Connect(_portNumber);
        }

        public bool Connect(long address)
        {
            // Stored before opening, so a failed open still changes the port later reconnects use.
            _portNumber = (int)address;
            bool connected = false;
            try
            {

                // An earlier port is closed and disposed first, so reconnecting never holds two
                // handles.
                if (_serial != null)
                {
                    if (_serial.IsOpen)
                        _serial.Close();
                    _serial.Dispose();
                    _serial = null;
                }

                _serial = new SerialPort(string.Format("COM{0}", address), 115200, Parity.None, 8, StopBits.One);
                _serial.Open();
                connected = true;
            }
            catch (Exception ex)
            {
                // Open errors are logged and swallowed, and the method returns false instead of
                // throwing.
                Log.Error("COM Port: {0}, error: {1}", false, address, ex.Message);
            }
            return connected;
        }

        public bool Connect(long address, string pin)
        {
            // The PIN plays no part on a serial line; this reconnects to the stored port number.
            return Connect(_portNumber);
        }

        public CommunicationType CommunicationType
        {
            get
            {
                return CommunicationType.Serial;
            }
        }

        public bool Connected
        {
            get
            {
                return (_serial != null && _serial.IsOpen);
            }
        }

        public bool HasDevice
        {
            get
            {
                return true;
            }
        }

        public void Write(byte[] data)
        {
            // Handshake: send 0x00 and read one reply byte, pausing 20 ms around the send. If the
            // reply is 0x00, the payload goes out. If it is the StatusPacket byte, the next 11
            // bytes are read and discarded, and Write recurses to retry the handshake. Any other
            // reply returns without sending. A timeout on the reply byte propagates as
            // TimeoutException.
            Thread.Sleep(20);
            WriteToSerial(new byte[] { 0x00 });
            Thread.Sleep(20);
            byte[] b = Read(1);
            if (b.Length > 0)
            {
                switch (b[0])
                {
                    case 0x00:
                        WriteToSerial(data);
                        break;
                    case (byte)JobClock.DataSegment.StatusPacket:
                        b = Read(11);
                        Write(data);
                        break;
                }
            }
        }

        public void WriteToSerial(byte[] data)
        {
            // Locking on the instance keeps a write from interleaving with a Read on another
            // thread.
            lock (this)
            {
                try
                {
                    if (Connected)
                    {
                        if (Status != null)
                            Status(this, new CommunicationStatusEventArgs(CommunicationStatusType.Sending, 1, string.Format("Sending {0} byte{1}", data.Length, data.Length != 1 ? "s" : "")));
                        _serial.WriteTimeout = 2500; //ms
                        _serial.Write(data, 0, data.Length);
                        if (Status != null)
                            Status(this, new CommunicationStatusEventArgs(CommunicationStatusType.Sending, 100, "Sent"));
                    }
                    else
                    {
                        throw new NoConnectionException();
                    }
                }
                catch
                {
                    // This catch-all also converts the not-connected throw above and write
                    // timeouts of 2500 ms into NoConnectionException.
                    throw new NoConnectionException();
                }
            }
        }

        public byte[] Read(int length)
        {
            return Read(length, 2500);
        }

        public byte[] Read(int length, int timeOut)
        {
            Thread.Sleep(10);
            if (Status != null)
                Status(this, new CommunicationStatusEventArgs(CommunicationStatusType.Receiving, 1, string.Format("Receiving {0} byte{1}", length, length != 1 ? "s" : "")));
            byte[] buffer = new byte[length];
            lock (this)
            {
                try
                {
                    // The loop fills the buffer at offset length minus left. For example, with
                    // length 11 and a first read of 4, the next read starts at offset 4 for 7
                    // bytes. A read returning 0 ends the loop, leaving the remaining bytes zero.
                    int left = buffer.Length;
                    int bytesRead = 0;
                    while (left > 0)
                    {
                        // The timeout applies to each underlying read, not to the whole message.
                        _serial.ReadTimeout = timeOut;
                        bytesRead = _serial.Read(buffer, buffer.Length - left, left);

                        if (bytesRead > 0)
                            left -= bytesRead;
                        else
                            left = 0;
                    }
                    if (Status != null)
                        Status(this, new CommunicationStatusEventArgs(CommunicationStatusType.Receiving, 100, string.Format("Received: {0}", BitConverter.ToString(buffer))));
                }
                catch (TimeoutException tex)
                {
                    // Timeouts are kept distinct so callers can tell a silent device from a lost
                    // port.
                    throw tex;
                }
                catch (Exception)
                {
                    // Any other failure, including reading before Connect while _serial is null,
                    // becomes NoConnectionException.
                    throw new NoConnectionException();
                }
            }
            return buffer;
        }

        public bool BootloaderMode
        {
            get
            {
                // Serial links report no bootloader mode, and the setter discards its value.
                return false;
            }
            set
            {
            }
        }

        public event CommunicationStatusHandler Status;

        public void Dispose()
        {
            // Disconnect does nothing here, so the port is released only by this method or
            // replaced by the next Connect.
            if (_serial != null)
            {
                if (_serial.IsOpen)
                    _serial.Close();
                _serial.Dispose();
            }
        }
    }
}
