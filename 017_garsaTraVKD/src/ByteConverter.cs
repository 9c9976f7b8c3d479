/*
 * Parses a dash-separated hex string such as "0A-FF", the form BitConverter.ToString produces,
 * into the bytes {0x0A, 0xFF}.
 */
using System;
namespace garsaTra.VKD
{
    internal class ByteConverter
    {
        internal static byte[] StringToBytes(string value)
        {
            string[] split = value.Split('-');
            byte[] bytes = new byte[split.Length];
            for( int index = 0; index < split.Length; index++ )
                bytes[index] = Convert.ToByte(split[index], 16);

            return bytes;
        }
    }
}
