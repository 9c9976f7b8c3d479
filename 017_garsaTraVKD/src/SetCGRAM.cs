/*
 * Writes 40 bytes of CGRAM to the device. Send emits opcode 9 followed by the 40 bytes, the same
 * size GetCGRAM reads.
 */
using System;
using System.Collections.Generic;

namespace garsaTra.VKD
{
    public class SetCGRAM : Command
    {
        byte[] _cgram = null;

        public SetCGRAM(Common.ModelNumber type) : base(type, "Set CGRAM") { }

        public SetCGRAM(Common.ModelNumber type, byte[] cgram)
            : this(type)
        {
            this.CGRAM = cgram;
        }

        public byte[] CGRAM
        {
            get { return _cgram; }
            // Copies into a fresh 40-byte array. A shorter input leaves the tail zero, a longer
            // one makes CopyTo throw ArgumentException, and a null input throws.
            set {
                _cgram = new byte[40];
                value.CopyTo(_cgram, 0);
            }
        }

        /// <summary>
        /// CGRAM must be set first. After only the single-argument constructor, _cgram is null and
        /// CopyTo on it throws NullReferenceException.
        /// </summary>
        public override byte[] Send()
        {
            byte[] buffer = new byte[41];
            buffer[0] = 9;
            _cgram.CopyTo(buffer, 1);

            return buffer;
        }
    }
}
