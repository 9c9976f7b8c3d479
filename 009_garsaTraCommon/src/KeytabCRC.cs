using System;
using System.Globalization;

namespace garsaTra.Common
{
    /// <summary>
    /// Check code of a keytab serial number: the 1-Wire CRC8 (Dallas/Maxim, x^8 + x^5 + x^4 + 1) of the
    /// ROM bytes. The serial is 14 hex digits, the family code followed by the six button bytes most
    /// significant first, so the CRC runs over the family code and then the button bytes from the last
    /// pair back to the first (the order the device sends them). Returns two upper-case hex digits.
    /// </summary>
    public class KeytabCRC
    {
        public string GenerateCRC(string serial)
        {
            int count = serial.Length / 2;
            byte crc = Update(0, byte.Parse(serial.Substring(0, 2), NumberStyles.HexNumber));
            for (int i = count - 1; i > 0; i--)
                crc = Update(crc, byte.Parse(serial.Substring(i * 2, 2), NumberStyles.HexNumber));
            return crc.ToString("X2");
        }

        private static byte Update(byte crc, byte value)
        {
            for (int bit = 0; bit < 8; bit++)
            {
                bool mix = ((crc ^ value) & 0x01) != 0;
                crc >>= 1;
                if (mix)
                    crc ^= 0x8C;
                value >>= 1;
            }
            return crc;
        }
    }
}
