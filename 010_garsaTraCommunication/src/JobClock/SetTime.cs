/*
 * Builds the 5-byte packet that sets the device clock: the Commands.SetTime code, then DateTime
 * converted to POSIX seconds in four bytes.
 */
namespace garsaTra.Communication.JobClock
{
    using garsaTra.Common;
    using System;

    public class SetTime : Command
    {
        private System.DateTime _dateTime;

        public SetTime()
            : base(0, "Setting Date/Time")
        {
            this._dateTime = new System.DateTime(0L);
        }

        public SetTime(System.DateTime dateTime)
            : this()
        {
            this._dateTime = dateTime;
        }

        public System.DateTime DateTime
        {
            get
            {
                return this._dateTime;
            }
            set
            {
                this._dateTime = value;
            }
        }

        public override byte[] Send()
        {
            byte[] packet = new byte[5];
            packet[0] = (byte)Commands.SetTime;
            // Unlike the daylight-saving times, the value is not trimmed to the minute here; an
            // unset command sends tick zero through ToPOSIX.
            System.BitConverter.GetBytes(POSIX.ToPOSIX(this._dateTime)).CopyTo(packet, 1);
            return packet;
        }
    }
}
