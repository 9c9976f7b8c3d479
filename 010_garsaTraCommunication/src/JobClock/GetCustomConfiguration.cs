/*
 * Reads one numbered block of custom configuration. Send emits command 20 followed by the block
 * number, and Receive copies up to 62 payload bytes into Data.
 */
using System;

namespace garsaTra.Communication.JobClock
{
    public class GetCustomConfiguration : Command
    {
        private Byte _block = 0;
        private byte[] _data = new byte[62];

        public byte Block
        {
            get { return _block; }
        }

        public byte[] Data
        {
            get { return _data; }
        }

        public GetCustomConfiguration(byte block)
            : base(62, "Getting Custom Configuration")
        {
            _block = block;
        }

        public override byte[] Send()
        {
            byte[] data = new byte[2];
            data[0] = 20;
            data[1] = _block;

            return data;
        }

        public override int Receive(byte[] buffer)
        {
            int index = base.Receive(buffer);

            // The copy stops 62 bytes after the header, or at the end of the buffer.
            for (int loop = index; ((loop < buffer.Length) && (loop < index + 62)); loop++)
            {
                // Data is reused between calls, so bytes beyond a short reply keep their earlier
                // values.
                _data[loop - index] = buffer[loop];
            }

            // Returns the payload start, not the offset after the copied bytes.
            return index;
        }
    }
}
