/*
 * Fetches the header of one job-clock collection. Send writes opcode 0x11 and the collection
 * number, and Receive then reads a fixed 15-byte payload after the base header. Both timestamps
 * are kept as raw POSIX values and converted to DateTime through POSIX.FromPOSIX each time their
 * DateTime property is read.
 */
using System;
using garsaTra.Common;

namespace garsaTra.VKD
{
    public class GetCollectionHeader : Command
    {
        byte _collectionNumnber = 0;
        UInt32 _collectionDateTime = 0;
        UInt16 _numberOfRecords = 0;
        UInt32 _jobClockSerialNumber = 0;
        byte _jobClockBatteryLevel = 0;
        UInt32 _jobClockDateTime = 0;

        public GetCollectionHeader(byte collectionNumber) : base(ModelNumber.JobClock, "Getting Collection Header") 
        {
            _collectionNumnber = collectionNumber;
        }

        public byte CollectionNumber
        {
            get { return _collectionNumnber; }
            set { _collectionNumnber = value; }
        }

        /// <summary>
        /// The value is converted on every read rather than cached, so it always matches
        /// CollectionPOSIX.
        /// </summary>
        public DateTime CollectionDateTime
        {
            get { return POSIX.FromPOSIX(_collectionDateTime); }
        }

        public UInt32 CollectionPOSIX
        {
            get { return _collectionDateTime; }
        }

        public UInt16 NumberOfRecords
        {
            get { return _numberOfRecords; }
        }

        public UInt32 JobClockSerialNumber
        {
            get { return _jobClockSerialNumber; }
        }

        public byte JobClockBatteryLevel
        {
            get { return _jobClockBatteryLevel; }
        }

        public DateTime JobClockDateTime
        {
            get { return POSIX.FromPOSIX(_jobClockDateTime); }
        }

        public UInt32 JobClockPOSIX
        {
            get { return _jobClockDateTime; }
        }

        public override byte[] Send()
        {
            byte[] command = new byte[2];
            command[0] = 0x11;
            command[1] = _collectionNumnber;
            return command;
        }
        /// <summary>
        /// Payload layout from index: a 4-byte collection time, a 2-byte record count, a 4-byte job
        /// clock serial, a 1-byte battery level and a 4-byte job clock time, each multi-byte value
        /// read by BitConverter in host byte order. If the header ends at index 3, the method
        /// returns 3 + 15 = 18.
        /// </summary>
        public override int Receive(byte[] buffer)
        {
            int index = base.Receive(buffer);


            _collectionDateTime = BitConverter.ToUInt32(buffer, index);
            index += 4;
            _numberOfRecords = BitConverter.ToUInt16(buffer, index);
            index += 2;
            _jobClockSerialNumber = BitConverter.ToUInt32(buffer, index);
            index += 4;
            _jobClockBatteryLevel = buffer[index++];
            _jobClockDateTime = BitConverter.ToUInt32(buffer, index);
            index += 4;

            return index;
        }
    }
}
