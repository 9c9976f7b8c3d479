/*
 * Reads the device's daylight saving changes. Send emits command 16. Receive decodes a forward
 * change and a backward change, each a four-byte POSIX time followed by a two-byte delta, twelve
 * bytes in all to match the base constructor. The Enabled properties compare each time with the
 * converted SetDaylightSavingTime.DisabledTime.
 */
using System;
using garsaTra.Common;

namespace garsaTra.Communication.JobClock
{
    public class GetDaylightSavingTime : Command
    {
        private UInt16 _forwardDelta = 0;
        /// <summary>
        /// Both times start at the conversion of UInt32.MaxValue, and Clear resets them to it.
        /// </summary>
        private DateTime _forwardTime = POSIX.FromPOSIX(UInt32.MaxValue);
        private UInt16 _backwardDelta = 0;
        private DateTime _backwardTime = POSIX.FromPOSIX(UInt32.MaxValue);

        public GetDaylightSavingTime()
            : base(12, "Get Daylight Saving Time")
        {

        }

        public override byte[] Send()
        {
            return new byte[] { 16 };
        }

        public DateTime ForwardDateTime
        {
            get { return _forwardTime; }
        }

        public Boolean ForwardTimeEnabled
        {
            // Recomputes the disabled time on each read and compares the DateTime values, so any
            // time other than that exact instant counts as enabled.
            get { return (_forwardTime != POSIX.FromPOSIX(SetDaylightSavingTime.DisabledTime)); }
        }

        public UInt16 ForwardDelta
        {
            get { return _forwardDelta; }
        }

        public DateTime BackwardDateTime
        {
            get { return _backwardTime; }
        }

        public Boolean BackwardTimeEnabled
        {
            get { return (_backwardTime != POSIX.FromPOSIX(SetDaylightSavingTime.DisabledTime)); }
        }

        public UInt16 BackwardDelta
        {
            get { return _backwardDelta; }
        }

        public override int Receive(byte[] buffer)
        {
            int count = base.Receive(buffer);

            _forwardTime = POSIX.FromPOSIX(BitConverter.ToUInt32(buffer, count));
            count += 4;

            _forwardDelta = BitConverter.ToUInt16(buffer, count);
            count += 2;

            _backwardTime = POSIX.FromPOSIX(BitConverter.ToUInt32(buffer, count));
            count += 4;

            _backwardDelta = BitConverter.ToUInt16(buffer, count);
            count += 2;

            // Returns the offset after the twelfth payload byte.
            return count;
        }

        public void Clear()
        {
            _forwardTime = POSIX.FromPOSIX(UInt32.MaxValue);
            _forwardDelta = 0;
            _backwardTime = POSIX.FromPOSIX(UInt32.MaxValue);
            _backwardDelta = 0;
        }
    }
}
