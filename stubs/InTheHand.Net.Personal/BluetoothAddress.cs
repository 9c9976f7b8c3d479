// Stand-in for 32feet.NET InTheHand.Net.BluetoothAddress / BluetoothEndPoint (a device stand-in's address is its port).
using System;
using System.Net;
using System.Net.Sockets;

namespace InTheHand.Net
{
	public sealed class BluetoothAddress
	{
		private readonly long _address;

		public BluetoothAddress(long address)
		{
			_address = address;
		}

		public long ToInt64()
		{
			return _address;
		}

		public override string ToString()
		{
			return _address.ToString("X12");
		}
	}

	public class BluetoothEndPoint : EndPoint
	{
		/// <summary>
		/// The service argument is dropped here; 32feet's BluetoothEndPoint keeps it as its
		/// Service.
		/// </summary>
		public BluetoothEndPoint(BluetoothAddress address, Guid service)
		{
			Address = address;
		}

		public BluetoothAddress Address { get; private set; }

		public override AddressFamily AddressFamily
		{
			get { return (AddressFamily)32; }
		}
	}
}
