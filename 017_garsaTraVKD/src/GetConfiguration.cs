/*
 * Reads the device configuration. Send is the single opcode 0x02. Receive clears the previous
 * values and parses a common 32-byte block after the base header. It then uses the model byte from
 * the reply to set the command's ModelNumber, and for a job clock it parses 30 more bytes. The
 * implicit conversion in SetConfiguration reads ModelNumber and these properties back, so a parsed
 * result can be written again.
 */
using System;
using System.Text;

namespace garsaTra.VKD
{
    public class GetConfiguration : Command
    {
        ConfigurationFlags _flags = ConfigurationFlags.None;
        byte _familyCode = 0;
        byte _batteryLevel = 0;
        Int16 _activities = 0;
        byte _firmware = 0;
        byte _modelNumber = 0;
        String _back = String.Empty;
        UInt32 _serialNumber = 0;
        DateTime _dateTime = new DateTime();
        UInt32 _posix = 0;
        byte _identifierTimer = 0;
        byte[] _jobClockSecurityCode = new Byte[8];
        byte _deviceShutdownDelay = 0;
        String _dateTimeFormat = String.Empty;
        byte _numberOfCollections = 0;

        public GetConfiguration(garsaTra.Common.ModelNumber modelNumber) : 
            base(modelNumber, "Getting Configuration") { }

        /// <summary>
        /// The parameterless form starts as a Timer; Receive may switch it to JobClock once the
        /// reply's model byte is known.
        /// </summary>
        public GetConfiguration() : 
            base(Common.ModelNumber.Timer, "Getting Configuration") { }

        public ConfigurationFlags Flags
        {
            get { return _flags; }
        }

        public byte FamilyCode
        {
            get { return _familyCode; }
        }

        public byte Voltage
        {
            get { return _batteryLevel; }
        }

        /// <summary>
        /// Scales the raw byte linearly, so 0 reads "0.00" and 255 reads "4.62". For 128 the result
        /// is 128 / 255 * 4.62 = 2.319..., shown as "2.32". The decimal separator follows the
        /// current culture.
        /// </summary>
        public String BatteryVoltage
        {
            get { return String.Format("{0:F2}",(((double)_batteryLevel / 255) * 4.62)); }
        }

        public Int16 Activities
        {
            get { return _activities; }
        }

        public byte Firmware
        {
            get { return _firmware; }
        }

        public byte ModelNumberRaw
        {
            get { return _modelNumber; }
        }

        public UInt32 POSIX
        {
            get { return _posix; }
        }

        public DateTime DateTime
        {
            get { return _dateTime; }
        }

        public String Back
        {
            get { return _back; }
        }

        public UInt32 SerialNumber
        {
            get { return _serialNumber; }
        }

        public byte IdentifierTimer
        {
            get { return _identifierTimer; }
        }

        public byte[] JobClockSecurityCode
        {
            get { return _jobClockSecurityCode; }
        }

        public byte DeviceShutdownDelay
        {
            get { return _deviceShutdownDelay; }
        }

        public String DateTimeFormat
        {
            get { return _dateTimeFormat; }
        }

        public byte NumberOfCollections
        {
            get { return _numberOfCollections; }
        }

        public override byte[] Send()
        {
            byte[] packet = new byte[1];
            packet[0] = 0x02;
            return packet;
        }

        public override int Receive(byte[] buffer)
        {
            // Clearing first stops job-clock-only fields from a previous reply from surviving a
            // Timer reply, which never writes them.
            Clear();

            int index = base.Receive(buffer);

            _flags = (ConfigurationFlags)buffer[index++];
            _familyCode = buffer[index++];
            _batteryLevel = buffer[index++];
            // Two bytes, read in host byte order like the other multi-byte fields.
            _activities = BitConverter.ToInt16(buffer, index);
            index += 2;
            _firmware = buffer[index++];
            _modelNumber = buffer[index++];
            // A 16-byte ASCII field. Only the text before the first NUL is kept, so a field of all
            // zeros gives an empty string.
            _back = System.Text.Encoding.ASCII.GetString(buffer, index, 16);
            if (_back.IndexOf('\0') != -1)
                _back = _back.Substring(0, _back.IndexOf('\0'));
            index += 16;
            _posix = BitConverter.ToUInt32(buffer, index);
            _dateTime = garsaTra.Common.POSIX.FromPOSIX(_posix);
            index += 4;
            _serialNumber = BitConverter.ToUInt32(buffer, index);
            index += 4;
            _identifierTimer = buffer[index++];
            // The reply decides the model. Only the byte equal to JobClock's value selects
            // JobClock, and any other byte, including zero, makes it a Timer. This overwrites
            // whatever model the command was built with.
            if (_modelNumber == (byte)Common.ModelNumber.JobClock)
                base.ModelNumber = Common.ModelNumber.JobClock;
            else
                base.ModelNumber = Common.ModelNumber.Timer;
            // Job-clock extension: an 8-byte security code, a 1-byte shutdown delay, a 20-byte
            // ASCII date/time format and a 1-byte collection count, 30 bytes that a Timer reply
            // does not carry.
            if (base.ModelNumber == Common.ModelNumber.JobClock)
            {
                for (int i = 0; i < 8; i++)
                    _jobClockSecurityCode[i] = buffer[index + i];
                index += 8;
                _deviceShutdownDelay = buffer[index++];
                _dateTimeFormat = System.Text.Encoding.ASCII.GetString(buffer, index, 20);
                if (_dateTimeFormat.IndexOf('\0') != -1)
                    _dateTimeFormat = _dateTimeFormat.Substring(0, _dateTimeFormat.IndexOf('\0'));
                index += 20;
                _numberOfCollections = buffer[index++];
            }

            // For a Timer the returned index is 32 past the base header; for a job clock it is 62
            // past it.
            return index;
        }

        /// <summary>
        /// Resets the parsed fields; Receive calls it before parsing. A fresh security-code array
        /// is allocated, so an array handed out earlier by JobClockSecurityCode is not changed by
        /// later replies.
        /// </summary>
        public void Clear()
        {
            _flags = ConfigurationFlags.None;
            _familyCode = 0;
            _batteryLevel = 0;
            _activities = 0;
            _firmware = 0;
            _modelNumber = 0;
            _dateTime = new DateTime();
            _identifierTimer = 0;
            _jobClockSecurityCode = new Byte[8];
            _deviceShutdownDelay = 0;
            _dateTimeFormat = String.Empty;
            _numberOfCollections = 0;
        }
    }
}
