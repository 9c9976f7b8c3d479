/*
 * Writes the device identifier. Send emits opcode 0x0b followed by the identifier passed through
 * the device character table, in a 51-byte packet whose unused tail stays zero.
 */
using System;
using System.Collections.Generic;

namespace garsaTra.VKD
{
    public class SetDeviceIdentifier : Command
    {
        String _identifier = String.Empty;

        public SetDeviceIdentifier(Common.ModelNumber type) : base(type, "Set Device Identifier") { }

        public SetDeviceIdentifier(Common.ModelNumber type, String identifier) : this(type)
        {
            this.Identifier = identifier;
        }

        public String Identifier
        {
            get { return _identifier; }
            // Trimmed and cut to 50 characters. Since ConvertToVKD gives one byte per character,
            // 50 characters fill bytes 1-50 exactly. A null value throws on Trim.
            set { _identifier = value.Trim();
            if (_identifier.Length > 50)
                _identifier = _identifier.Substring(0, 50);
            }
        }

        public override byte[] Send()
        {
            byte[] buffer = new byte[51];
            buffer[0] = 0x0b;
            Language.ConvertToVKD(_identifier).CopyTo(buffer, 1);
            return buffer;
        }
    }
}
