namespace garsaTra.Communication.JobClock
{
    /// <summary>
    /// Sets all factory defaults to startup values upon connection.
    /// </summary>
    public class FactoryDefaults : Command
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FactoryDefaults"/> class.
        /// </summary>
        public FactoryDefaults()
            : base(0, "Setting Factory Defaults")
        {
        }

        /// <summary>
        /// Sends the the command to set factory defaults.
        /// </summary>
        /// <returns>A byte pack indicating the command type.</returns>
        public override byte[] Send()
        {
            // A one-byte command with no payload; the reply is the ACK alone.
            byte[] packet = new byte[1];
            packet[0] = (byte)JobClockControlType.FactoryDefaults;
            return packet;
        }
    }
}
