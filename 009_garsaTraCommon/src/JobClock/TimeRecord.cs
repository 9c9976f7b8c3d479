#region "Using"
using System;
using System.Linq;
using System.Text;
#endregion

namespace garsaTra.Common.JobClock
{
    /// <summary>
    /// Raw record layout: bytes 0 to 3 hold the time in machine byte order, byte 4 the family code
    /// and bytes 5 to 10 the button ID. At least 11 bytes are needed.
    /// </summary>
    public class TimeRecord
    {
        #region "Member variables"
        private UInt32 _time;
        private byte _familyCode;
        private byte[] _buttonID;
        private UInt32 _data;
        /// <summary>
        /// Stays empty until ButtonID is set.
        /// </summary>
        private string _keytabSerialNumber = string.Empty;
        #endregion

        #region "Constructors"
        /// <summary>
        /// Default constructor.
        /// </summary>
        public TimeRecord()
        {
        }

        /// <summary>
        /// Constructor accepts the timeRecord information.
        /// </summary>
        /// <param name="time">The time that the timeRecord was recorded.</param>
        /// <param name="familyCode">The family code (ie. the first byte of the keytab's serial number).</param>
        /// <param name="buttonID">The unique portion (ie. the last 6 bytes of the keytab's serial number)).</param>
        public TimeRecord(UInt32 time, byte familyCode, byte[] buttonID)
        {
            Time = time;
            // FamilyCode must be set before ButtonID, because the ButtonID setter builds the
            // serial number from the current family code.
            FamilyCode = familyCode;
            ButtonID = buttonID;
        }

        /// <summary>
        /// Constructor accepts the timeRecord information encapsulated in the record parameter.
        /// </summary>
        /// <param name="record">The encapsulated timeRecord information.</param>
        public TimeRecord(byte[] record)
            : this(BitConverter.ToUInt32(record, 0), record[4], new[] { record[5], record[6], record[7], record[8], record[9], record[10] })
        {
        }
        #endregion

        #region Properties
        /// <summary>
        /// The timeRecord's seconds, represented as a UInt32.
        /// </summary>
        public UInt32 Time
        {
            get
            {
                return _time;
            }
            set
            {
                _time = value;
            }
        }

        /// <summary>
        /// The DateTime representation of the timeRecord's seconds.
        /// </summary>
        public DateTime DateTime
        {
            get
            {
                return POSIX.FromPOSIX(_time);
            }
            set
            {
                _time = POSIX.ToPOSIX(value);
            }
        }

        public byte FamilyCode
        {
            get
            {
                return _familyCode;
            }
            set
            {
                _familyCode = value;
            }
        }

        public byte[] ButtonID
        {
            get
            {
                return _buttonID;
            }
            set
            {
                // Setting ButtonID rebuilds KeytabSerialNumber, but changing FamilyCode later does
                // not. A null array throws in CreateKeytabSerialNumber.
                _buttonID = value;
                CreateKeytabSerialNumber();
            }
        }

        public TouchSpecialEvent SpecialEvent
        {
            get
            {
                // Reading this also stores the special event data in _data, so Data is 0 until
                // SpecialEvent has been read.
                return JobClock.SpecialEvent.IsSpecialEvent(this, out _data);
            }
        }

        public UInt32 Data
        {
            get
            {
                return _data;
            }
        }

        private void CreateKeytabSerialNumber()
        {
            var sn = new StringBuilder(16);

            sn.Append(string.Format("{0:X2}", _familyCode));
            char[] snBuff = BitConverter.ToString(_buttonID).Replace("-", "").ToCharArray();

            // Appends the bytes in reverse order, keeping each two-digit pair intact. Example:
            // family 0x01 and ButtonID AA BB 00 00 00 11 give "0111000000BBAA", followed by the
            // CRC.
            for (int i = snBuff.Length - 1; i > 0; i -= 2)
            {
                sn.Append(snBuff[i - 1]);
                sn.Append(snBuff[i]);
            }

            var crc = new KeytabCRC();
            sn.Append(crc.GenerateCRC(sn.ToString()));
            crc = null;

            _keytabSerialNumber = sn.ToString();
        }

        /// <summary>
        /// The serial number of the keytab with which the timeRecord was recorded.
        /// </summary>
        public string KeytabSerialNumber
        {
            get
            {
                return _keytabSerialNumber;
            }
        }
        #endregion
    }
}
