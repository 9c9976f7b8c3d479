using System;
using garsaTra.Common;

namespace garsaTra.Communication.JobClock
{
    /// <summary>
    /// Adds a keytab touch to the internal time record. Must match one of the 8 predefined families.
    /// </summary>
    public class AddKeytabTouch : Command
    {
        private uint _time;
        private byte _familyCode;
        private byte[] _buttonID;
        private string _keytabSerialNumber = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="AddKeytabTouch"/> class.
        /// </summary>
        public AddKeytabTouch()
            : base(0, "Add Keytab Touch")
        {
        }

        /// <summary>
        /// The POSIX time in seconds.
        /// </summary>
        /// <value>The time.</value>
        public uint Time
        {
            get { return _time; }
            set { _time = value; }
        }

        /// <summary>
        /// The DateTime. Seconds are cut off.
        /// </summary>
        /// <value>The date time.</value>
        public DateTime DateTime
        {
            get { return POSIX.FromPOSIX(_time); }
            set { _time = POSIX.ToPOSIX(value); }
        }

        /// <summary>
        /// The Keytab's family code
        /// </summary>
        /// <value>The family code.</value>
        public byte FamilyCode
        {
            get { return _familyCode; }
            set { _familyCode = value; }
        }

        /// <summary>
        /// The Keytab's button ID (random values)
        /// </summary>
        /// <value>The button ID.</value>
        public byte[] ButtonID
        {
            get { return _buttonID; }
            set { _buttonID = value; }
        }

        /// <summary>
        /// The Keytab's unique serial number. *Setting this property will automatically set <see cref="ButtonID"/> and <see cref="FamilyCode"/> properties.*
        /// </summary>
        /// <value>The keytab serial number.</value>
        public string KeytabSerialNumber
        {
            get { return _keytabSerialNumber; }
            set
            {
                bool valid = false;
                // Needs exactly 16 hex characters: 14 of data and 2 of CRC. An invalid value
                // clears every field, including Time.
                if (value.Length == 16)
                {
                    KeytabCRC crc = new KeytabCRC();
                    if (value.Substring(14, 2) == crc.GenerateCRC(value.Substring(0, 14)))
                    {
                        valid = true;
                        // Trim has no effect here, since the length is already checked as 16.
                        _keytabSerialNumber = value.Trim();

                        CreateButtonIDFromSerialNumber();

                        // A family code of zero counts as invalid even when the CRC matches.
                        if (_familyCode == 0)
                        {
                            valid = false;
                        }

                    }
                }

                if (!valid)
                {
                    Clear();
                }
            }
        }

        /// <summary>
        /// Parses Family Code and Button ID from Serial Number
        /// </summary>
        private void CreateButtonIDFromSerialNumber()
        {
            byte[] b = new byte[8];

            for (int i = 0; i < _keytabSerialNumber.Length; i += 2)
            {
                // 16 hex characters make 8 bytes: family code, six button bytes and the CRC byte.
                b[i / 2] = Convert.ToByte(_keytabSerialNumber.Substring(i, 2), 16);
            }

            _familyCode = b[0];
            _buttonID = new byte[6];

            // Copies bytes 6 down to 1 into _buttonID[0..5], reversing their order; byte 7, the
            // CRC, is left out.
            for (int i = b.Length - 2; i > 0; i--)
            {
                _buttonID[_buttonID.Length - i] = b[i];
            }
        }

        /// <summary>
        /// Sends this instance.
        /// </summary>
        public override byte[] Send()
        {
            // Layout: command byte, 4-byte time in host byte order (little-endian on x86), family
            // code, 6 button bytes; 12 bytes in all.
            byte[] b = new byte[12];
            b[0] = (byte)JobClockControlType.AddKeytabTouch;
            BitConverter.GetBytes(_time).CopyTo(b, 1);
            b[5] = _familyCode;
            // Throws if no valid serial number has been set, since _buttonID is then null.
            _buttonID.CopyTo(b, 6);
            return b;
        }

        /// <summary>
        /// Clears <see cref="Time"/>, <see cref="FamilyCode"/>, <see cref="ButtonID"/>, and <see cref="KeytabSerialNumber"/> properties.
        /// </summary>
        public void Clear()
        {
            _time = 0;
            _familyCode = 0;
            _buttonID = null;
            _keytabSerialNumber = string.Empty;
        }

        /// <summary>
        /// Parses a keytab line.
        /// </summary>
        /// <param name="line">The line.</param>
        /// <returns>True if valid, otherwise false.</returns>
        public bool ParseString(string line)
        {
            bool result = false;
            // Needs "time<TAB>serial" with exactly two fields; anything else returns false.
            string[] split = line.Split('\t');
            try
            {
                if (split.Length == 2)
                {
                    this.Time = POSIX.ToPOSIX(Convert.ToDateTime(split[0]));
                    this.KeytabSerialNumber = split[1];

                    // ButtonID is null after a failed serial number parse, so this is the real
                    // validity check.
                    if (this.ButtonID != null)
                    {
                        result = true;
                    }
                }
            }
            catch
            {
            }

            return result;
        }
    }
}
