// Stand-in for 32feet.NET InTheHand.Net.Sockets.BluetoothClient / BluetoothDeviceInfo: no Bluetooth radio on this
// machine, so discovery finds nothing and a connect fails with a SocketException.
using System;
using System.Net.Sockets;
using System.Threading;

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

		public bool Connected
		{
			get { return _stream != null; }
		}

		public BluetoothDeviceInfo[] DiscoverDevices(int maxDevices, bool authenticated, bool remembered, bool unknown)
		{
			return new BluetoothDeviceInfo[0];
		}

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
			// 10050: WSAENETDOWN, what a stack without a radio reports.
			throw new SocketException(10050);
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
