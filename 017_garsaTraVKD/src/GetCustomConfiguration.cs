/*
 * Reads one 62-byte block of custom job-clock configuration. Send writes opcode 0x10 and the block
 * number, and Receive copies the reply bytes into Data.
 */
namespace garsaTra.VKD
{
    public class GetCustomConfiguration : Command
    {
        byte _block = 0;
        /// <summary>
        /// The array is allocated once and reused, so a short reply leaves the bytes it did not
        /// supply holding values from the previous reply, or zeros.
        /// </summary>
        byte[] _data = new byte[62];

        public GetCustomConfiguration(byte block) : base(Common.ModelNumber.JobClock, "Getting Custom COnfiguration")
        {
            _block = block;
        }

        public byte Block
        {
            get { return _block; }
        }

        /// <summary>
        /// Returns the internal array itself, so a caller's changes show up here and the next
        /// Receive overwrites what the caller sees.
        /// </summary>
        public byte[] Data
        {
            get { return _data; }
        }

        public override byte[] Send()
        {
            byte[] buffer = new byte[2];
            buffer[0] = 0x10;
            buffer[1] = _block;
            return buffer;
        }

        public override int Receive(byte[] buffer)
        {
            int index = base.Receive(buffer);

            // The loop copies up to 62 bytes starting at index. The returned index does not move past
            // the data.
            for(int i = index; i < buffer.Length && i < index + 62; i++)
                _data[i - index] = buffer[i];

            return index;
        }
    }
}
