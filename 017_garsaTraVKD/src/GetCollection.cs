/*
 * Requests one job-clock collection. Send writes opcode 0x12 and the collection number, and the
 * TimeRecords list is kept with the command for that collection. Changing CollectionNumber to a
 * different value empties the list, so records of two collections never mix.
 */
using garsaTra.Common;
using garsaTra.Common.JobClock;

namespace garsaTra.VKD
{
    // The collected records, not 003's garsaTra.TimeRecords
    using TimeRecords = garsaTra.Common.JobClock.TimeRecords;

    public class GetCollection : Command
    {
        byte _collectionNumber = 0;
        TimeRecords _timeRecords = new TimeRecords();

        public GetCollection(byte collectionNumber) : base(ModelNumber.JobClock, "Getting Collection")
        {
            _collectionNumber = collectionNumber;
        }

        public byte CollectionNumber
        {
            get { return _collectionNumber; }
            set { 
                // Setting the same number again keeps the existing records; only a change clears
                // them.
                if (value != _collectionNumber)
                    _timeRecords.Clear();
                _collectionNumber = value; 
            }
        }

        public TimeRecords TimeRecords
        {
            get { return _timeRecords; }
        }

        public override byte[] Send()
        {
            byte[] command = new byte[2];
            command[0] = 0x12;
            command[1] = _collectionNumber;
            return command;
        }
    }
}
