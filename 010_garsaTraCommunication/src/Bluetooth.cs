/*
 * Wraps an InTheHand BluetoothClient as an ICommunication transport that exchanges raw bytes with
 * a device over the serial-port service. The static properties query the local radio. Connect
 * optionally pairs with a PIN, opens the link and keeps its NetworkStream. Write and Read then
 * move bytes over that stream under a lock on the instance, raise Status at progress 1 and 100,
 * and turn every failure into NoConnectionException. Disconnect, also reached through Dispose,
 * removes a pairing made by Connect and releases the stream and client; Connect calls it first, so
 * each connection starts on a new client.
 */
using System;
using System.Net.Sockets;
using garsaTra.Logging;
using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;

namespace garsaTra.Communication
{
    public class Bluetooth : ICommunication, IDisposable
    {
        /// <summary>
        /// Address passed to the last Connect that got as far as opening the stream; zero until
        /// then.
        /// </summary>
        private long _address;
        private BluetoothClient _btClient;
        private NetworkStream _stream;
        /// <summary>
        /// True only when a PairRequest made by Connect succeeded; Disconnect reads it to decide
        /// whether to remove the pairing.
        /// </summary>
        private bool _paired;

        public Bluetooth()
        {
            // Connect disposes and replaces this client, so it serves only calls made before the
            // first Connect, such as DiscoverDevices.
            _btClient = new BluetoothClient();
        }

        public event CommunicationStatusHandler Status;

        #region Static

        public static bool SupportedRadio
        {
            get
            {
                // Logs the support flag on every read of the property.
                Log.Information("Bluetooth Radio Supported: {0}", BluetoothRadio.IsSupported);
                return BluetoothRadio.IsSupported;
                
            }
        }

        public static bool RadioOn
        {
            get
            {
                bool result = false;

                // Only the first radio in the list is consulted.
                BluetoothRadio[] radios = BluetoothRadio.AllRadios;
                if (radios != null && radios.Length > 0)
                {
                    Log.Information("Bluetooth Radio Mode: {0}", radios[0].Mode);
                    // Any mode other than PowerOff counts as on; with no radio the result stays
                    // false.
                    result = !(radios[0].Mode == RadioMode.PowerOff);
                }

                return result;
            }
        }

        public static string RadioManufacturer
        {
            get
            {
                // Stays empty when no radio is found.
                string result = string.Empty;

                BluetoothRadio[] radios = BluetoothRadio.AllRadios;

                if (radios != null && radios.Length > 0)
                {
                    result = radios[0].Manufacturer.ToString();
                }

                return result;
            }
        }

        public static bool IsWidcomm
        {
            get
            {
                bool result = false;
                BluetoothRadio[] radios = BluetoothRadio.AllRadios;

                if (radios != null && radios.Length > 0)
                {
                   // Decides by the namespace of the first radio's security implementation type,
                   // lower-cased so the match ignores case.
                   result = radios[0].StackFactory.BluetoothSecurity.GetType().Namespace.ToLower().Contains("widcomm");
                }

                return result;
            }
        }

        #endregion

        #region ICommunication Members

        public bool BootloaderMode
        {
            get
            {
                // This transport has no bootloader mode: the getter is always false and the setter
                // discards its value.
                return false;
            }
            set
            {
            }
        }

        public bool HasDevice
        {
            // Reports only that the platform supports a radio, not that any device is reachable or
            // connected.
            get { return SupportedRadio; }
        }

        public BluetoothRadio BluetoothRadio
        {
            get
            {
                // Inside this property the name binds to the BluetoothRadio type, so this returns
                // the library's primary radio rather than recursing.
                return BluetoothRadio.PrimaryRadio;
            }
        }

        public long Address
        {
            get { return _address; }
        }

        public BluetoothDeviceInfo[] DiscoverDevices()
        {
            // Asks the current client for at most 40 devices, with the remembered and unknown
            // flags set.
            return _btClient.DiscoverDevices(40, false, true, true);
        }

        public CommunicationType CommunicationType
        {
            get { return CommunicationType.Bluetooth; }
        }

        /// <summary>
        /// Obsolete member, included for legacy purposes.
        /// </summary>
        /// <returns>False</returns>
        [Obsolete("Please use Connect(long) instead", false)]
        public bool Connect()
        {
            return false;
        }

        public bool Connect(long address)
        {
            // An empty PIN makes the three-argument overload skip pairing.
            return Connect(address, string.Empty);
        }

        public bool Connect(long address, string pin)
        {
            _paired = false;
            // pin must not be null, since it is trimmed before the try block is entered.
            pin = pin.Trim();

            try
            {
                // Drops any previous stream and client first, so a repeated Connect does not leave
                // the old link open.
                Disconnect();

                _btClient = new BluetoothClient();

                // Pairing is tried only for a nonblank PIN; if the pair request fails, the result
                // is logged and the connect is still attempted.
                if (pin.Length > 0)
                {
                    _paired = BluetoothSecurity.PairRequest(new BluetoothAddress(address), pin);
                    Log.Information("Bluetooth Pairing Key: {0}, Paired: {1}", "****", _paired);
                }

                Log.Information("Bluetooth Connecting to {0}", address);
                _btClient.Connect(new BluetoothEndPoint(new BluetoothAddress(address), BluetoothService.SerialPort));
                _stream = _btClient.GetStream();
                // Five-second defaults; Write and Read set their own timeouts before each use.
                _stream.ReadTimeout = 5000;
                _stream.WriteTimeout = 5000;
                Log.Information("Bluetooth Connected {0}", _btClient.Connected);
                _address = address;
            }
            catch (SocketException se)
            {
                // Only socket errors are caught and logged; the return value then comes from the
                // new client's Connected flag, and any other exception propagates.
                Log.Warning("Bluetooth Connect: {0}", se.Message);
            }

            return _btClient.Connected;
        }

        public bool Connected
        {
            // False both before Connect and after Disconnect, which nulls the client.
            get { return (_btClient != null && _btClient.Connected); }
        }

        public bool Paired
        {
            get { return _paired; }
        }

        public void Write(byte[] data)
        {
            // Locking the instance keeps Write and Read from interleaving on the shared stream.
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

                        // Raises the write timeout to ten seconds for each send.
                        _stream.WriteTimeout = 10000;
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
                    // Any failure, including the NoConnectionException from the else branch and
                    // stream timeouts, is rethrown as a new NoConnectionException without the
                    // original error.
                    throw new NoConnectionException();
                }
            }
        }

        public byte[] Read(int length)
        {
            // Uses a ten-second timeout for each underlying read.
            return Read(length, 10000);

        }

        public byte[] Read(int length, int timeOut)
        {
            // Sleeps 10 ms before every read and raises the Receiving event outside the lock.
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
                    // Fills the buffer in pieces: for length 6, a first read of 4 bytes writes at
                    // offset 0 and leaves 2, and the next read writes at offset 6 - 2 = 4; a
                    // length of 0 returns an empty array.
                    int remaining = data.Length;
                    int read = 0;
                    while (remaining > 0)
                    {
                        // The timeout applies to each Stream.Read call, not to the whole loop.
                        _stream.ReadTimeout = timeOut;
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
                    // A timeout, a null stream when not connected and the early-close case all end
                    // as NoConnectionException.
                    throw new NoConnectionException();
                }
            }

            return data;
        }

        public void Disconnect()
        {
            Log.Information("Disconnecting");
            // Unpairs only a device this instance paired, then clears the flag so a second call
            // does not repeat the removal.
            if (_paired)
            {
                Log.Information("Removing Paired Device: {0}", _address);
                BluetoothSecurity.RemoveDevice(new BluetoothAddress(_address));
                _paired = false;
            }

            if (_stream != null)
            {
                _stream.Close();
                _stream.Dispose();
                _stream = null;
            }

            if (_btClient != null)
            {
                _btClient.Dispose();
                // With both fields nulled, a further Disconnect or Dispose only logs.
                _btClient = null;
            }
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Disconnect();
        }

        #endregion
    }
}
