// Stand-in for 32feet.NET InTheHand.Net.Sockets.IrDAClient and its address types: this machine has no infrared port,
// so creating a client fails as on a Windows machine without an IrDA stack.
using System;
using System.Net;
using System.Net.Sockets;

namespace InTheHand.Net
{
	public sealed class IrDAAddress
	{
	}

	public class IrDAEndPoint : EndPoint
	{
		public IrDAEndPoint(IrDAAddress address, string serviceName)
		{
		}
	}
}

namespace InTheHand.Net.Sockets
{
	public static class IrDASocketOptionLevel
	{
		/// <summary>SOL_IRLMP of af_irda.h.</summary>
		public const SocketOptionLevel IrLmp = (SocketOptionLevel)0xFF;
	}

	public static class IrDASocketOptionName
	{
		/// <summary>IRLMP_9WIRE_MODE of af_irda.h.</summary>
		public const SocketOptionName NineWireMode = (SocketOptionName)0x16;
	}

	public class IrDADeviceInfo
	{
		public IrDAAddress DeviceAddress { get; set; }
	}

	public class IrDAClient : IDisposable
	{
		public IrDAClient()
		{
			// 10047: WSAEAFNOSUPPORT, the address family of a machine without an IrDA stack.
			throw new SocketException(10047);
		}

		public Socket Client { get; private set; }

		public bool Connected
		{
			get { return false; }
		}

		public IrDADeviceInfo[] DiscoverDevices()
		{
			return new IrDADeviceInfo[0];
		}

		public void Connect(IrDAEndPoint remoteEP)
		{
			throw new SocketException(10047);
		}

		public NetworkStream GetStream()
		{
			throw new InvalidOperationException("Not connected.");
		}

		public void Close()
		{
		}

		public void Dispose()
		{
		}
	}
}
