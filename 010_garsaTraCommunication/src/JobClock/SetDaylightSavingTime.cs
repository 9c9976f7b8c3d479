/*
 * Builds the command that sets a device's forward and backward daylight-saving transitions, each a
 * moment plus a ushort delta. Times are kept as DateTime and turned into POSIX seconds only in
 * Send, which packs them into a 13-byte packet. A transition counts as disabled when its time
 * equals FromPOSIX(DisabledTime). The bool constructors and the Enabled setters write that marker,
 * and the DateTime setters keep it whole while trimming other values to the minute. Callers build
 * it from raw POSIX values, DateTimes, disable flags, or a GetDaylightSavingTime through the
 * implicit conversion.
 */
namespace garsaTra.Communication.JobClock
{
    using garsaTra.Common;
    using System;

    public class SetDaylightSavingTime : Command
    {
        private System.DateTime _backwardTime;
        private ushort _backwardDelta;
        private System.DateTime _forwardTime;
        private ushort _forwardDelta;

        public SetDaylightSavingTime()
            : base(0, "Setting Daylight Saving Time")
        {
            this._forwardTime = new System.DateTime(0L);
            this._backwardTime = new System.DateTime(0L);
        }

        public SetDaylightSavingTime(uint forwardTime, ushort forwardDelta, uint backwardTime, ushort backwardDelta)
            : this()
        {
            // Raw values pass through FromPOSIX and then the setters, so seconds are dropped and a
            // value equal to DisabledTime becomes a disabled transition.
            this.ForwardDateTime = POSIX.FromPOSIX(forwardTime);
            this._forwardDelta = forwardDelta;
            this.BackwardDateTime = POSIX.FromPOSIX(backwardTime);
            this._backwardDelta = backwardDelta;
        }

        public SetDaylightSavingTime(System.DateTime forwardTime, ushort forwardDelta, System.DateTime backwardTime, ushort backwardDelta)
            : this()
        {
            this.ForwardDateTime = forwardTime;
            this._forwardDelta = forwardDelta;
            this.BackwardDateTime = backwardTime;
            this._backwardDelta = backwardDelta;
        }

        /// <summary>
        /// A false flag does not enable anything: that time stays at tick zero from the default
        /// constructor, and its delta stays zero.
        /// </summary>
        public SetDaylightSavingTime(bool disableForward, bool disableBackward)
            : this()
        {
            if (disableForward)
            {
                this._forwardTime = POSIX.FromPOSIX(DisabledTime);
            }
            if (disableBackward)
            {
                this._backwardTime = POSIX.FromPOSIX(DisabledTime);
            }
        }

        public SetDaylightSavingTime(bool disableDST)
            : this(disableDST, disableDST)
        {
        }

        /// <summary>
        /// Returns both times to tick zero and both deltas to 0, as the default constructor leaves
        /// them; it writes no disabled marker.
        /// </summary>
        public void Clear()
        {
            this._forwardTime = new System.DateTime(0);
            this._forwardDelta = 0;
            this._backwardTime = new System.DateTime(0);
            this._backwardDelta = 0;
        }

        public static uint DisabledTime
        {
            get
            {
                return uint.MaxValue;
            }
        }

        /// <summary>
        /// Copies through the DateTime constructor, so the setters drop any seconds the read values
        /// carry, while a disabled time passes through unchanged.
        /// </summary>
        public static implicit operator SetDaylightSavingTime(GetDaylightSavingTime dst)
        {
            return new SetDaylightSavingTime(dst.ForwardDateTime, dst.ForwardDelta, dst.BackwardDateTime, dst.BackwardDelta);
        }

        public System.DateTime BackwardDateTime
        {
            get
            {
                return this._backwardTime;
            }
            set
            {
                // Seconds are dropped, so a set value of 02:00:45 is stored as 02:00:00; the disabled time
                // (POSIX DisabledTime, 2106-02-07 06:28:15) is kept whole, so that it stays disabled and is sent as such.
                this._backwardTime = value == POSIX.FromPOSIX(DisabledTime) ? value : new System.DateTime(value.Year, value.Month, value.Day, value.Hour, value.Minute, 0);
            }
        }

        public bool BackwardTimeEnabled
        {
            get
            {
                return (this._backwardTime != POSIX.FromPOSIX(DisabledTime));
            }
            // Assigning true does nothing, so a disabled transition is enabled again only by
            // assigning a new time through BackwardDateTime.
            set
            {
                if (!value)
                {
                    this._backwardTime = POSIX.FromPOSIX(DisabledTime);
                }
            }
        }

        public ushort BackwardDelta
        {
            get
            {
                return this._backwardDelta;
            }
            set
            {
                this._backwardDelta = value;
            }
        }

        public System.DateTime ForwardDateTime
        {
            get
            {
                return this._forwardTime;
            }
            set
            {
                // Seconds are dropped here too (the disabled time aside), so two values differing only in
                // seconds send the same bytes.
                this._forwardTime = value == POSIX.FromPOSIX(DisabledTime) ? value : new System.DateTime(value.Year, value.Month, value.Day, value.Hour, value.Minute, 0);
            }
        }

        public bool ForwardTimeEnabled
        {
            get
            {
                return (this._forwardTime != POSIX.FromPOSIX(DisabledTime));
            }
            // Same rule as BackwardTimeEnabled: only false has an effect.
            set
            {
                if (!value)
                {
                    this._forwardTime = POSIX.FromPOSIX(DisabledTime);
                }
            }
        }

        public ushort ForwardDelta
        {
            get
            {
                return this._forwardDelta;
            }
            set
            {
                this._forwardDelta = value;
            }
        }

        public override byte[] Send()
        {
            // Layout: byte 0 is the command code 15, bytes 1-4 the forward POSIX time, 5-6 the
            // forward delta, 7-10 the backward POSIX time and 11-12 the backward delta, each in
            // BitConverter's machine byte order.
            byte[] packet = new byte[13];
            packet[0] = 15;
            System.BitConverter.GetBytes(POSIX.ToPOSIX(this._forwardTime)).CopyTo(packet, 1);
            System.BitConverter.GetBytes(this._forwardDelta).CopyTo(packet, 5);
            System.BitConverter.GetBytes(POSIX.ToPOSIX(this._backwardTime)).CopyTo(packet, 7);
            System.BitConverter.GetBytes(this._backwardDelta).CopyTo(packet, 0x0b);
            return packet;
        }
    }
}
