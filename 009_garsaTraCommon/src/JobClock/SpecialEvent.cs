using System;
using System.Text;

namespace garsaTra.Common.JobClock
{
    /// <summary>
    /// The event code and data are read from fixed byte positions, both for raw ButtonID bytes and
    /// for the hex serial string.
    /// </summary>
    public class SpecialEvent
    {
        /// <summary>
        /// Is the specified TimeRecord a special event?
        /// </summary>
        /// <param name="tr">The TimeRecord to interrogate.</param>
        /// <returns>A type of TouchSpecialEvent indicating whether the time record is a 'special event'.</returns>
        public static TouchSpecialEvent IsSpecialEvent(TimeRecord tr)
        {
            UInt32 data = 0; // throw out the special event data

            return IsSpecialEvent(tr, out data);
        }

        /// <summary>
        /// Is the specified TimeRecord a special event?
        /// </summary>
        /// <param name="tr">The TimeRecord to interrogate.</param>
        /// <param name="data">The special event data.</param>
        /// <returns>A type of TouchSpecialEvent indicating whether the time record is a 'special event'.</returns>
        public static TouchSpecialEvent IsSpecialEvent(TimeRecord tr, out UInt32 data)
        {
            data = 0;
            var touchSpecialStatus = TouchSpecialEvent.No;

            // A record is special when the last byte is 0xfe. An empty ButtonID array throws
            // IndexOutOfRangeException.
            if (tr.ButtonID != null)
            {
                // check for special buttonIDs (checksum bytes will be 0xfe)
                if (tr.ButtonID[tr.ButtonID.Length - 1] == 0xfe)
                {
                    // buttonID is one of the "special events", so we can query the keytab property now
                    touchSpecialStatus = (TouchSpecialEvent)tr.ButtonID[tr.ButtonID.Length - 2];
                    // The data is the first four bytes in machine byte order, so ButtonID needs at
                    // least four bytes.
                    data = BitConverter.ToUInt32(tr.ButtonID, 0);
                }
            }

            return touchSpecialStatus;
        }

        /// <summary>
        /// Is the specified keytab Serial Number a special event?
        /// </summary>
        /// <param name="keytabSerialNumber">The keytab serial number to interrogate.</param>
        /// <returns>A type of TouchSpecialEvent indicating whether the time record is a 'special event'.</returns>
        public static TouchSpecialEvent IsSpecialEvent(string keytabSerialNumber)
        {
            UInt32 data = 0; // throw out the special event data

            return IsSpecialEvent(keytabSerialNumber, out data);
        }

        /// <summary>
        /// Is the specified keytab Serial Number a special event?
        /// </summary>
        /// <param name="keytabSerialNumber">The keytab serial number to interrogate.</param>
        /// <param name="data">The special event data.</param>
        /// <returns>A type of TouchSpecialEvent indicating whether the time record is a 'special event'.</returns>
        public static TouchSpecialEvent IsSpecialEvent(string keytabSerialNumber, out UInt32 data)
        {
            data = 0;
            var touchSpecialStatus = TouchSpecialEvent.No;

            // The serial is parsed as hex, and BitConverter puts the lowest byte first, so index 0
            // holds the last two hex digits. Invalid or over-long hex is swallowed, returning No
            // with data 0.
            try
            {
                // decode keytab SN to 8-byte value
                var buttonID = BitConverter.GetBytes(Convert.ToUInt64(keytabSerialNumber, 16));

                if (buttonID.Length == 8)
                {
                    // check for special buttonIDs (checksum bytes will be 0xfe)
                    if (buttonID[6] == 0xfe)
                    {
                        // buttonID is one of the "special events", so we can query the keytab property now
                        touchSpecialStatus = (TouchSpecialEvent)buttonID[5];
                        // Reads bytes 1 to 4, skipping the lowest byte.
                        data = BitConverter.ToUInt32(buttonID, 1);
                    }
                }
            }
            catch { }

            return touchSpecialStatus;
        }
    }
}
