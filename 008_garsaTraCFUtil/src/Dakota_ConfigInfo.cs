/*
 * Decodes a device configuration reply into public fields through Parse, which needs at least ten
 * bytes and sets every field except securityCode and veryLowBatteryThreshold.
 */
namespace garsaTra.CF.Util
{
    public class Dakota_ConfigInfo
    {
        public string securityCode;
        public int stutterTouchTimeout;
        public int lowBatteryThreshold; 
        public int veryLowBatteryThreshold;

        public string deviceId;

        public int deviceFirmwareVersion;
        public int deviceModelNumber;
        public int deviceHardwareVersion;

        public int flagLowBatIndEnabled;
        public int flagIdleIndEnabled;
        public int flagReadIndEnabled;
        public int flagDownloadIndEnabled;
        public int flagLogMemoryButtons;

        public void Parse(byte[] buffer)
        {
            // Bytes 0 to 3 are printed in reverse order, so 0x78, 0x56, 0x34, 0x12 gives
            // "12345678".
            deviceId = string.Format("{0:X2}{1:X2}{2:X2}{3:X2}", buffer[3], buffer[2], buffer[1], buffer[0]);
            stutterTouchTimeout = buffer[4];
            lowBatteryThreshold = buffer[5];
            // Each flag keeps its masked bit value, so flagIdleIndEnabled is 0 or 2 rather than 0
            // or 1; test the flags against zero.
            flagLowBatIndEnabled = buffer[6] & 0x01;
            flagIdleIndEnabled = buffer[6] & 0x02;
            flagReadIndEnabled = buffer[6] & 0x04;
            flagDownloadIndEnabled = buffer[6] & 0x08;
            flagLogMemoryButtons = buffer[6] & 0x10;

            deviceFirmwareVersion = buffer[7];

            deviceModelNumber = (int)buffer[8];

            deviceHardwareVersion = (int)buffer[9];
        }
    }
}
