/*
 * Converts between byte arrays and hex text at two characters per byte. ConvertBytesToHex writes
 * uppercase, while ConvertHexToBytes accepts either case, so a round trip returns the same bytes.
 */
using System;
using System.Text;

namespace garsaTra.Common
{
    public class HEXConverter
    {
        // convert a string to a array of bytes
        public static byte[] ConvertHexToBytes(string Hex)
        {
            byte[] bytes = null;

            // Null, empty and odd-length input is rejected, so the "" that an empty array converts
            // to cannot be converted back.
            if (Hex != null &&
                Hex.Length >= 2 &&
                (Hex.Length % 2) == 0)
            {
                bytes = new byte[Hex.Length / 2];

                int j = 0;

                for (int i = 0; i < Hex.Length; i += 2)
                {
                    // Base-16 parsing turns "1F" into 31; a non-hex pair throws FormatException.
                    bytes[j++] = Convert.ToByte(Hex.Substring(i, 2), 16);
                }
            }
            else
            {
                throw new ArgumentException(@"The length of Hex must be at least 2 characters and an even length.");
            }

            return bytes;
        }

        // convert an array of bytes to a string
        public static string ConvertBytesToHex(byte[] Buffer)
        {
            StringBuilder hex = new StringBuilder();

            if (Buffer != null)
            {
                for (int i = 0; i < Buffer.Length; i++)
                {
                    // X2 pads to two digits, so 10 becomes "0A".
                    hex.AppendFormat("{0:X2}", Buffer[i]);
                }
            }
            else
            {
                throw new ArgumentNullException("Buffer");
            }

            return hex.ToString();
        }
    }
}
