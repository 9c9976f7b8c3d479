/*
 * Event data holding one JobClock TimeRecord, either passed in directly or built from a raw record
 * byte array by the TimeRecord constructor.
 */
using System;
using garsaTra.Common.JobClock;

namespace garsaTra.Communication
{
    // 009's JobClock TimeRecord, not 003's garsaTra.TimeRecord, which the bare name finds first.
    using TimeRecord = garsaTra.Common.JobClock.TimeRecord;

    public class RealTimeStatusEventArgs : EventArgs
    {
        public TimeRecord TimeRecord
        {
            get;
            set;
        }

        public RealTimeStatusEventArgs()
        {
        }

        public RealTimeStatusEventArgs(TimeRecord timeRecord)
        {
            TimeRecord = timeRecord;
        }

        /// <summary>
        /// Chains to the TimeRecord overload, so the property is set from the record that
        /// constructor builds.
        /// </summary>
        public RealTimeStatusEventArgs(byte[] record)
            : this(new TimeRecord(record))
        {
        }
    }
}
