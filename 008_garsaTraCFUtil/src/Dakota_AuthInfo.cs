using System;

namespace garsaTra.CF.Util
{
    public class Dakota_AuthInfo
    {
        public int authStatus;
        public int epromStatus;
        public int resetIndicator;

        public DateTime deviceTime;

        public int battery;

        public int uncollectedEvents;

        /// <summary>
        /// The buffer needs at least 8 bytes: a status byte, a 4-byte time, battery and a 2-byte
        /// event count.
        /// </summary>
        public void Parse(byte[] buffer)
        {
            DateTime now = DateTime.Now;

            ulong ulongNow = (ulong)now.ToFileTime();

            // 0x01 is SHARES_REGISTERED_STATUS_BIT - means that the Mac was found
            this.authStatus = buffer[0] & 0x01;

            // if 4 the eprom failed
            this.epromStatus = buffer[0] & 0x04;

            // 0x08 is the reset indicator - nonzero means that the device has
            // been reset since the last time.
            this.resetIndicator = buffer[0] & 0x08;

            this.battery = buffer[5];

            DateTime deviceTime = new DateTime(1970, 1, 1);
            // Bytes 1 to 4 are seconds since 1970 in machine byte order; 86400 gives 2 January
            // 1970.
            deviceTime = deviceTime.AddSeconds(BitConverter.ToUInt32(buffer, 1));

            this.deviceTime = deviceTime;

            // Byte 7 is the high byte and byte 6 the low, e.g. 0x01 and 0x2C give 300.
            uncollectedEvents = buffer[7];
            uncollectedEvents <<= 8;
            uncollectedEvents += buffer[6];
        }
    }
}
