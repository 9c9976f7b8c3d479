/*
 * Moves a device into its bootloader and writes firmware read from an Intel HEX file or stream
 * into it over HID. Begin finds the running device, reads its configuration, sends the bootloader
 * request, then reconnects under a bootloader product ID. UpdateFirmware then calls
 * WriteFirmwareToVKD, which handshakes, has ParseFile load the image into a 128 KB buffer
 * prefilled with 0xFF, and has WriteMemory send each non-blank 64-byte block. Progress and errors
 * go out through the status handler given to the constructor. The HID handle, model and buffer are
 * shared across these steps, so Begin must run first.
 */
using System;
using System.IO;
using System.Threading;

using garsaTra.Common;
using garsaTra.Logging;

namespace garsaTra.VKD
{
    class Bootloader : IDisposable
    {
        HID _hid                                        = null;
        string _file                                    = string.Empty;
        StatusEventHandler _status = null;
        /// <summary>
        /// 64 * 32 * 64 = 131,072 bytes, the whole image; ParseFile drops data beyond it and
        /// WriteMemory walks it in 2,048 blocks of 64.
        /// </summary>
        byte[] _memory                                  = new byte[(64 * 32 * 64)];
        System.IO.Stream _stream                        = null;
        /// <summary>
        /// Starts as the constructor's type, but Begin may switch it to ModelNumber.JobClock, which
        /// decides the bootloader product ID to search for.
        /// </summary>
        ModelNumber _model                              = ModelNumber.FastTrakker;
        public Bootloader(ModelNumber type, string file, StatusEventHandler status) 
        {
            _file                                       = file;
            _status                                     = status;
            _model                                      = type;
        }
        public Bootloader(ModelNumber type, System.IO.Stream stream, StatusEventHandler status)
        {
            _stream                                     = stream;
            _status                                     = status;
            _model                                      = type;
        }
        public void Begin()
        {            
            SendStatus(VKDStatus.BootloaderStarting, "Searching for FastTrakker");
            //Connect to the JobClock's HID device
            _hid                                        = new HID("1CC1", "0002");
            if (!_hid.Connected)
                _hid.Connect();

            if (_hid.Connected)
            {
                // A reply of ModelNumber.JobClock overrides the type passed in; any other reply
                // leaves _model as it was.
                GetConfiguration config                 = new GetConfiguration(ModelNumber.FastTrakker);
                _hid.Write(config.Send());
                config.Receive(_hid.RemoveByteZero(_hid.Read()));
                if(config.ModelNumber == ModelNumber.JobClock)
                {
                    SendStatus(VKDStatus.BootloaderStarting, "This device is a JobClock Downloader also");
                    _model                              = ModelNumber.JobClock;
                }

                SendStatus(VKDStatus.BootloaderStarting, "Putting FastTrakker in bootloader mode");
                //Write the Calibration/Bootloader request
                _hid.Write(new byte[]{6});                
                //Disconnect the jobclock HID device                
                _hid.Disconnect();
                _hid.Dispose();
            }

            SendStatus(VKDStatus.BootloaderStarting, "Searching for FastTrakker in bootloader mode this may take several minutes.");
            // The bootloader is searched under a different product ID: 0003 for
            // ModelNumber.FastTrakker, 0008 otherwise. This step runs even if the device was not
            // found in normal mode, using the model passed in.
            if(_model == ModelNumber.FastTrakker)
                _hid                                    = new HID("1CC1", "0003");
            else
                _hid                                    = new HID("1CC1", "0008");

            // Up to ten attempts 100 ms apart, about one second in all.
            int tries                                   = 0;
            while (!_hid.Connected && tries < 10)
            {
                _hid.Connect();
                Thread.Sleep(100);
                tries++;
            }
            
            // A FastTrakker model not found under 0003 gets a second search under 0008, and
            // success there switches _model to JobClock. Even when nothing connects,
            // UpdateFirmware still runs and reports the failure through WriteFirmwareToVKD.
            if (_model == ModelNumber.FastTrakker && !_hid.Connected)
            {
                _hid                                    = new HID("1CC1", "0008");
                tries                                   = 0;
                while (!_hid.Connect() && tries < 10)
                {
                    Thread.Sleep( 100 );
                    tries++;
                }

                if(_hid.Connected)
                {
                    _model                              = ModelNumber.JobClock;
                    SendStatus(VKDStatus.BootloaderStarting, "Found FastTrakker Pro in Bootloader Mode");
                }
            }
            UpdateFirmware();
        }
        
        void UpdateFirmware()
        {         
            // Counts reconnect attempts one second apart, up to 30, before the single retry.
            short reconnectTry                          = 0;
            //see if we need to recover the jobclock
            if (!WriteFirmwareToVKD())
            {
                // A failed first attempt is followed by waiting up to about 30 seconds for the
                // device to come back, then one more full attempt; a second failure is only
                // reported as a status, not thrown.
                SendStatus(VKDStatus.Connecting, "Waiting for FastTrakker to Reconnect");
                while(!_hid.Connect() && reconnectTry < 30)
                {
                    reconnectTry++;
                    Thread.Sleep(1000);
                }
                if (!WriteFirmwareToVKD())
                {
                    SendStatus(VKDStatus.Error, "Failed to recover FastTrakker");
                }
            }
            
            if(_stream != null)
            {
                _stream.Close();
                _stream.Dispose();
            }
        }
        /// <summary>
        /// Runs one full update session and returns true only if parsing and every block write
        /// succeed. The order is: send 0xEA and expect 0xEB, send E6 FF and expect E4, load and
        /// write the image, then send E6 AA and a bare ED without reading a reply. Any exception,
        /// including the VKDNotFoundException thrown below when no device is connected, is caught
        /// here, logged and turned into false.
        /// </summary>
        bool WriteFirmwareToVKD()
        {
            bool ok                                     = false;
            try
            {
                if (_hid.Connected)
                {
                    SendStatus(VKDStatus.BootloaderConnected, "Found FastTrakker");
                    //Request bootloader verification
                    byte[] buffer                       = new byte[1];
                    buffer[0]                           = 0xEA;
                    byte ack                            = Write(buffer);

                    //if we're at the bootloader
                    if (ack == 0xEB)
                    {
                        //start down loading the firmware
                        ack                             = Write(new byte[] { 0xE6, 0xFF });
                        // Any other reply leaves ok false, so the failure is reported and the
                        // reset bytes are not sent.
                        if (ack == 0xE4)
                        {
                            SendStatus(VKDStatus.BootloaderStarting, "Processing file");
                            //parse the next file
                            ok                          = ParseFile();
                            //write the loaded memory to the device
                            if( ok )
                                ok                      = WriteMemory();
                        }

                        if (ok)
                        {
                            SendStatus(VKDStatus.BootloaderDisconnected, "Resetting FastTrakker");
                            Write(new byte[] { 0xE6, 0xAA });
                            _hid.Write(new byte[] { 0xED });
                            SendStatus(VKDStatus.BootloaderDisconnected, "WriteFirmwareToVKD Complete");
                        }
                        else
                            SendStatus( VKDStatus.Error, "Unable to update FastTrakker");
                    }
                }
                else
                {
                    SendStatus(VKDStatus.Error, "Unable to locate FastTrakker");
                    throw new VKDNotFoundException("Unable to locate FastTrakker in bootloader mode");
                }
            }
            catch (Exception ex)
            {
                ok                                      = false;
                SendStatus(VKDStatus.Error, "Failed to update FastTrakker");
                Log.Error(string.Empty, ex);
            }
            return ok;
        }
        /// <summary>
        /// Returns false if any address or data write is not answered with 0xE4; a bad data reply
        /// stops the loop at once, while a bad address reply marks failure and moves on to the next
        /// block.
        /// </summary>
        bool WriteMemory()
        {
            bool ok                                     = true;
            for (int c = 0; c < (64 * 32 * 64); c += 64)
            {
                byte orderByte                          = 0;
                // Builds a four-byte command of 0xE3 followed by the address in big-endian order,
                // given a little-endian GetBytes. Example: c = 0x012340 gives bytes 40 23 01 00,
                // reordered to E3 01 23 40.
                byte[] address                          = BitConverter.GetBytes(c);
                address[3]                              = address[0];
                orderByte                               = address[2];
                address[2]                              = address[1];
                address[1]                              = orderByte;
                address[0]                              = 0xE3;

                // A block of all 0xFF bytes is never sent; since ParseFile prefills the buffer
                // with 0xFF, such a block either got no file data or only 0xFF values.
                bool hasData                            = false;
                byte[] data                             = new byte[64];
                for (int d = 0; d < 64; d++)
                {
                    data[d]                             = _memory[(c + d)];
                    if (data[d] != (byte)0xFF)
                        hasData                         = true;
                }
                if (hasData)
                {
                    byte ack                            = Write(address);
                    if (ack == 0xE4)
                    {
                        ack                             = Write(data);
                        if (ack != 0xE4)
                        {
                            ok                          = false;
                            break;
                        }
                        else
                            SendStatus(VKDStatus.BootloaderWriting, string.Format("Writing to address: {0}", BitConverter.ToString(address)));

                    }
                    else
                    {
                        ok                              = false;
                    }
                }
            }
            return ok;
        }
        /// <summary>
        /// Loads Intel HEX records into _memory and always returns true; a malformed hex field
        /// makes Convert throw, which WriteFirmwareToVKD catches. Blank lines are skipped, while a
        /// non-blank line not starting with ':' or a type 1 record ends parsing.
        /// </summary>
        bool ParseFile() 
        {
            bool ok                                     = true;
            for (int i = 0; i < (64 * 32 * 64); i++)
                _memory[i]                              = 0xFF;
            // Rewinding lets the retry in UpdateFirmware read the same stream again from the
            // start.
            if (_stream != null)
                _stream.Position                        = 0;

            Stream stream                               = _stream;
            if (_stream == null && _file.Trim().Length > 0 )
                stream                                  = new FileStream(_file, FileMode.Open, FileAccess.Read, FileShare.Read);
            StreamReader reader                         = new StreamReader(stream);

            uint offset                                 = 0;
            bool done                                   = false;
            string line                                 = reader.ReadLine();
            while (!done && line != null)
            {
                if (line.Trim().Length > 0)
                {
                    if (line.IndexOf(':') == 0)
                    {
                        int pos                         = 1;
                        byte length                     = Convert.ToByte(line.Substring(pos, 2), 16);
                        pos                             += 2;
                        // The 16-bit record address is ORed with the upper bits set by the last
                        // type 4 record.
                        uint address                    = Convert.ToUInt16(line.Substring(pos, 4), 16) | offset;
                        pos                             += 4;
                        byte type                       = Convert.ToByte(line.Substring(pos, 2), 16);
                        pos                             += 2;
                        switch (type)
                        {
                            case 0:
                                int chksumPos = pos;
                                for( int ic = 0; ic < length; ic++ )
                                {
                                    // Data bytes addressed past the 128 KB buffer are not stored.
                                    if( (address + ic) < _memory.Length )
                                    {
                                        _memory[(address + ic)]     = Convert.ToByte(line.Substring(chksumPos, 2), 16);
                                        chksumPos       += 2;
                                    }
                                }
                                pos                     += length;
                                break;
                            case 1:
                                done                    = true;
                                break;
                            // Extended linear address: four hex digits become the upper 16 bits,
                            // so "0001" gives offset 0x00010000.
                            case 4:
                                offset                  = Convert.ToUInt32(line.Substring(pos, 4) + "0000", 16);
                                break;
                            default:
                                break; ;
                        }
                    }
                    else
                        break;
                }
                line                                    = reader.ReadLine();
            }
            return ok;
        }
        /// <summary>
        /// Both overloads send a packet, read one reply, pass it through RemoveByteZero and return
        /// its first byte as the device's answer.
        /// </summary>
        public byte Write(byte buffer)
        {
            _hid.Write(new byte[] { buffer });
            byte[] reply                                = _hid.RemoveByteZero(_hid.Read());
            return reply[0];
        }
        public byte Write(byte[] buffer)
        {
            _hid.Write(buffer);
            byte[] reply                                = _hid.RemoveByteZero(_hid.Read());
            return reply[0];
        }
        void SendStatus(VKDStatus status)
        {
            SendStatus(status, string.Empty);
        }
        /// <summary>
        /// With no handler given to the constructor, status messages are dropped.
        /// </summary>
        void SendStatus(VKDStatus status, string message)
        {
            if (_status != null)
                _status(this, new StatusEventArgs(status, message));
        }

        #region IDisposable Members

        /// <summary>
        /// Releases the current HID handle; the stream is closed by UpdateFirmware, not here.
        /// </summary>
        public void Dispose()
        {
            if( _hid != null )
                _hid.Dispose();
        }

        #endregion
    }
}
