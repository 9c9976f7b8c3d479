// Stand-in for a USB HID device's side of the link that garsaTra.HID opens (see HIDPorts): the reusable part of a
// device stand-in. It listens on 127.0.0.1 for each product id it is plugged in as, reads the host's output reports
// and writes back the input reports that Answer gives. Plug/Unplug are the device appearing on and leaving the bus
// (a device that restarts into its bootloader unplugs one product id and plugs another).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace garsaTra.HIDStandIn
{
	public abstract class HIDDevice : IDisposable
	{
		private readonly string _vendor;
		private readonly Dictionary<string, TcpListener> _listeners = new Dictionary<string, TcpListener>();
		private readonly Dictionary<string, int> _ports = new Dictionary<string, int>();
		private readonly List<KeyValuePair<string, TcpClient>> _clients = new List<KeyValuePair<string, TcpClient>>();

		protected HIDDevice(string vendor)
		{
			_vendor = vendor;
		}

		public string Vendor
		{
			get { return _vendor; }
		}

		/// <summary>
		/// Listens as this product id on the given port (0: the port the HID_vendor_product setting names, else a free
		/// one) and sets that environment variable in this process, so garsaTra.HID here finds the device. Returns the port.
		/// </summary>
		public int Plug(string product, int port)
		{
			lock (_listeners)
			{
				if (_listeners.ContainsKey(product))
					return _ports[product];
				if (port == 0 && !_ports.TryGetValue(product, out port))
					port = HIDPorts.Find(_vendor, product);
				TcpListener listener = new TcpListener(IPAddress.Loopback, port);
				listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
				listener.Start();
				port = ((IPEndPoint)listener.LocalEndpoint).Port;
				_listeners[product] = listener;
				_ports[product] = port;
				Environment.SetEnvironmentVariable(HIDPorts.SettingName(_vendor, product), port.ToString());
				Thread accept = new Thread(() => Accept(product, listener)) { IsBackground = true, Name = "HID device " + product };
				accept.Start();
				return port;
			}
		}

		/// <summary>Stops listening as this product id and drops the hosts connected to it. The port is kept for a replug.</summary>
		public void Unplug(string product)
		{
			lock (_listeners)
			{
				TcpListener listener;
				if (_listeners.TryGetValue(product, out listener))
				{
					listener.Stop();
					_listeners.Remove(product);
				}
				foreach (KeyValuePair<string, TcpClient> client in _clients.ToArray())
				{
					if (client.Key == product)
					{
						client.Value.Close();
						_clients.Remove(client);
					}
				}
			}
		}

		public bool IsPlugged(string product)
		{
			lock (_listeners)
				return _listeners.ContainsKey(product);
		}

		/// <summary>
		/// The input reports (payload only; each goes out with report id 0) that answer one output report. Each is sent
		/// as soon as it is yielded, so code after the last yield runs once the host has the answer.
		/// </summary>
		protected abstract IEnumerable<byte[]> Answer(string product, byte[] report);

		public virtual void Dispose()
		{
			lock (_listeners)
			{
				foreach (string product in new List<string>(_listeners.Keys))
					Unplug(product);
			}
		}

		private void Accept(string product, TcpListener listener)
		{
			try
			{
				while (true)
				{
					TcpClient client = listener.AcceptTcpClient();
					client.NoDelay = true;
					lock (_listeners)
						_clients.Add(new KeyValuePair<string, TcpClient>(product, client));
					Thread serve = new Thread(() => Serve(product, client)) { IsBackground = true, Name = "HID host " + product };
					serve.Start();
				}
			}
			catch (SocketException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
		}

		private void Serve(string product, TcpClient client)
		{
			try
			{
				NetworkStream stream = client.GetStream();
				byte[] frame = new byte[HIDPorts.ReportLength];
				while (true)
				{
					int read = 0;
					while (read < frame.Length)
					{
						int n = stream.Read(frame, read, frame.Length - read);
						if (n <= 0)
							return;
						read += n;
					}
					byte[] report = new byte[frame.Length - 1];
					Array.Copy(frame, 1, report, 0, report.Length);
					lock (this)
					{
						foreach (byte[] answer in Answer(product, report))
						{
							byte[] reply = HIDPorts.Frame(0, answer);
							stream.Write(reply, 0, reply.Length);
						}
					}
				}
			}
			catch (IOException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
			finally
			{
				client.Close();
				lock (_listeners)
					_clients.RemoveAll(c => c.Value == client);
			}
		}
	}
}
