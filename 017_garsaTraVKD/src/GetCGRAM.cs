/*
 * Reads 40 bytes of CGRAM from the device. Send is the single opcode 10, and Receive copies the 40
 * bytes after the base header into a fresh array and returns the index past them.
 */
namespace garsaTra.VKD
{
    public class GetCGRAM : Command
    {
        byte[] _cgram = null;

        public GetCGRAM(Common.ModelNumber type) : base(type, "Get CGRAM") { }

        public byte[] CGRAM
        {
            get { return _cgram; }
        }

        public override byte[] Send()
        {
            return new byte[] {10};
        }

        public override int Receive(byte[] buffer)
        {
            int index = base.Receive(buffer);

            // A new array is made for each reply, so a caller keeping an earlier CGRAM array does
            // not see it overwritten. A reply shorter than index + 40 throws
            // IndexOutOfRangeException.
            _cgram = new byte[40];
            for (int i = 0; i < _cgram.Length; i++)
                _cgram[i] = buffer[index + i];
            index += 40;

            return index;
        }
    }
}
