namespace garsaTra.Communication.JobClock
{
    /// <summary>
    /// Specifies the Class of Device (Bluetooth) advertised to 
    /// other Bluetooth hosts when doing discovery.
    /// </summary>
    public class GetBluetoothDeviceClass : Command

    {
        /// <summary>
        /// First Octet of Device Class
        /// </summary>
        public byte Octet1
        {
            // The three bytes come back in the order the device sends them; nothing is reordered.
            get;
            private set;
        }

        /// <summary>
        /// Second Octet of Device Class
        /// </summary>
        public byte Octet2
        {
            get;
            private set;
        }

        /// <summary>
        /// Third Octet of Device Class
        /// </summary>
        public byte Octet3
        {
            get;
            private set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GetBluetoothDeviceClass"/> class.
        /// </summary>
        public GetBluetoothDeviceClass()
            : base(3, "Getting Bluetooth Device Class")
        {
        }

        /// <summary>
        /// Sends the the command to get Bluetooth device class.
        /// </summary>
        /// <returns>A byte pack indicating the command type.</returns>
        public override byte[] Send()
        {
            byte[] packet = new byte[1];
            packet[0] = (byte)JobClockControlType.GetBluetoothDeviceClass;
            return packet;
        }

        /// <summary>
        /// Receives the specified buffer.
        /// </summary>
        /// <param name="buffer">The buffer.</param>
        /// <returns>The index of where the calling method should start reading data from relative to the buffer (1 + _receiveLength)</returns>
        public override int Receive(byte[] buffer)
        {
            // After the ACK, three bytes hold the device class.
            int index = base.Receive(buffer);

            Octet1 = buffer[index++];
            Octet2 = buffer[index++];
            Octet3 = buffer[index++];

            return index;
        }

        public override string ToString()
        {
            // Shown as hex, e.g. "5A-02-0C".
            return (string.Format("{0:X2}-{1:X2}-{2:X2}", Octet1, Octet2, Octet3));
        }

        /// <summary>
        /// Clears <see cref="Octet1"/>, <see cref="Octet2"/>, and <see cref="Octet3"/> properties.
        /// </summary>
        public void Clear()
        {
            Octet1 = 0;
            Octet2 = 0;
            Octet3 = 0;
        }
    }
}
