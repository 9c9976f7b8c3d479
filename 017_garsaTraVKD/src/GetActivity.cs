/*
 * Requests one stored activity by number and parses the reply. Send writes opcode 0x05 followed by
 * Number as two bytes. Receive reads a 50-byte description, a 6-byte serial number and a flags
 * byte after the base header, then returns the index just past them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using garsaTra.Common;

namespace garsaTra.VKD
{
    public class GetActivity : Command
    {
        short _number = 0;
        String _description = String.Empty;
        UInt64 _serialNumber = 0;
        byte _flags = 0;

        public GetActivity(Common.ModelNumber type) : base(type, "Get configuration") { }

        public GetActivity(Common.ModelNumber type, byte number)
            : this(type)
        {
            _number = number;
        }

        public short Number
        {
            get { return _number; }
            set { _number = value; }
        }

        public String Description
        {
            get { return  _description; }
        }

        public UInt64 SerialNumber
        {
            get { return _serialNumber; }
        }

        public byte Flags
        {
            get { return _flags; }
        }

        public override byte[] Send()
        {
            byte[] packet = new byte[3];
            packet[0] = 0x05;
            // BitConverter uses the machine's byte order, so on a little-endian host Number 3 goes
            // out as 05 03 00.
            BitConverter.GetBytes(_number).CopyTo(packet, 1);
            return packet;
        }

        public override int Receive(byte[] buffer)
        {
            int index = base.Receive(buffer);
            
            // The description is decoded through the device character table and cut at the first
            // NUL, so a 50-byte field holding "Run" plus zeros yields "Run".
            _description = Language.ConvertFromVKD(buffer, index, 50);
            if(_description.IndexOf('\0') != -1)
                _description = _description.Substring(0, _description.IndexOf('\0'));
			
            index += 50;
            // Only six serial bytes are on the wire. The array is eight long so ToUInt64 can read
            // it, and bytes 6 and 7 stay zero.
            byte[] serialNumber = new byte[8];
            for (int i = 0; i < 6; i++)
                serialNumber[i] = buffer[index++];
            _serialNumber = BitConverter.ToUInt64(serialNumber, 0);
            _flags = buffer[index++];
            return index;
        }
    }
}
