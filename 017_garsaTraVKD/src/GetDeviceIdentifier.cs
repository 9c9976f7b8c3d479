/*
 * Reads the device identifier. Send is opcode 0x0c, and Receive decodes 50 bytes after the base
 * header through the device character table and keeps the text before the first NUL.
 */
using System;

namespace garsaTra.VKD
{
    public class GetDeviceIdentifier : Command
    {
        /// <summary>
        /// Null until Receive runs; there is no initial empty string.
        /// </summary>
        String _identifier;

        public GetDeviceIdentifier(Common.ModelNumber type) : base(type, "Getting Device Identifier") { }

        public String Identifier
        {
            get { return _identifier; }
        }

        public override byte[] Send()
        {
            byte[] buffer = new byte[1];
            buffer[0] = 0x0c;
            return buffer;
        }

        public override int Receive(byte[] buffer)
        {
            int index = base.Receive(buffer);

            _identifier = Language.ConvertFromVKD(buffer, index, 50);
            if (_identifier.IndexOf('\0') != -1)
                _identifier = _identifier.Substring(0, _identifier.IndexOf('\0'));
            return index;
        }
    }
}
