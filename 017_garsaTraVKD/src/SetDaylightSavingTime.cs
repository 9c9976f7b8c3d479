/*
 * Builds the job clock's daylight-saving write packet. Each transition is a time plus a 2-byte
 * delta, and a time equal to POSIX.FromPOSIX(DisabledTime) marks that transition as disabled. The
 * time setters round down to the minute but leave the disabled value alone, and the enabled flags
 * can only switch a transition off. Send converts both times to POSIX and writes 13 bytes in the
 * order GetDaylightSavingTime.Receive reads them.
 */
using System;
using System.Collections.Generic;
using System.Text;
using garsaTra.Common;

namespace garsaTra.VKD
{
    public class SetDaylightSavingTime : Command
    {
        DateTime _forwardTime = new DateTime();
        UInt16 _forwardDelta = 0;
        DateTime _backwardTime = new DateTime();
        UInt16 _backwardDelta = 0;

        public SetDaylightSavingTime() : base(ModelNumber.JobClock, "Setting Daylight Saving Time")
        {
        }

        /// <summary>
        /// Times go through the DateTime setters, so seconds are dropped; deltas are stored as
        /// given. Passing DisabledTime disables that transition.
        /// </summary>
        public SetDaylightSavingTime(UInt32 forwardTime, UInt16 forwardDelta, UInt32 backwardTime, UInt16 backwardDelta) : this()
        {
            this.ForwardDateTime = garsaTra.Common.POSIX.FromPOSIX(forwardTime);
            _forwardDelta = forwardDelta;
            this.BackwardDateTime = garsaTra.Common.POSIX.FromPOSIX(backwardTime);
            _backwardDelta = backwardDelta;
        }

        public SetDaylightSavingTime(DateTime forwardTime, UInt16 forwardDelta, DateTime backwardTime, UInt16 backwardDelta) : this()
        {
            this.ForwardDateTime = forwardTime;
            _forwardDelta = forwardDelta;
            this.BackwardDateTime = backwardTime;
            _backwardDelta = backwardDelta;
        }

        /// <summary>
        /// Only the flagged transitions are set to disabled. An unflagged one keeps the default
        /// DateTime from its field initializer.
        /// </summary>
        public SetDaylightSavingTime(bool disableForward, bool disableBackward)
            : this()
        {
            if (disableForward)
                _forwardTime = POSIX.FromPOSIX(DisabledTime);
            if (disableBackward)
                _backwardTime = POSIX.FromPOSIX(DisabledTime);
        }

        /// <summary>
        /// One flag covers both transitions: true disables both, and false leaves both at the
        /// default DateTime.
        /// </summary>
        public SetDaylightSavingTime(bool disableDST) : this(disableDST, disableDST) { }

        /// <summary>
        /// UInt32.MaxValue as a POSIX value is the marker that both this class and
        /// GetDaylightSavingTime compare against.
        /// </summary>
        public static UInt32 DisabledTime
        {
            get { return UInt32.MaxValue; }
        }

        /// <summary>
        /// Round-trips device settings; a disabled time stays disabled.
        /// </summary>
        public static implicit operator SetDaylightSavingTime(GetDaylightSavingTime dst)
        {
            return new SetDaylightSavingTime(dst.ForwardDateTime, dst.ForwardDelta, dst.BackwardDateTime, dst.BackwardDelta);
        }

        public DateTime ForwardDateTime
        {
            get { return _forwardTime; }
            // Seconds are dropped, so the stored time is on a whole minute; the disabled time is kept whole.
            set { _forwardTime = value == POSIX.FromPOSIX(DisabledTime) ? value : new DateTime(value.Year, value.Month, value.Day, value.Hour, value.Minute, 0); }
        }

        public bool ForwardTimeEnabled
        {
            get { return _forwardTime != POSIX.FromPOSIX(DisabledTime); }
            // Only false has an effect. Setting true leaves the stored time as it is, so a
            // disabled transition stays disabled until a time is assigned.
            set { if (!value)
                    _forwardTime = POSIX.FromPOSIX(DisabledTime); }
        }

        public UInt16 ForwardDelta
        {
            get { return _forwardDelta; }
            set { _forwardDelta = value; }
        }

        public DateTime BackwardDateTime
        {
            get { return _backwardTime; }
            // Rounds down to the minute like ForwardDateTime, so 02:00:45 is stored as 02:00:00.
            set { _backwardTime = value == POSIX.FromPOSIX(DisabledTime) ? value : new DateTime(value.Year, value.Month, value.Day, value.Hour, value.Minute, 0); }
        }

        public bool BackwardTimeEnabled
        {
            get { return _backwardTime != POSIX.FromPOSIX(DisabledTime); }
            // As with ForwardTimeEnabled, a value of true is ignored.
            set { if (!value)
                    _backwardTime = POSIX.FromPOSIX(DisabledTime); }
        }

        public UInt16 BackwardDelta
        {
            get { return _backwardDelta; }
            set { _backwardDelta = value; }
        }

        /// <summary>
        /// Layout: 0 opcode 0x14, 1-4 forward POSIX time, 5-6 forward delta, 7-10 backward POSIX
        /// time, 11-12 backward delta, each in host byte order.
        /// </summary>
        public override byte[] Send()
        {
            byte[] buffer = new byte[13];
            buffer[0] = 0x14;
            BitConverter.GetBytes(POSIX.ToPOSIX(_forwardTime)).CopyTo(buffer, 1);
            BitConverter.GetBytes(_forwardDelta).CopyTo(buffer, 5);
            BitConverter.GetBytes(POSIX.ToPOSIX(_backwardTime)).CopyTo(buffer, 7);
            BitConverter.GetBytes(_backwardDelta).CopyTo(buffer, 11);
            return buffer;
        }

        /// <summary>
        /// Resets both times to the default DateTime and both deltas to zero.
        /// GetDaylightSavingTime.Clear instead resets its times to the disabled value.
        /// </summary>
        public void Clear()
        {
            _forwardTime = new DateTime();
            _forwardDelta = 0;
            _backwardTime = new DateTime();
            _backwardDelta = 0;
        }
    }
}
