/*
 * Requests and decodes the extended configuration block. Send emits command byte 10. Receive walks
 * the reply field by field from the offset the base class returns, using Common to widen the
 * 7-byte and 3-byte fields and POSIX to convert the sync time. The read-only properties expose the
 * results, and Clear resets most of them.
 */
using System;
using System.Text;
using garsaTra.Common;

namespace garsaTra.Communication.JobClock
{
    public class GetConfiguration2 : Command
    {
        private Boolean _irDA = false;

        public Boolean IrDA
        {
            get { return _irDA; }
        }

        private Boolean _bluetooth = false;

        public Boolean Bluetooth
        {
            get { return _bluetooth; }
        }

        private byte _touchHoldTime = 0;

        public byte TouchHoldTime
        {
            get { return _touchHoldTime; }
        }

        private Boolean _wwvb = false;

        public Boolean WWVB
        {
            get { return _wwvb; }
        }

        private DateTime _lastWWVBSync = new DateTime(0);

        public DateTime LastWWVBSync
        {
            get { return _lastWWVBSync; }
        }

        private DeviceConfiguration2 _configuration = DeviceConfiguration2.NotConfigured;

        public DeviceConfiguration2 Configuration
        {
            get { return _configuration; }
        }

        private UInt64 _keytabStartRange = 0;

        public UInt64 KeytabStartRange
        {
            get { return _keytabStartRange; }
        }

        private UInt64 _keytabStopRange = 0;

        public UInt64 KeytabStopRange
        {
            get { return _keytabStopRange; }
        }

        private int _UTCOffset = 0;

        public Int32 UTCOffset
        {
            get { return _UTCOffset; }
        }

        private UInt16 _DSTOffset = 0;

        public UInt16 DSTOffset
        {
            get { return _DSTOffset; }
        }

        private UInt32 _touchCount = 0;

        public UInt32 TouchCount
        {
            get { return _touchCount; }
        }

        private UInt16 _timeChangeThreshold = 0;

        public UInt16 TimeChangeThreshold
        {
            get { return _timeChangeThreshold; }
        }

        private String _pin = String.Empty;

        public String PIN
        {
            get { return _pin; }
        }

        private byte _bluetoothTimeout = 0;
        public byte BluetoothTimeout
        {
            get { return _bluetoothTimeout; }
        }

        public GetConfiguration2()
            : base(39, "Getting Configuration")
        {

        }

        public override byte[] Send()
        {
            // The command byte is the literal 10, not a Commands value.
            return new byte[] { 10 };
        }

        public override int Receive(byte[] buffer)
        {
            // Field widths in order are 1,1,1,1,7,7,1,4,3,2,4,2,4,1, which total the 39 bytes
            // given to the base constructor. Changing one width shifts every later field.
            int index = base.Receive(buffer);

            // ToBoolean treats any nonzero byte as true.
            _irDA = BitConverter.ToBoolean(buffer, index);
            index++;

            _bluetooth = BitConverter.ToBoolean(buffer, index);
            index++;

            _touchHoldTime = buffer[index];
            index++;

            _wwvb = BitConverter.ToBoolean(buffer, index);
            index++;

            // The seven bytes are zero-extended into a UInt64, so the range values never exceed
            // 2^56 - 1.
            _keytabStartRange = Common.ToUInt64(buffer, index, 7);
            index += 7;

            _keytabStopRange = Common.ToUInt64(buffer, index, 7);
            index += 7;

            // The byte is cast without a range check, so an unknown value becomes an unnamed
            // DeviceConfiguration2.
            _configuration = (DeviceConfiguration2)buffer[index];
            index++;

            _lastWWVBSync = POSIX.FromPOSIX(buffer, index);
            index += 4;

            // The three bytes are sign-extended: B0 B9 FF becomes 0xFFFFB9B0, which is -18000.
            _UTCOffset = Common.ToInt32(buffer, index, 3);
            index += 3;

            // Two-byte and four-byte fields use BitConverter, so they are read in the machine's
            // byte order.
            _DSTOffset = BitConverter.ToUInt16(buffer, index);
            index += 2;

            _touchCount = BitConverter.ToUInt32(buffer, index);
            index += 4;

            _timeChangeThreshold = BitConverter.ToUInt16(buffer, index);
            index += 2;

            // The four PIN bytes are decoded with the platform's default encoding, so bytes
            // outside ASCII may decode differently between systems.
            _pin = System.Text.Encoding.Default.GetString(buffer, index, 4);
            index += 4;

            _bluetoothTimeout = buffer[index];
            index++;

            // Returns the offset just past the last field read.
            return index;
        }

        public void Clear()
        {
            _irDA = false;
            _bluetooth = false;
            _touchHoldTime = 0;
            _wwvb = false;
            _keytabStartRange = 0;
            _keytabStopRange = 0;
            _configuration = DeviceConfiguration2.NotConfigured;
            _lastWWVBSync = new DateTime(0);
            _UTCOffset = 0;
            _DSTOffset = 0;
            _timeChangeThreshold = 0;
            _pin = String.Empty;
            _bluetoothTimeout = 0;
        }
    }
}
