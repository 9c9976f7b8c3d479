/*
 * Builds the write-configuration packet for a timer or a job clock. Constructors feed values
 * through the property setters, which trim and cap the strings and keep DateTime and POSIX in
 * step. Overloads that take a POSIX value or a string security code convert them and forward to
 * the DateTime or byte-array forms. Send lays out 24 bytes, plus 29 job-clock bytes when the
 * constructor's model is JobClock. A GetConfiguration result converts implicitly, so a
 * configuration that was read can be edited and written back.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace garsaTra.VKD
{
    public class SetConfiguration : Command
    {
        ConfigurationFlags _flags = ConfigurationFlags.None;
        byte _familyCode = 0;
        String _back = String.Empty;
        DateTime _dateTime = new DateTime();
        UInt32 _posix = 0;
        byte _identifierTimer = 0;
        /// <summary>
        /// Taken from the constructor's model and not reassigned anywhere else; Send sizes the
        /// packet from this field.
        /// </summary>
        Common.ModelNumber _modelNumber = Common.ModelNumber.Timer;
        byte[] _jobClockSecurityCode = new byte[8];
        byte _deviceShutdownDelay = 0;
        String _dateTimeFormat = String.Empty;

        public SetConfiguration(Common.ModelNumber type) : base(type, "Set configuration") { _modelNumber = type; }

        /// <summary>
        /// Timer-style overload. The job-clock fields keep their defaults: an 8-byte zero code,
        /// zero delay and an empty format.
        /// </summary>
        public SetConfiguration(Common.ModelNumber model, ConfigurationFlags flags, byte familyCode, String back, DateTime dateTime, byte identificationTimer)
            : this(model)
        {
            this.Flags = flags;
            this.FamilyCode = familyCode;
            this.Back = back;
            this.DateTime = dateTime;
            this.IdentifierTimer = identificationTimer;
        }

        /// <summary>
        /// The POSIX value goes through FromPOSIX here and back through ToPOSIX in the DateTime
        /// setter, so the stored POSIX is the round-tripped value.
        /// </summary>
        public SetConfiguration(Common.ModelNumber model, ConfigurationFlags flags, byte familyCode, String back, UInt32 posix, byte identificationTimer)
            : this(model, flags, familyCode, back, garsaTra.Common.POSIX.FromPOSIX(posix), identificationTimer) { }
        
        public SetConfiguration(Common.ModelNumber model, ConfigurationFlags flags, byte familyCode, String back, DateTime dateTime, byte identificationTimer,
            byte[] jobClockSecurityCode, byte deviceShutdownDelay, String dateTimeFormat)
            : this(model)
        {
            this.Flags = flags;
            this.FamilyCode = familyCode;
            this.Back = back;
            this.DateTime = dateTime;
            this.IdentifierTimer = identificationTimer;
            this.JobClockSecurityCode = jobClockSecurityCode;
            this.DeviceShutdownDelay = deviceShutdownDelay;
            this.DateTimeFormat = dateTimeFormat;
        }

        public SetConfiguration(Common.ModelNumber model, ConfigurationFlags flags, byte familyCode, String back, UInt32 posix, byte identificationTimer,
            byte[] jobClockSecurityCode, byte deviceShutdownDelay, String dateTimeFormat)
            : this(model, flags, familyCode, back, garsaTra.Common.POSIX.FromPOSIX(posix), identificationTimer, jobClockSecurityCode, deviceShutdownDelay, dateTimeFormat){}

        public SetConfiguration(Common.ModelNumber model, ConfigurationFlags flags, byte familyCode, String back, DateTime dateTime, byte identificationTimer,
            String jobClockSecurityCode, byte deviceShutdownDelay, String dateTimeFormat)
            : this(model, flags, familyCode, back, dateTime, identificationTimer, ByteConverter.StringToBytes(jobClockSecurityCode), deviceShutdownDelay, dateTimeFormat) { }

        public SetConfiguration(Common.ModelNumber model, ConfigurationFlags flags, byte familyCode, String back, UInt32 posix, byte identificationTimer,
            String jobClockSecurityCode, byte deviceShutdownDelay, String dateTimeFormat)
            : this(model, flags, familyCode, back, garsaTra.Common.POSIX.FromPOSIX(posix), identificationTimer, jobClockSecurityCode, deviceShutdownDelay, dateTimeFormat) { }
        
        /// <summary>
        /// Uses gc.ModelNumber, which GetConfiguration.Receive sets from the reply, so a job-clock
        /// reply yields a 53-byte Send. The security-code array is shared with gc, not copied.
        /// </summary>
        public static implicit operator SetConfiguration(GetConfiguration gc)
        {
            return new SetConfiguration(gc.ModelNumber, gc.Flags, gc.FamilyCode, gc.Back, gc.POSIX, gc.IdentifierTimer, gc.JobClockSecurityCode,
                gc.DeviceShutdownDelay, gc.DateTimeFormat); 
        }

        public ConfigurationFlags Flags
        {
            get { return _flags; }
            set { _flags = value; }
        }

        public byte FamilyCode
        {
            get { return _familyCode; }
            set { _familyCode = value; }
        }

        /// <summary>
        /// The value is trimmed, then cut to 16 characters to fit the 16-byte field, so "  Shift A
        /// " becomes "Shift A". A null value throws on Trim.
        /// </summary>
        public String Back
        {
            get { return _back; }
            set { _back = value.Trim();
            if (_back.Length > 16)
                _back = _back.Substring(0, 16);
            }
        }

        /// <summary>
        /// Setting either DateTime or POSIX recomputes the other, so Send can always write _posix.
        /// </summary>
        public DateTime DateTime
        {
            get { return _dateTime; }
            set
            {
                _dateTime = value;
                _posix = garsaTra.Common.POSIX.ToPOSIX(value);
            }
        }

        public UInt32 POSIX
        {
            get { return _posix; }
            set
            {
                _posix = value;
                _dateTime = garsaTra.Common.POSIX.FromPOSIX(value);
            }
        }

        public byte IdentifierTimer
        {
            get { return _identifierTimer; }
            set { _identifierTimer = value; }
        }

        /// <summary>
        /// Stored as given, with no copy and no length check. Send writes at most the first 8
        /// bytes, and missing bytes stay zero.
        /// </summary>
        public byte[] JobClockSecurityCode
        {
            get { return _jobClockSecurityCode; }
            set { _jobClockSecurityCode = value; }
        }

        public byte DeviceShutdownDelay
        {
            get { return _deviceShutdownDelay; }
            set { _deviceShutdownDelay = value; }
        }

        /// <summary>
        /// Trimmed and cut to 20 characters for the 20-byte field at offset 33.
        /// </summary>
        public String DateTimeFormat
        {
            get { return _dateTimeFormat; }
            set
            {
                _dateTimeFormat = value.Trim();
                if (_dateTimeFormat.Length > 20)
                    _dateTimeFormat = _dateTimeFormat.Substring(0, 20);
            }
        }

        /// <summary>
        /// Layout: 0 opcode 0x01, 1 flags, 2 family code, 3-18 Back as ASCII, 19-22 POSIX time, 23
        /// identifier timer. For a job clock, 24-31 hold the security code, 32 the shutdown delay
        /// and 33-52 the date/time format. A string shorter than its field leaves zero bytes after
        /// it. The job-clock packet is 24 + 29 = 53 bytes.
        /// </summary>
        public override byte[] Send()
        {
            int size = 24;
            if (_modelNumber == Common.ModelNumber.JobClock)
                size += 29;
            byte[] packet = new byte[size];
            packet[0] = 0x01;
            packet[1] = (byte)Flags;
            packet[2] = FamilyCode;
            // ASCII gives one byte per character and turns any non-ASCII character into '?', so a
            // 16-character Back fills bytes 3 to 18 exactly.
            System.Text.Encoding.ASCII.GetBytes(this.Back).CopyTo(packet, 3);
            BitConverter.GetBytes(this.POSIX).CopyTo(packet, 19);
            packet[23] = IdentifierTimer;
            if (_modelNumber == Common.ModelNumber.JobClock)
            {
                for (int i = 0; i < 8 && i < _jobClockSecurityCode.Length; i++)
                    packet[24 + i] = _jobClockSecurityCode[i];
                packet[32] = _deviceShutdownDelay;
                // Encoded with Encoding.Default; the bytes start at offset 33, in the last 20
                // bytes of the packet.
                System.Text.Encoding.Default.GetBytes(_dateTimeFormat).CopyTo(packet, 33);
            }
            return packet;
        }
    }
}
