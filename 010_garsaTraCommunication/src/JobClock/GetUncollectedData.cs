using garsaTra.Common.JobClock;

namespace garsaTra.Communication.JobClock
{
    // 009's JobClock TimeRecords, not 003's garsaTra.TimeRecords, which the bare name finds first.
    using TimeRecords = garsaTra.Common.JobClock.TimeRecords;

    /// <summary>
    /// Fetches the records not yet collected using command 4; each record is 11 bytes.
    /// </summary>
    public class GetUncollectedData : Command
    {

        private TimeRecords _timeRecords = new TimeRecords();

        public GetUncollectedData()
            : base(11, "Collecting Time Records")
        {
        }

        public override int RecordSize
        {
            get { return 11;  }
        }

        public override byte[] Send()
        {
            byte[] buffer = new byte[1];
            // Command
            buffer[0] = (byte)Commands.GetUncollectedData;
            return buffer;
        }

        /// <summary>
        /// Receives a buffer of data and adds it to the time records.
        /// </summary>
        /// <param name="buffer">The data to be parsed.</param>
        public override int Receive(byte[] buffer)
        {
            // Records build up across calls; this object never empties the collection.
            return _timeRecords.Add(buffer);
        }

        public TimeRecords TimeRecords
        {
            get { return _timeRecords; }
        }
    }
}
