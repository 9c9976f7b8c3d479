/*
 * Implements ICommunication over infrared with InTheHand's IrDAClient: it connects to the first
 * device that discovery finds, at the IrCOMM service, and keeps the resulting NetworkStream.
 * Connect, HasDevice and Connected each create a client when none exists, so reading them after
 * Disconnect allocates a new one. Write and Read lock the instance, set stream timeouts only where
 * the stream supports them, raise Status at progress 1 and 100, and report every failure as
 * NoConnectionException. Addresses, PINs and bootloader mode are ignored.
 */
using System;
using System.Net.Sockets;
using InTheHand.Net;
using InTheHand.Net.Sockets;

namespace garsaTra.Communication
{
    class IrDA : ICommunication, IDisposable
    {
        private NetworkStream _stream;
        private IrDAClient _irdaClient;

        public IrDA()
        {
        }

        public event CommunicationStatusHandler Status;

        #region ICommunication Members

        public CommunicationType CommunicationType
        {
            get { return CommunicationType.IrDA; }
        }

        public bool Connect(long address)
        {
            // Address and PIN are ignored; the device is always picked by discovery.
            return Connect();
        }

        public bool Connect(long address, string pin)
        {
            return Connect();
        }

        public bool Connect()
        {
            // Stays false unless this call opens a new link, so it is also false when the client
            // was already connected or any step threw.
            bool result = false;
            try
            {
                if (_irdaClient == null)
                {
                    _irdaClient = new IrDAClient();

                }

                if (!_irdaClient.Connected)
                {
                    // Nine-wire mode is set on the socket before the connect call, on each
                    // attempt.
                    _irdaClient.Client.SetSocketOption(IrDASocketOptionLevel.IrLmp, IrDASocketOptionName.NineWireMode, true);

                    IrDADeviceInfo[] devices = _irdaClient.DiscoverDevices();
                    IrDAAddress irdaAddr = null;

                    // Only the first discovered device is used; when none is found, no connect is
                    // attempted and the result stays false.
                    if (devices.Length > 0)
                    {
                        irdaAddr = devices[0].DeviceAddress;
                    }


                    if (irdaAddr != null)
                    {
                        IrDAEndPoint irdaEP = new IrDAEndPoint(irdaAddr, "IrDA:IrCOMM"); //IrCOMM is the serial port emulation

                        if (Connected)
                        {
                            Disconnect();
                        }

                        _irdaClient.Connect(irdaEP);
                        _stream = _irdaClient.GetStream();
                        result = true;
                    }
                }
            }
            catch
            {
            }

            return result;
        }

        public bool BootloaderMode
        {
            get
            {
                // There is no bootloader mode here; the getter is always false.
                return false;
            }
            set
            {
                //ignore, not necessary
            }
        }

        public bool HasDevice
        {
            get
            {
                bool result = false;

                try
                {

                    if (_irdaClient == null)
                    {
                        _irdaClient = new IrDAClient();
                    }

                    // True whenever discovery completes without an exception, even when it finds
                    // no device; it also leaves a client in place for later calls.
                    _irdaClient.DiscoverDevices();
                    result = true;
                }
                catch
                {
                }

                return result;
            }
        }

        public void Disconnect()
        {
            if (_stream != null)
            {
                _stream.Close();
                _stream.Dispose();
                _stream = null;
            }

            if (_irdaClient != null)
            {
                // The stream is closed before the client; after both are nulled, the next
                // Connected or Connect builds a fresh client.
                _irdaClient.Close();
                _irdaClient.Dispose();
                _irdaClient = null;
            }
        }



        public bool Connected
        {
            get
            {

                bool result = false;

                try
                {

                    if (_irdaClient == null)
                    {
                        _irdaClient = new IrDAClient();
                    }

                    // Exceptions from creating the client or reading its state yield false.
                    result = _irdaClient.Connected;
                }
                catch
                {
                }

                return result;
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
                        //Write command
                        if (Status != null)
                        {
                            Status(this, new CommunicationStatusEventArgs(CommunicationStatusType.Sending, 1, string.Format("Sending {0} byte{1}", data.Length, data.Length != 1 ? "s" : "")));
                        }

                        // Timeouts are set only on streams that report support for them.
                        if (_stream.CanTimeout)
                        {
                            _stream.WriteTimeout = 10000;
                        }
                        _stream.Write(data, 0, data.Length);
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
                    // Any failure, including the NoConnectionException from the else branch, is
                    // rethrown as a new NoConnectionException.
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
            // Sleeps 10 ms before each read and raises the Receiving event outside the lock.
            System.Threading.Thread.Sleep(10);

            if (Status != null)
            {
                Status(this, new CommunicationStatusEventArgs(CommunicationStatusType.Receiving, 1, string.Format("Receiving {0} byte{1}", length, length != 1 ? "s" : "")));
            }

            byte[] data = new byte[length];

            lock (this)
            {
                try
                {
                    // Loops until length bytes have arrived, each read writing at offset
                    // data.Length - remaining; a length of 0 skips the loop and returns an empty
                    // array.
                    int remaining = data.Length;
                    int read = 0;
                    while (remaining > 0)
                    {
                        if (_stream.CanTimeout)
                        {
                            _stream.ReadTimeout = timeOut;
                        }
                        read = _stream.Read(data, data.Length - remaining, remaining);
                        if (read > 0)
                        {
                            remaining -= read;
                        }
                        else
                        {
                            // A zero-byte read means the link closed before all data arrived.
                            throw new NoConnectionException();
                        }
                    }

                    if (Status != null)
                    {
                        Status(this, new CommunicationStatusEventArgs(CommunicationStatusType.Receiving, 100, string.Format("Received: {0}", BitConverter.ToString(data))));
                    }

                }
                catch (Exception)
                {
                    // Timeouts, a null stream and the early-close case all become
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
            if (_irdaClient != null)
            {
                Disconnect();
            }
        }

        #endregion
    }
}
