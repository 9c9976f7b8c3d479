/*
 * Reads the job clock's daylight-saving settings. Send is opcode 21. Receive reads the forward
 * time, forward delta, backward time and backward delta, 12 bytes, in the same order
 * SetDaylightSavingTime.Send writes them. A time equal to the converted
 * SetDaylightSavingTime.DisabledTime counts as disabled, and both times start at that value before
 * any reply.
 */
using System;
using garsaTra.Common;

namespace garsaTra.VKD
{
    public class GetDaylightSavingTime : Command
    {
        /// <summary>
        /// Starting at the disabled value means ForwardTimeEnabled and BackwardTimeEnabled read
        /// false until a reply says otherwise.
        /// </summary>
        DateTime _forwardTime = POSIX.FromPOSIX(SetDaylightSavingTime.DisabledTime);
        UInt16 _forwardDelta = 0;
        DateTime _backwardTime = POSIX.FromPOSIX(SetDaylightSavingTime.DisabledTime);
        UInt16 _backwardDelta = 0;

        public GetDaylightSavingTime() : base(ModelNumber.JobClock, "Get Daylight Saving Time") { }

        public override byte[] Send()
        {
            return new byte[] {21};
        }

        public DateTime ForwardDateTime
        {
            get { return _forwardTime; }
        }

        public bool ForwardTimeEnabled
        {
            get { return _forwardTime != POSIX.FromPOSIX(SetDaylightSavingTime.DisabledTime); }
        }

        public UInt16 ForwardDelta
        {
            get { return _forwardDelta; }
        }

        public DateTime BackwardDateTime
        {
            get { return _backwardTime; }
        }

        public bool BackwardTimeEnabled
        {
            get { return _backwardTime != POSIX.FromPOSIX(SetDaylightSavingTime.DisabledTime); }
        }

        public UInt16 BackwardDelta
        {
            get { return _backwardDelta; }
        }

        public override int Receive(byte[] buffer)
        {
            int index = base.Receive(buffer);

            // Times arrive as 4-byte POSIX values and are converted at once, so a device value of
            // UInt32.MaxValue becomes the disabled time.
            _forwardTime = POSIX.FromPOSIX(BitConverter.ToUInt32(buffer, index));
            index += 4;
            _forwardDelta = BitConverter.ToUInt16(buffer, index);
            index += 2;
            _backwardTime = POSIX.FromPOSIX(BitConverter.ToUInt32(buffer, index));
            index += 4;
            _backwardDelta = BitConverter.ToUInt16(buffer, index);
            index += 2;

            return index;
        }

        /// <summary>
        /// UInt32.MaxValue here is the same value DisabledTime returns, so both times go back to
        /// disabled.
        /// </summary>
        public void Clear()
        {
            _forwardTime = POSIX.FromPOSIX(UInt32.MaxValue);
            _forwardDelta = 0;
            _backwardTime = POSIX.FromPOSIX(UInt32.MaxValue);
            _backwardDelta = 0;
        }
    }
}
