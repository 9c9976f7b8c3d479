/*
 * Reads the firmware version as one byte. Send is opcode 14, and Receive takes the byte right
 * after the base header and returns the index past it.
 */
using System;

namespace garsaTra.VKD
{
    public class GetFirmwareVersion : Command
    {
        byte _version = 0;
        
        public GetFirmwareVersion(Common.ModelNumber type) : base(type, "Getting firmware version number") { }

        public byte Version
        {
            get { return _version; }
        }

        public override byte[] Send()
        {
            return new byte[] {14};
        }

        public override int Receive(byte[] buffer)
        {
            int index = base.Receive(buffer);

            _version = buffer[index++];

            return index;
        }
    }
}
