/*
 * Converts between DateTime and unsigned 32-bit seconds since the Unix epoch, reading byte arrays
 * in the machine's byte order.
 */
using System;

namespace garsaTra.Common
{
    public class POSIX
    {
        public static DateTime FromPOSIX(uint seconds)
        {
            return new DateTime(1970, 1, 1).AddSeconds(seconds);
        }

        public static DateTime FromPOSIX(byte[] buffer)
        {
            return FromPOSIX(BitConverter.ToUInt32(buffer, 0));
        }

        public static DateTime FromPOSIX(byte[] buffer, int startIndex)
        {
            return FromPOSIX(BitConverter.ToUInt32(buffer, startIndex));
        }

        /// <summary>
        /// Fractional seconds are rounded, and times before the epoch throw an overflow.
        /// </summary>
        public static uint ToPOSIX(DateTime dateTime)
        {
            return Convert.ToUInt32((dateTime - new DateTime(1970, 1, 1)).TotalSeconds);
        }
    }
}
