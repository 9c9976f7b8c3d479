/*
 * Builds the 3-byte packet that sets the download size: code 13, then RecordCount as two bytes in
 * BitConverter's machine byte order.
 */
namespace garsaTra.Communication.JobClock
{
    using System;

    public class SetDownloadSize : Command
    {
        private short _recordCount;

        /// <summary>
        /// Without the short constructor RecordCount stays 0, and Send then transmits a zero count.
        /// </summary>
        public SetDownloadSize()
            : base(0, "Setting Download Size")
        {
        }

        public SetDownloadSize(short recordCount)
            : this()
        {
            this.RecordCount = recordCount;
        }

        public short RecordCount
        {
            get
            {
                return this._recordCount;
            }
            set
            {
                this._recordCount = value;
            }
        }

        public override byte[] Send()
        {
            byte[] packet = new byte[3];
            packet[0] = 13;
            System.BitConverter.GetBytes(this._recordCount).CopyTo(packet, 1);
            return packet;
        }
    }
}
