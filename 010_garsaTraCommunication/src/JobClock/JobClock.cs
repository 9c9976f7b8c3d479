/*
 * Pairs a serial number with a numeric address for one device. The default constructor leaves an
 * empty serial and address 0. ToString joins the two with a colon, so "5000003B" at 42 gives
 * "5000003B:42".
 */
using System;

namespace garsaTra.Communication.JobClock
{
    public class JobClock
    {
        private long _address = 0;

        private String _serialNumber = String.Empty;

        public JobClock()
        {

        }

        public JobClock(String serialNumber, long address)
        {
            this.SerialNumber = serialNumber;
            this.Address = address;
        }

        public String SerialNumber
        {
            get { return _serialNumber; }
            set { _serialNumber = value; }
        }

        public long Address
        {
            get { return _address; }
            set { _address = value; }
        }

        public override string ToString()
        {
            return String.Format("{0}:{1}", _serialNumber, this.Address);
        }
    }
}
