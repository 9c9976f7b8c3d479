// Stand-in for 32feet.NET InTheHand.Net.Sockets.BluetoothClient / BluetoothDeviceInfo: discovery lists the device
// stand-ins that BLUETOOTH_DEVICES names, and a serial-port connection to one is a TCP connection to its port on
// 127.0.0.1. With no radio, discovery finds nothing and a connect fails with a SocketException.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using InTheHand.Net.Bluetooth;

namespace InTheHand.Net.Sockets
{
	public class BluetoothDeviceInfo
	{
		public BluetoothAddress DeviceAddress { get; set; }

		public string DeviceName { get; set; }
	}

	public class BluetoothClient : IDisposable
	{
		private NetworkStream _stream;
		private TcpClient _client;

		public bool Connected
		{
			get { return _stream != null && _client.Connected; }
		}

		public BluetoothDeviceInfo[] DiscoverDevices(int maxDevices, bool authenticated, bool remembered, bool unknown)
		{
			return BluetoothDevices.InRange()
				.Select(d => new BluetoothDeviceInfo { DeviceAddress = new BluetoothAddress(d.Key), DeviceName = d.Value })
				.Take(maxDevices).ToArray();
		}

		/// <summary>
		/// Here discovery runs synchronously and calls the callback before returning, unlike
		/// 32feet.NET, which discovers in the background.
		/// </summary>
		public IAsyncResult BeginDiscoverDevices(int maxDevices, bool authenticated, bool remembered, bool unknown,
			bool discoverableOnly, AsyncCallback callback, object state)
		{
			DiscoverResult result = new DiscoverResult(state, DiscoverDevices(maxDevices, authenticated, remembered, unknown));
			if (callback != null)
				callback(result);
			return result;
		}

		public BluetoothDeviceInfo[] EndDiscoverDevices(IAsyncResult asyncResult)
		{
			return ((DiscoverResult)asyncResult).Devices;
		}

		public void Connect(BluetoothEndPoint remoteEP)
		{
			Dictionary<long, string> devices = BluetoothDevices.InRange();
			// 10050: WSAENETDOWN, what a stack without a radio reports; 10060: WSAETIMEDOUT, no such device in range.
			if (devices.Count == 0)
				throw new SocketException(10050);
			if (!devices.ContainsKey(remoteEP.Address.ToInt64()))
				throw new SocketException(10060);
			_client = new TcpClient();
			_client.Connect("127.0.0.1", (int)remoteEP.Address.ToInt64());
			_stream = _client.GetStream();
		}

		public NetworkStream GetStream()
		{
			if (_stream == null)
				throw new InvalidOperationException("Not connected.");
			return _stream;
		}

		public void Dispose()
		{
			if (_stream != null)
			{
				_stream.Dispose();
				_stream = null;
				_client.Close();
			}
		}

		private class DiscoverResult : IAsyncResult
		{
			private readonly ManualResetEvent _done = new ManualResetEvent(true);

			public DiscoverResult(object state, BluetoothDeviceInfo[] devices)
			{
				AsyncState = state;
				Devices = devices;
			}

			public BluetoothDeviceInfo[] Devices { get; private set; }

			public object AsyncState { get; private set; }

			public WaitHandle AsyncWaitHandle
			{
				get { return _done; }
			}

			public bool CompletedSynchronously
			{
				get { return true; }
			}

			public bool IsCompleted
			{
				get { return true; }
			}
		}
	}
}
