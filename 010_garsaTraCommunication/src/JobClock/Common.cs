using System;
using System.Text;

namespace garsaTra.Communication.JobClock
{
    /// <summary>
    /// Converts the device's short little-endian integers to and from full-width .NET integers.
    /// </summary>
    class Common
    {
        private static byte[] GetBytes(byte length, byte[] value)
        {
            byte[] buffer = new byte[length];

            for (int loop = 0; loop < length; loop++)
            {
                buffer[loop] = value[loop];
            }

            return buffer;
        }

        /// <summary>
        /// Copies length bytes into a zeroed array of the given size, then, for signed values shorter
        /// than size, fills the top byte with 0xFF if the next-to-top byte has its high bit set.
        /// </summary>
        private static byte[] FromBytes(byte[] buffer, int startIndex, int length, UInt16 size, bool signed)
        {
            byte[] result = new byte[size];

            for (int loop = 0; loop < length; loop++)
            {
                result[loop] = buffer[startIndex + loop];
            }

            // With 3 bytes in 4 this sign-extends: FF FF FF becomes -1. Unsigned values and values
            // that already fill the whole size are left as read.
            if (signed && length < size && (result[result.Length - 2] & 0x80) != 0)
            {
                result[result.Length - 1] = 0xFF;
            }

            return result;
        }

        internal static UInt64 ToUInt64(byte[] buffer, int startIndex, int length)
        {
            return BitConverter.ToUInt64(FromBytes(buffer, startIndex, length, 8, false), 0);
        }

        internal static Int32 ToInt32(byte[] buffer, int startIndex, int length)
        {
            return BitConverter.ToInt32(FromBytes(buffer, startIndex, length, 4, true), 0);
        }

        /// <summary>
        /// Keeps only the lowest length bytes of the little-endian form.
        /// </summary>
        internal static byte[] GetBytes(byte length, ulong value)
        {
            return GetBytes(length, BitConverter.GetBytes(value));
        }

        internal static byte[] GetBytes(byte length, int value)
        {
            return GetBytes(length, BitConverter.GetBytes(value));
        }
    }
}
