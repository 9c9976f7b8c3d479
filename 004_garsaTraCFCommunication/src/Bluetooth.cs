using System;
using System.Net.Sockets;
using InTheHand.Net;
using InTheHand.Net.Bluetooth;
using InTheHand.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;

namespace garsaTra.CF.Communication
{
	/// <summary>
	/// Wraps a 32feet.NET Bluetooth client as a serial-port link to one clock at a time; Connect
	/// replaces any earlier link, and Dispose only disconnects.
	/// </summary>
	public class Bluetooth : ICommunication, IDisposable
	{
		#region Private Fields

		long _address;
		BluetoothClient _btClient;
		NetworkStream _stream;
		bool _paired;

		#endregion

		#region CommunicationStatus Event

		private CommunicationStatusHandler m;

		/// <summary>
		/// Indicating the current status during the communications.
		/// </summary>
		public event CommunicationStatusHandler Status
		{
			// Synchronized accessors lock the instance, so adding or removing handlers cannot lose
			// a concurrent change to the delegate chain.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				m = (CommunicationStatusHandler)Delegate.Combine(m, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				m = (CommunicationStatusHandler)Delegate.Remove(m, value);
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <c>Bluetooth</c> class.
		/// </summary>
		public Bluetooth()
		{
			_btClient = new BluetoothClient();
		}

		#endregion

		#region Public Static Properties

		/// <summary>
		/// Gets a value indicating whether a bluetooth radio is avaiable for use.
		/// </summary>
		/// <value><c>true</c> if there is a bluetooth radio and it's supported; otherwise, <c>false</c>.</value>
		public static bool SupportedRadio
		{
			get
			{
				return BluetoothRadio.IsSupported;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the bluetooth is on.
		/// </summary>
		/// <value><c>true</c> if the bluetooth is on; otherwise, <c>false</c>.</value>
		public static bool RadioOn
		{
			get
			{
				bool result = false;
				BluetoothRadio[] radios = BluetoothRadio.AllRadios;
				if (radios != null && radios.Length > 0)
				{
					// Only the first radio is checked; any mode other than PowerOff counts as on,
					// including Connectable and Discoverable.
					result = radios[0].Mode != RadioMode.PowerOff;
				}
				return result;
			}
			set
			{
				// Turning on sets Connectable rather than Discoverable, so the handheld can make
				// and accept links without being listed in other devices' scans.
				if (value == true)
					BluetoothRadio.PrimaryRadio.Mode = RadioMode.Connectable;
				else
					BluetoothRadio.PrimaryRadio.Mode = RadioMode.PowerOff;
			}
		}

		/// <summary>
		/// Gets a string naming the radio manufacturer.
		/// </summary>
		/// <value>A <see cref="System.String"/> representing the manufacturer.</value>
		public static string RadioManufacturer
		{
			get
			{
				string result = string.Empty;
				BluetoothRadio[] radios = BluetoothRadio.AllRadios;
				if (radios != null && radios.Length > 0)
				{
					result = radios[0].Manufacturer.ToString();
				}
				return result;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the radio is a WidComm stack.
		/// </summary>
		/// <value><c>true</c> if the bluetooth radio is a WidComm stack; otherwise, <c>false</c>.</value>
		public static bool IsWidcomm
		{
			get
			{
				bool result = false;
				BluetoothRadio[] radios = BluetoothRadio.AllRadios;
				if (radios != null && radios.Length > 0)
				{
					// The stack is told apart by the namespace of the security implementation its
					// factory hands back; a stack whose namespace lacks "widcomm" reads as false.
					result = radios[0].StackFactory.BluetoothSecurity.GetType().Namespace.ToLower().Contains("widcomm");
				}
				return result;
			}
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets a value indicating whether the Bluetooth manager has access to the bluetooth radio device.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if the Bluetooth manager has access to the bluetooth radio device; otherwise, <c>false</c>.
		/// </value>
		public bool HasDevice
		{
			get
			{
				return Bluetooth.SupportedRadio;
			}
		}

		/// <summary>
		/// Gets the primary Bluetooth radio.
		/// </summary>
		/// <value>The Bluetooth radio interface.</value>
		public BluetoothRadio BluetoothRadio
		{
			get
			{
				return InTheHand.Net.Bluetooth.BluetoothRadio.PrimaryRadio;
			}
		}

		/// <summary>
		/// Gets the <see creg="garsaTra.CF.Communication.Bluetooth">Bluetooth</see> address when connected.
		/// </summary>
		/// <value>The <see creg="garsaTra.CF.Communication.Bluetooth">Bluetooth</see> address.</value>
		public long Address
		{
			get
			{
				return _address;
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Begins the asynchronous discover devices.
		/// </summary>
		/// <param name="callback">The callback.</param>
		/// <returns>The <see cref="IAsyncResult"/> of the discovery.</returns>
		public IAsyncResult BeginDiscoverDevices(AsyncCallback callback)
		{
			// Stops after at most 10 devices; the flags skip authenticated and remembered devices
			// and ask for unknown devices and names.
			return _btClient.BeginDiscoverDevices(10, false, false, true, true, callback, null);
		}

		/// <summary>
		/// Ends the asynchronous discover devices.
		/// </summary>
		/// <param name="asyncResult">The async result from <see cref="BeginDiscoverDevices"/>.</param>
		/// <returns>An array of  <see cref="BluetoothDeviceInfo"/> objects describing the discovered Bluetooth devices.</returns>
		public BluetoothDeviceInfo[] EndDiscoverDevices(IAsyncResult asyncResult)
		{
			return _btClient.EndDiscoverDevices(asyncResult);
		}

		/// <summary>
		/// Discovers the devices.
		/// </summary>
		/// <param name="maxDevices">The maximum devices.</param>
		/// <returns>An array of  <see cref="BluetoothDeviceInfo"/> objects describing the discovered Bluetooth devices.</returns>
		public BluetoothDeviceInfo[] DiscoverDevices(int maxDevices)
		{
			// Only unknown devices with names are returned, so clocks already paired or remembered
			// by the radio are left out.
			return _btClient.DiscoverDevices(maxDevices, false, true, true);
		}

		/// <summary>
		/// Discovers the devices.
		/// </summary>
		/// <returns>An array of  <see cref="BluetoothDeviceInfo"/> objects describing the discovered Bluetooth devices.</returns>
		public BluetoothDeviceInfo[] DiscoverDevices()
		{
			return DiscoverDevices(10);
		}

		#endregion

		#region ICommunication Members

		/// <summary>
		/// Gets the type of communication.
		/// </summary>
		/// <value>The type of communication.</value>
		public CommunicationType CommunicationType
		{
			get
			{
				return CommunicationType.Bluetooth;
			}
		}

		/// <summary>
		/// Connects this instance.
		/// </summary>
		/// <returns><c>true</c> if the instance was able to connect; otherwise, <c>false</c>.</returns>
		public bool Connect()
		{
			// The parameterless overload never connects, since a link needs a device address.
			return false;
		}

		/// <summary>
		/// Connects the instance to the specified device.
		/// </summary>
		/// <param name="address">The address.</param>
		/// <returns><c>true</c> if the instance was able to connect; otherwise, <c>false</c>.</returns>
		public bool Connect(long address)
		{
			return Connect(address, String.Empty);
		}

		/// <summary>
		/// Connects the instance to the specified device using the specified pin to pair.
		/// </summary>
		/// <param name="address">The address.</param>
		/// <param name="pin">The pin.</param>
		/// <returns><c>true</c> if the instance was able to connect; otherwise, <c>false</c>.</returns>
		public bool Connect(long address, string pin)
		{
			// Cleared first so a failed attempt never reports an earlier pairing.
			_paired = false;
			// A null pin throws here, before the try block, so it reaches the caller rather than
			// being swallowed.
			pin = pin.Trim();
			try
			{
				// Drops any earlier link and unpairs a device this instance paired, so only one
				// clock is held open at a time.
				this.Disconnect();
				_btClient = new BluetoothClient();
				// An empty or blank pin skips pairing and connects without it.
				if (pin.Length > 0)
				{
					_paired = InTheHand.Net.Bluetooth.BluetoothSecurity.PairRequest(new InTheHand.Net.BluetoothAddress(address), pin);
				}
				_btClient.Connect(new BluetoothEndPoint(new BluetoothAddress(address), InTheHand.Net.Bluetooth.BluetoothService.SerialPort));
				_stream = _btClient.GetStream();
				// Each read or write waits at most 5000 ms, so a silent clock ends in an exception
				// rather than a hang.
				if (_stream.CanTimeout)
				{
					_stream.ReadTimeout = 5000;
					_stream.WriteTimeout = 5000;
				}
				// Stored only once the stream is open, so Address and a later unpair refer to the
				// last device actually reached.
				_address = address;
			}
			catch (System.Net.Sockets.SocketException)
			{
			}
			// A SocketException is swallowed and the result comes from the client's state, so
			// failure shows only as false.
			return _btClient.Connected;
		}

		/// <summary>
		/// Gets a value indicating whether the instance is connected.
		/// </summary>
		/// <value><c>true</c> if the instance is connected; otherwise, <c>false</c>.</value>
		public bool Connected
		{
			get
			{
				return _btClient != null && _btClient.Connected;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the bluetooth media is paired.
		/// </summary>
		/// <value><c>true</c> if the comminicaton is paired; otherwise, <c>false</c>.</value>
		public bool Paired
		{
			get
			{
				return _paired;
			}
		}

		/// <summary>
		/// Writes the specified data.
		/// </summary>
		/// <param name="data">The data.</param>
		public void Write(byte[] data)
		{
			// The lock keeps one message's bytes from interleaving with another write or a read on
			// the same stream.
			lock (this)
			{
				try
				{
					if (this.Connected)
					{
						if (m != null)
							m(this, new CommunicationStatusEventArgs(CommunicationStatusType.Sending, 1, String.Format("Sending {0} byte{1}", data.Length, data.Length != 1 ? "s" : "")));
						_stream.Write(data, 0, data.Length);
                        if (m != null)
                            m(this, new CommunicationStatusEventArgs(CommunicationStatusType.Sending, 100, "Sent"));
					}
					else
						throw new NoConnectionException();
				}
				catch
				{
					// Every failure, including a null stream or a throwing status handler, comes
					// out as NoConnectionException, and the original exception is dropped.
					throw new NoConnectionException();
				}
			}
		}

		/// <summary>
		/// Reads data from the <see cref="Bluetooth"/> object specifying the number of bytes.
		/// Waits 100ms before reading.
		/// </summary>
		/// <param name="length">The length.</param>
		/// <returns>Requested number of bytes</returns>
		public byte[] Read(int length)
		{
			// The 100 ms pause gives the clock time to answer before the first read.
			Thread.Sleep(100);
			if (m != null)
				m(this, new CommunicationStatusEventArgs(CommunicationStatusType.Receiving, 1, String.Format("Receiving {0} byte{1}", length, length != 1 ? "s" : "")));
			byte[] buffer = new byte[length];
			lock (this)
			{
				try
				{
					int decreasingLength = buffer.Length;
					int blockLength = 0;

					while (decreasingLength > 0)
					{
						// The offset advances by what is already read, e.g. with length 11 and 4
						// bytes read the next read fills positions 4 to 10.
						blockLength = _stream.Read(buffer, buffer.Length - decreasingLength, decreasingLength);
						if (blockLength > 0)
							decreasingLength -= blockLength;
						else
							throw new NoConnectionException(); // link closed before all data arrived
					}
					if (m != null)
						m(this, new CommunicationStatusEventArgs(CommunicationStatusType.Receiving, 100, String.Format("Received: {0}", BitConverter.ToString(buffer))));
				}
				catch (Exception)
				{
					throw new NoConnectionException();
				}
			}
			return buffer;
		}

		/// <summary>
		/// Disconnects the instance.
		/// </summary>
		public void Disconnect()
		{
			// A pairing made by Connect is removed on disconnect, so each session pairs afresh
			// with its pin.
			if (_paired)
			{
				InTheHand.Net.Bluetooth.BluetoothSecurity.RemoveDevice(new BluetoothAddress(_address));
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
				_btClient = null;
			}
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Dispose <see creg="garsaTra.CF.Communication.Bluetooth">Bluetooth</see>.
		/// </summary>
		public void Dispose()
		{
			Disconnect();
		}

		#endregion
	}
}
