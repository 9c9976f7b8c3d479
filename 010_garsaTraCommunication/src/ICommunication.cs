/*
 * Declares the contract for a device link: connect by address and optional PIN, exchange raw byte
 * arrays with an optional read timeout, and raise Status events while doing so. Implementers are
 * also disposable.
 */
using System;

namespace garsaTra.Communication
{
    public interface ICommunication : IDisposable
    {
        void Disconnect();
        bool Connect();
        bool Connect(long address);
        bool Connect(long address, string pin);
        CommunicationType CommunicationType { get; }
        bool Connected { get; }
        bool HasDevice { get; }
        void Write(Byte[] buffer);
        Byte[] Read(int length);
        Byte[] Read(int length, int timeOut);
        bool BootloaderMode { get; set; }
        event CommunicationStatusHandler Status;
    }

    public delegate void RealTimeEventHandler(object sender, RealTimeStatusEventArgs e);
    public delegate void CommunicationStatusHandler(object sender, CommunicationStatusEventArgs e);
}
