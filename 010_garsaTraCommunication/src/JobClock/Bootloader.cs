/*
 * Flashes device firmware over a HID link from an Intel HEX style file. Begin asks the running
 * device to switch to its bootloader and then hands over to ProcessFile. ProcessFile reconnects
 * and handshakes, has ParseFile build a 128 KB image from the file, has WriteMemory send that
 * image in 64-byte blocks, and then resets the device. Every exchange with a reply goes through
 * Write, which sends bytes and returns one reply byte. The link's BootloaderMode flag is held true
 * while ProcessFile runs and is cleared afterwards, even if it throws.
 */
using System;
using System.Text;
using System.IO;
using System.Threading;

namespace garsaTra.Communication.JobClock
{
    public class Bootloader : IDisposable
    {
        private ICommunication _comm;
        public event CommunicationStatusHandler Status;

        private String _file = String.Empty;
        /// <summary>
        /// Image of the device memory, 0x20000 bytes. ParseFile fills it with 0xFF before loading,
        /// and WriteMemory skips any 64-byte block that is still all 0xFF.
        /// </summary>
        private byte[] _memory = new byte[0x20000];

        public Bootloader(ICommunication comm, String file)
        {
            _comm = comm;
            // Trim throws on a null file name. A name that trims to empty makes Begin report "No
            // Bootloader File".
            _file = file.Trim();
        }

        public bool Begin()
        {
            bool updated = false;
            if (_comm.CommunicationType == CommunicationType.HID)
            {
                if (_file.Length > 0)
                {
                    SendStatus("Searching for JobClock/EX");

                    _comm.Connect();

                    // A reply of 0x08 means the device accepted the switch, so the link is dropped
                    // and must be found again in bootloader mode. With any other reply the code
                    // still goes on to search for a bootloader.
                    if (_comm.Connected && this.Write((byte)Commands.Bootloader) == 0x08)
                    {
                        SendStatus("JobClock/EX Switched to Bootloader Mode and Reseting Connection");
                        _comm.Disconnect();
                    }

                    _comm.BootloaderMode = true;

                    try
                    {
                        updated = ProcessFile(updated);
                    }
                    finally
                    {
                        _comm.BootloaderMode = false;
                    }
                }
                else
                {
                    SendStatus("No Bootloader File");
                }
            }
            else
            {
                SendStatus("Firmware updates can only be done over USB.");
            }

            _comm.BootloaderMode = false;

            return updated;
        }

        private bool ProcessFile(bool updated)
        {
            short count = 0;

            SendStatus("Searching for JobClock/EX in Bootloader Mode");

            // Makes up to 60 attempts 100 ms apart, about six seconds in all. Progress is reported
            // as count * 100 / 60, so attempt 30 reports 50.
            for (; (!_comm.Connect()) && count < 60; count++)
            {
                SendStatus("Searching for JobClock/EX in Bootloader Mode", count * 100 / 60);

                Thread.Sleep(100);
            }

            // The result of this extra Connect call, not the loop's, decides whether flashing goes
            // ahead.
            if (_comm.Connect())
            {
                SendStatus("Found JobClock/EX in Bootloader Mode");

                // Handshake: 0xEA must be answered with 0xEB, then E6 FF with E4, before the file
                // is parsed or written.
                if (this.Write(0xEA) == 0xEB)
                {
                    if (this.Write(new byte[] { 0xE6, 0xFF }) == 0xE4)
                    {
                        SendStatus("Processing file");

                        updated = ParseFile();

                        if (updated)
                        {
                            updated = WriteMemory();
                        }
                    }

                    if (updated)
                    {
                        SendStatus("Resetting JobClock/EX");

                        // E6 AA goes through Write, which reads a reply. The final ED goes
                        // straight to the link, and no reply is read.
                        this.Write(new byte[] { 0xE6, 0xAA });
                        _comm.Write(new byte[] { 0xED });

                        SendStatus("Update Complete");
                    }
                    else
                    {
                        SendStatus("Unable to update JobClock/EX");
                    }
                }

                _comm.Disconnect();
            }

            return updated;
        }

        private bool WriteMemory()
        {
            bool updated = true;

            // 64 divides 0x20000 evenly, so the inner copy never reads past the image.
            for (int loop = 0; loop < _memory.Length; loop += 64)
            {
                byte b = 0;

                // Turns the offset into E3 followed by a three-byte big-endian address, taking
                // BitConverter's little-endian order. For example, 0x1FFC0 gives C0 FF 01 00,
                // which is rearranged to E3 01 FF C0.
                byte[] address = BitConverter.GetBytes(loop);
                address[3] = address[0];
                b = address[2];
                address[2] = address[1];
                address[1] = b;
                address[0] = 0xE3;

                bool data = false;
                byte[] buffer = new Byte[64];
                for (int loop2 = 0; loop2 < 64; loop2++)
                {
                    buffer[loop2] = _memory[loop + loop2];
                    if (buffer[loop2] != 0xFF)
                    {
                        data = true;
                    }
                }

                if (data)
                {
                    // A rejected address clears updated, but the loop moves on to the next block.
                    // A rejected data block stops the loop.
                    if (Write(address) == 0xE4)
                    {
                        if (Write(buffer) != 0xE4)
                        {
                            updated = false;
                            break;
                        }
                        else
                        {
                            SendStatus(String.Format("Updating...DO NOT DISCONNECT", BitConverter.ToString(address)), -1);
                        }
                    }
                    else
                    {
                        updated = false;
                    }
                }
            }

            return updated;
        }

        private bool ParseFile()
        {
            bool block = true;

            // Bytes the file never sets stay 0xFF, so gaps in the file become blocks WriteMemory
            // can skip.
            for (int loop = 0; loop < _memory.Length; loop++)
            {
                _memory[loop] = 0xFF;
            }

            Stream stream = null;
            if (_file.Trim().Length > 0)
            {
                stream = new FileStream(_file, FileMode.Open, FileAccess.Read, FileShare.Read);
            }

            using (stream)
            {
                using (StreamReader read = new StreamReader(stream))
                {
                    UInt32 offset = 0;
                    bool done = false;

                    for (String current = read.ReadLine(); (!done && current != null); current = read.ReadLine())
                    {
                        // Only lines starting with ':' are parsed. The fields that follow are two
                        // hex digits of byte count, four of address, two of record type, then the
                        // data.
                        if (current.IndexOf(':') == 0)
                        {
                            int position = 1;

                            byte length = Convert.ToByte(current.Substring(position, 2), 16);
                            position = position + 2;

                            // The 16-bit address is ORed with the upper bits from the last type 4
                            // record. With offset 0x00010000, address 0x2000 maps to 0x12000.
                            UInt32 address = Convert.ToUInt16(current.Substring(position, 4), 16) | offset;
                            position = position + 4;

                            byte type = Convert.ToByte(current.Substring(position, 2), 16);
                            position = position + 2;

                            switch (type)
                            {
                                case 0:
                                    int value = position;
                                    for (int loop = 0; loop < length; loop++)
                                    {
                                        // Bytes at or beyond 0x20000 are dropped rather than
                                        // stored.
                                        if ((address + loop) < _memory.Length)
                                        {
                                            _memory[address + loop] = Convert.ToByte(current.Substring(value, 2), 16);
                                            value = value + 2;
                                        }
                                    }

                                    position = position + length;

                                    break;
                                // Type 1 ends the loop, so later lines are never read.
                                case 1:
                                    done = true;

                                    break;
                                case 4:
                                    // Type 4 holds the upper 16 address bits. Appending four zeros
                                    // turns "0001" into 0x00010000.
                                    offset = Convert.ToUInt32(current.Substring(position, 4) + "0000", 16);

                                    break;
                            }
                        }
                    }
                }
            }

            // Nothing sets block to false, so a parse that finishes without an exception returns
            // true.
            return block;
        }

        public byte Write(byte buffer)
        {
            byte[] data = new byte[1];
            data[0] = buffer;
            return Write(data);
        }

        /// <summary>
        /// If the link throws, the reply byte stays 0, which no caller here accepts as success.
        /// </summary>
        public byte Write(byte[] buffer)
        {
            byte[] data = new byte[1];
            try
            {
                _comm.Write(buffer);
                data = _comm.Read(1);
            }
            catch { }

            return data[0];
        }

        private void SendStatus(String message)
        {
            if (Status != null)
            {
                Status(this, new CommunicationStatusEventArgs(CommunicationStatusType.General, -1, message));
            }
        }

        private void SendStatus(String message, int percentage)
        {
            if (Status != null)
            {
                Status(this, new CommunicationStatusEventArgs(CommunicationStatusType.General, percentage, message));
            }
        }

        public void Dispose()
        {

        }
    }
}
