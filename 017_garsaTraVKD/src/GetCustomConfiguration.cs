namespace garsaTra.VKD
{
    public class GetCustomConfiguration : Command
    {
        byte _block = 0;
        byte[] _data = new byte[62];

        public GetCustomConfiguration(byte block) : base(Common.ModelNumber.JobClock, "Getting Custom COnfiguration")
        {
            _block = block;
        }

        public byte Block
        {
            get { return _block; }
        }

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

            // The loop bound compares the absolute buffer position with 62, so fewer than 62 bytes
            // are copied when index is greater than zero. The returned index does not move past
            // the data.
            for(int i = index; i < buffer.Length && i < 62; i++)
                _data[i - index] = buffer[i];

            return index;
        }
    }
}
