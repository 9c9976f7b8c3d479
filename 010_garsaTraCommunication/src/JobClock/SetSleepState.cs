/*
 * Sends a single byte, the SetSleepState value from SimpleCommands, with no payload; the command
 * carries no state.
 */
namespace garsaTra.Communication.JobClock
{
    public class SetSleepState : Command
    {
        public SetSleepState() : base(0, "Setting Sleep State")
        {
        }

        public override byte[] Send()
        {
            byte[] packet = new byte[1];
            packet[0] = (byte)SimpleCommands.SetSleepState;
            return packet;
        }
    }
}
