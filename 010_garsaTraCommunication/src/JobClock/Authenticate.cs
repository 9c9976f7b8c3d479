using System;
using System.Text;
using System.Xml;
using garsaTra.Common;

namespace garsaTra.Communication.JobClock
{
    /// <summary>
    /// Authenticates with simple byte escape security for JobClock communication
    /// </summary>
    public class Authenticate : Command
    {
        public Authenticate()
            : base(8, "Authenticating")
        {

        }

        public Authenticate(string securityCode)
            : this()
        {
            // Codes of 1 to 8 ASCII characters are copied; the unused bytes stay zero. An empty or
            // longer code leaves all 8 bytes zero.
            if (securityCode.Length > 0 && securityCode.Length < 9)
            {
                Encoding.ASCII.GetBytes(securityCode, 0, securityCode.Length, _securityCode, 0);
            }
        }
        public Authenticate(byte[] securityCode)
            : this()
        {
            // Throws if the array is longer than 8 bytes; a shorter one leaves the tail zero.
            securityCode.CopyTo(_securityCode, 0);
        }

        private byte[] _securityCode = new byte[8];

        /// <summary>
        /// Gets or sets the security code. Must be a byte array of 8 bytes
        /// </summary>
        /// <value>
        /// The security code.
        /// </value>
        public byte[] SecurityCode
        {
            get { return _securityCode; }
            // Any length can be set here, but Send throws if it is over 8 bytes.
            set { _securityCode = value; }
        }

        private byte _voltage;

        /// <summary>
        /// Gets the voltage. The voltage on an AA battery varies between 2.0 V and 3.3 V.
        /// 0x00 or 0 represents 0 volts, and 0xFF or 255 represents 3.3 volts.
        /// You can determine the voltage (and corresponding battery % life)
        /// from this 8-bit value.
        /// </summary>
        /// <value>
        /// The voltage.
        /// </value>
        public byte Voltage
        {
            get { return _voltage; }
        }

        /// <summary>
        /// The Voltage in string format converted from its byte value
        /// </summary>
        /// <value>The battery voltage.</value>
        public string BatteryVoltage
        {
            // Scales 0–255 to 0–3.3 V, e.g. 200 gives "2.59".
            get { return string.Format("{0:F2}",_voltage / 255.0 * 3.3); }
        }

        private DeviceStatus _status;

        /// <summary>
        /// Gets the status of the JobClock.
        /// </summary>
        /// <value>
        /// The status.
        /// </value>
        public DeviceStatus Status
        {
            get { return _status; }
        }

        private DateTime _dateTime = new DateTime(0);

        /// <summary>
        /// Gets the date and time of the JobClock.
        /// </summary>
        /// <value>
        /// The date.
        /// </value>
        public DateTime DateTime
        {
            get { return _dateTime; }
        }

        private short _records;
        /// <summary>
        /// Gets the number of records contained in the current log.
        /// </summary>
        /// <value>
        /// The records.
        /// </value>
        public short Records
        {
            get
            {
                return _records;
            }
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return SendingMessage;
        }
        /// <summary>
        /// Exports the Authenticate information to Xml
        /// </summary>
        /// <returns></returns>
        public XmlDocument ToXml()
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml("<authenticate date=\"\" voltage=\"\"><status /><records /></authenticate>");

            document.SelectSingleNode("/authenticate/status").InnerText = this.Status.ToString();
            document.SelectSingleNode("/authenticate").Attributes["date"].Value = this.DateTime.ToString("yyyy-MM-ddTHH:mm:ss");
            document.SelectSingleNode("/authenticate").Attributes["voltage"].Value = this.Voltage.ToString();
            document.SelectSingleNode("/authenticate/records").InnerText = this.Records.ToString();

            return document;
        }

        /// <summary>
        /// Sends the part of the command to pass to the JobClock.
        /// </summary>
        /// <returns>
        /// An array of bytes containing the command to be written.
        /// </returns>
        public override byte[] Send()
        {
            // One command byte followed by the 8-byte security code.
            byte[] packet = new byte[9];
            packet[0] = (byte)JobClockControlType.Authenticate;
            _securityCode.CopyTo(packet, 1);
            return packet;
        }

        /// <summary>
        /// Receives the specified buffer.
        /// </summary>
        /// <param name="buffer">The buffer.</param>
        /// <returns>
        /// The index of where the calling method should start reading data from relative to the buffer (1 + _receiveLength)
        /// </returns>
        public override int Receive(byte[] buffer)
        {
            int index = base.Receive(buffer);

            // Reply layout after the ACK: status, 4-byte POSIX time, voltage, 2-byte record count,
            // which fills the 8-byte receive length.
            _status = (DeviceStatus)buffer[index++];
            _dateTime = POSIX.FromPOSIX(buffer, index);
            index += 4;

            _voltage = buffer[index++];

            // Reads the count in host byte order; index moves past both bytes here, so the returned
            // index sits at the end.
            _records = BitConverter.ToInt16(buffer, index);
            index += 2;

            return index;
        }

        /// <summary>
        /// Clears <see cref="Status"/>, <see cref="DateTime"/>, <see cref="Voltage"/>, and <see cref="Records"/> properties.
        /// </summary>
        public void Clear()
        {
            _voltage = 0;
            _status = DeviceStatus.NotAuthenticated;
            _dateTime = new DateTime(0);
            _records = 0;
        }
    }
}
