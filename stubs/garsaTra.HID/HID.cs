// Stand-in for 013's garsaTra.HID (native USB HID access): one device chosen by vendor and product id, reached as a
// device stand-in on 127.0.0.1 (see HIDPorts for the port scheme and the framing). With no port set, or nothing
// listening, the device is not connected, as on a machine with nothing plugged in. OnInserted/OnRemoved are raised
// when the device stand-in starts or stops listening (checked every half second while a handler is attached).
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using garsaTra.HIDStandIn;

namespace garsaTra
{
	public class HID : IDisposable
	{
		public delegate void OnDeviceChange_delegate();

		private readonly string _vendor;
		private readonly string _product;
		private int _timeOut = 1000;
		private TcpClient _client;
		private NetworkStream _stream;
		private BlockingCollection<byte[]> _reports;
		private OnDeviceChange_delegate _onInserted;
		private OnDeviceChange_delegate _onRemoved;
		private Timer _watch;
		private bool _present;

		public HID(string vendor, string product)
		{
			// As the native class, the ids must be hex text up to FFFF.
			Convert.ToUInt16(vendor, 16);
			Convert.ToUInt16(product, 16);
			_vendor = vendor;
			_product = product;
		}

		public int TimeOut
		{
			get { return _timeOut; }
			set { _timeOut = value; }
		}

		public bool Connected
		{
			get { return _client != null && _client.Connected; }
		}

		public bool Connect()
		{
			lock (this)
			{
				if (Connected)
					return true;
				Disconnect();
				TcpClient client = Open();
				if (client == null)
					return false;
				_client = client;
				_stream = client.GetStream();
				_reports = new BlockingCollection<byte[]>();
				NetworkStream stream = _stream;
				BlockingCollection<byte[]> reports = _reports;
				Thread reader = new Thread(() => ReadReports(stream, reports)) { IsBackground = true, Name = "HID " + _product };
				reader.Start();
				return true;
			}
		}

		public void Disconnect()
		{
			lock (this)
			{
				if (_client != null)
				{
					_client.Close();
					_client = null;
					_stream = null;
				}
			}
		}

		public bool Write(byte[] buffer)
		{
			return Write(0, buffer);
		}

		public bool Write(int reportId, byte[] buffer)
		{
			NetworkStream stream = _stream;
			if (stream == null)
				return false;
			try
			{
				byte[] frame = HIDPorts.Frame(reportId, buffer);
				stream.Write(frame, 0, frame.Length);
				return true;
			}
			catch (IOException)
			{
				Disconnect();
				return false;
			}
		}

		public byte[] Read()
		{
			return Read(0);
		}

		/// <summary>The next input report (report id first), or null when none comes within TimeOut.</summary>
		public byte[] Read(int reportId)
		{
			BlockingCollection<byte[]> reports = _reports;
			byte[] report;
			if (reports == null || !reports.TryTake(out report, _timeOut))
				return null;
			return report;
		}

		public byte[] RemoveByteZero(byte[] buffer)
		{
			int length = Math.Max(buffer.Length - 1, 0);
			byte[] array = new byte[length];
			Array.Copy(buffer, 1, array, 0, length);
			return array;
		}

		public event OnDeviceChange_delegate OnInserted
		{
			add { lock (this) { _onInserted += value; Watch(); } }
			remove { lock (this) { _onInserted -= value; Watch(); } }
		}

		public event OnDeviceChange_delegate OnRemoved
		{
			add { lock (this) { _onRemoved += value; Watch(); } }
			remove { lock (this) { _onRemoved -= value; Watch(); } }
		}

		public void Dispose()
		{
			lock (this)
			{
				_onInserted = null;
				_onRemoved = null;
				Watch();
				Disconnect();
			}
			GC.SuppressFinalize(this);
		}

		private TcpClient Open()
		{
			int port = HIDPorts.Find(_vendor, _product);
			if (port == 0)
				return null;
			TcpClient client = new TcpClient();
			try
			{
				if (client.ConnectAsync("127.0.0.1", port).Wait(Math.Max(_timeOut, 200)))
				{
					client.NoDelay = true;
					return client;
				}
			}
			catch (AggregateException)
			{
			}
			client.Close();
			return null;
		}

		/// <summary>Queues whole input reports until the device stand-in closes the link (unplugged).</summary>
		private void ReadReports(NetworkStream stream, BlockingCollection<byte[]> reports)
		{
			try
			{
				while (true)
				{
					byte[] report = new byte[HIDPorts.ReportLength];
					int read = 0;
					while (read < report.Length)
					{
						int n = stream.Read(report, read, report.Length - read);
						if (n <= 0)
							throw new IOException("Device removed.");
						read += n;
					}
					reports.Add(report);
				}
			}
			catch (IOException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
			lock (this)
			{
				if (_stream == stream)
					Disconnect();
			}
		}

		/// <summary>Starts the plug watch while a handler is attached, stops it when none is.</summary>
		private void Watch()
		{
			bool wanted = _onInserted != null || _onRemoved != null;
			if (wanted && _watch == null)
			{
				_present = Present();
				_watch = new Timer(Check, null, 500, 500);
			}
			else if (!wanted && _watch != null)
			{
				_watch.Dispose();
				_watch = null;
			}
		}

		private bool Present()
		{
			if (Connected)
				return true;
			TcpClient probe = Open();
			if (probe == null)
				return false;
			probe.Close();
			return true;
		}

		private void Check(object state)
		{
			bool present = Present();
			if (present == _present)
				return;
			_present = present;
			if (!present)
				Disconnect();
			OnDeviceChange_delegate handler = present ? _onInserted : _onRemoved;
			if (handler != null)
				handler();
		}
	}
}
