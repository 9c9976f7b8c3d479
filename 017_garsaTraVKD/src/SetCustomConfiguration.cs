/*
 * Writes one 62-byte block of custom job-clock configuration. Send emits opcode 0x0f, the block
 * number and the 62 data bytes, 64 bytes in all, matching the block size GetCustomConfiguration
 * reads.
 */
using System;

namespace garsaTra.VKD
{
    public class SetCustomConfiguration : Command
    {
        byte _block = 0;
        byte[] _data = new byte[62];

        public SetCustomConfiguration() : base(Common.ModelNumber.JobClock, "Setting Custom Configuration") { }

        public SetCustomConfiguration(byte block, byte[] data) : this()
        {
            this.Block = block;
            this.Data = data;
        }

        /// <summary>
        /// The string goes through ByteConverter.StringToBytes before the byte-array overload
        /// stores it.
        /// </summary>
        public SetCustomConfiguration(byte block, String data) : this(block, ByteConverter.StringToBytes(data)) { }

        public override byte[] Send()
        {
            byte[] buffer = new byte[64];
            buffer[0] = 0x0f;
            buffer[1] = _block;
            for (int i = 0; i < _data.Length; i++)
                buffer[i + 2] = _data[i];

            return buffer;
        }

        public byte Block
        {
            get { return _block; }
            set { _block = value; }
        }

        public byte[] Data
        {
            get { return _data; }
            // Always replaced by a new 62-byte array. An input of 10 bytes leaves bytes 10-61
            // zero, and an input of 70 bytes keeps only the first 62.
            set {
                _data = new byte[62];
                for (int i = 0; i < value.Length && i < 62; i++)
                    _data[i] = value[i]; 
            }
        }
    }
}
