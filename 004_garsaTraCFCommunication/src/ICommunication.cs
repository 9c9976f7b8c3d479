/*
 * Contract for a disposable byte-stream link that connects, optionally to an address and with a
 * PIN, reads, writes, disconnects and raises Status events.
 */
using System;

namespace garsaTra.CF.Communication
{
	public interface ICommunication: IDisposable
	{
 
		void Disconnect();

		bool Connect();

        bool Connect(long address);

        bool Connect(long address, string pin);

		CommunicationType CommunicationType{get;}

		bool Connected{get;}

		bool HasDevice{get;}

		void Write(byte[] buffer);
	 
		byte[] Read(int length);
 
 
		event CommunicationStatusHandler Status;
	}
}
