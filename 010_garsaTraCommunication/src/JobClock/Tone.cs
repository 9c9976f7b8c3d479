/*
 * Holds one tone as a frequency and a duration, both ushorts; Tones filters them on Add.
 */
namespace garsaTra.Communication.JobClock
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    public class Tone
    {
        public ushort Freq { get; set; }
        public ushort Duration { get; set; }

        public Tone()
        {
        }

        public Tone(ushort freq, ushort duration)
        {
            this.Freq = freq;
            this.Duration = duration;
        }

        /// <summary>
        /// Shows the four bytes as hex, frequency first: Freq 1000 (0x03E8) and Duration 200
        /// (0x00C8) give E8-03-C8-00 on a little-endian machine.
        /// </summary>
        public override string ToString()
        {
            byte[] buffer = new byte[4];
            BitConverter.GetBytes(this.Freq).CopyTo(buffer, 0);
            BitConverter.GetBytes(this.Duration).CopyTo(buffer, 2);
            return BitConverter.ToString(buffer);
        }
    }
}
