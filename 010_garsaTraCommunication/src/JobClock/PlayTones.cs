namespace garsaTra.Communication.JobClock
{
    using System;

    /// <summary>
    /// Plays up to 15 tones on the clock's buzzer: the opcode, the number of tones, then each tone as frequency and
    /// duration (two little-endian 16-bit values, the bytes Tone.ToString shows). The reply is the ACK alone.
    /// </summary>
    public class PlayTones : Command
    {
        private Tones _tones;

        public PlayTones(Tones tones)
            : base(0, "Playing Tones")
        {
            _tones = tones;
        }

        public override byte[] Send()
        {
            byte[] packet = new byte[2 + (_tones.Count * 4)];
            packet[0] = (byte)JobClockControlType.PlayTones;
            int index = 2;
            foreach (Tone tone in _tones)
            {
                BitConverter.GetBytes(tone.Freq).CopyTo(packet, index);
                BitConverter.GetBytes(tone.Duration).CopyTo(packet, index + 2);
                index += 4;
                packet[1]++;
            }
            return packet;
        }
    }
}
