/*
 * Requests and decodes the device's basic configuration. Send produces the one-byte
 * GetConfiguration command. Receive reads the reply fields after the header offset returned by the
 * base class, and the read-only properties and ToXml expose them. Clear returns most fields to
 * their starting values.
 */
using System;
using System.Xml;

namespace garsaTra.Communication.JobClock
{
    public class GetConfiguration : Command
    {
        private int _deviceID = 0;

        /// <summary>
        /// Gets the device's ID.
        /// </summary>
        public int DeviceID
        {
            get { return _deviceID; }
        }

        public String SerialNumber
        {
            // Formats the ID as eight uppercase hex digits, so 0x5000003B gives "5000003B". A
            // negative ID prints its two's-complement bits, so -1 gives "FFFFFFFF".
            get { return String.Format("{0:X8}", _deviceID); }
        }

        private byte _stutterTouch = 0;

        public byte StutterTouchTimeout
        {
            get { return _stutterTouch; }
        }

        private byte _lowBattery = 0;

        public byte LowBatteryThreshold
        {
            get { return _lowBattery; }
        }

        private DeviceConfiguration _configuration = DeviceConfiguration.NotConfigured;

        public DeviceConfiguration Configuration
        {
            get { return _configuration; }
        }

        private byte _firmware = 0;
        public byte FirmwareVersion
        {
            get { return _firmware; }
        }

        private byte _model = 0;
        public byte ModelNumber
        {
            get { return _model; }
        }

        private byte _hardware = 0;
        public byte HardwareVersion
        {
            get { return _hardware; }
        }

        public GetConfiguration()
            : base(10, "Getting Configuration")
        {

        }

        public override byte[] Send()
        {
            return new byte[] { (byte)Commands.GetConfiguration };
        }

        public override int Receive(byte[] buffer)
        {
            // The base returns the index where the payload starts. The ten payload bytes read
            // below, a four-byte ID and six single bytes, match the 10 given to the base
            // constructor.
            int count = base.Receive(buffer);

            // BitConverter reads in the machine's byte order, which is little-endian on common
            // hardware.
            _deviceID = BitConverter.ToInt32(buffer, count);
            count += 4;

            _stutterTouch = buffer[count++];

            _lowBattery = buffer[count++];

            // The byte is cast without a range check, so an unknown value becomes an unnamed
            // DeviceConfiguration.
            _configuration = (DeviceConfiguration)buffer[count++];

            _firmware = buffer[count++];

            _model = buffer[count++];

            _hardware = buffer[count++];

            return count;
        }

        public XmlDocument ToXml()
        {
            XmlDocument xml = new XmlDocument();

            // Starts from a fixed template whose settings element stays empty; the Configuration
            // value is not written into the XML.
            xml.LoadXml("<configuration serialNumber=\"\" lowBattery=\"\" stutterTouch=\"\"><settings /><firmware /><model /><hardware /></configuration>");
            xml.SelectSingleNode("/configuration").Attributes["serialNumber"].Value = SerialNumber;
            xml.SelectSingleNode("/configuration").Attributes["lowBattery"].Value = this.LowBatteryThreshold.ToString();
            xml.SelectSingleNode("/configuration").Attributes["stutterTouch"].Value = this.StutterTouchTimeout.ToString();
            xml.SelectSingleNode("/configuration/firmware").InnerText = this.FirmwareVersion.ToString();
            xml.SelectSingleNode("/configuration/model").InnerText = this.ModelNumber.ToString();
            xml.SelectSingleNode("/configuration/hardware").InnerText = this.HardwareVersion.ToString();

            return xml;
        }

        public void Clear()
        {
            _deviceID = 0;
            _stutterTouch = 0;
            _lowBattery = 0;
            _configuration = DeviceConfiguration.NotConfigured;
            _firmware = 0;
            _hardware = 0;
        }
    }
}
