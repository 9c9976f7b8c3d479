/*
 * Requests time records within a date range. Send builds a nine-byte packet of command byte, start
 * time and end time. Each received buffer is handed to the instance's TimeRecords collection, and
 * Receive passes back the value that collection's Add returns. RecordSize gives 11 bytes per
 * record.
 */
using System;
using System.Collections.Generic;
using System.Text;
using garsaTra.Common;
using garsaTra.Common.JobClock;

namespace garsaTra.Communication.JobClock
{
    // 009's JobClock TimeRecords, not 003's garsaTra.TimeRecords, which the bare name finds first.
    using TimeRecords = garsaTra.Common.JobClock.TimeRecords;

    public class GetSpecificData : Command
    {

        private TimeRecords _timeRecords = new TimeRecords();

        private DateTime _startDate = new DateTime(0);

        public DateTime StartDate
        {
            set { _startDate = value; }
            get { return _startDate; }
        }

        private DateTime _endDate = new DateTime(0);

        public DateTime EndDate
        {
            set { _endDate = value; }
            get { return _endDate; }
        }

        /// <summary>
        /// An all-zero start and an all-FF end cover the full 32-bit time range; Send(true) uses
        /// them instead of the dates.
        /// </summary>
        private byte[] _startAllDate = new byte[] { 0x00, 0x00, 0x00, 0x00 };

        private byte[] _endAllDate = new byte[] { 0xFF, 0xFF, 0xFF, 0xFF };

        public GetSpecificData()
            : base(11, "Getting Specific Time Records")
        {
        }

        public TimeRecords TimeRecords
        {
            get { return _timeRecords; }
        }

        public override byte[] Send()
        {
            // The parameterless form sends the range in StartDate and EndDate, which default to
            // DateTime ticks 0.
            return Send(false);
        }

        public override int RecordSize
        {
            get
            {
                return 11;
            }
        }

        public byte[] Send(bool getAll)
        {
            byte[] byteStartTime;
            byte[] byteEndTime;

            if (getAll)
            {
                byteStartTime = _startAllDate;
                byteEndTime = _endAllDate;
            }
            else
            {
                // The start and end fields sit at offsets 1 and 5 of the nine-byte packet, four
                // bytes each. A conversion yielding more bytes would make CopyTo throw.
                byteStartTime = BitConverter.GetBytes(POSIX.ToPOSIX(_startDate));
                byteEndTime = BitConverter.GetBytes(POSIX.ToPOSIX(_endDate));
            }

            byte[] buffer = new byte[9];

            // Command
            buffer[0] = (byte)Commands.GetSpecificData;

            // start date
            byteStartTime.CopyTo(buffer, 1);

            // end date
            byteEndTime.CopyTo(buffer, 5);

            return buffer;
        }

        /// <summary>
        /// Receives a buffer of data and adds it to the time records.
        /// </summary>
        /// <param name="buffer">The data to be parsed.</param>
        public override int Receive(byte[] buffer)
        {
            return _timeRecords.Add(buffer);
        }
    }
}
