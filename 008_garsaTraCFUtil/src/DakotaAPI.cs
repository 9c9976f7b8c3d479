/*
 * Drives a single device over an IrDA stream socket with a request-and-acknowledge exchange. Each
 * command method writes a short frame whose first byte is an opcode, idles a few milliseconds,
 * reads a reply, and accepts it only when the first reply byte is 0x08. The expected call order is
 * the constructor, then init (which creates the IrDA client and stores the progress callback),
 * then discover (which fills peerDevices), then authenticate (whose connect call creates the
 * socket), then the command methods, and finally term. Outcomes come back as rc codes, with the
 * failure text in lastErrorDescription.
 */
using System;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;

namespace garsaTra.CF.Util
{
    public class DakotaAPI
    {
        /// <summary>
        /// Created by init and used only by discover to look for the peer.
        /// </summary>
        private IrDAClient port;
        /// <summary>
        /// Null until connect succeeds; every read, write, idle and FIONREAD call goes through it,
        /// so those methods throw before authenticate has connected.
        /// </summary>
        private Socket sock;
        /// <summary>
        /// Result of the last discover; connect uses element 0, so discover must have found a
        /// device first.
        /// </summary>
        private IrDADeviceInfo[] peerDevices;
        public Boolean authenticated;
        public Boolean clockFound;
        public int lastErrorCode;
        /// <summary>
        /// Holds the text of the most recent failure, either an exception message or "Bad Ack";
        /// successful calls leave it unchanged.
        /// </summary>
        public string lastErrorDescription;
        private NetworkStream stream;

        /// <summary>
        /// Compared against Trace (1) to turn on the progress messages placed around each write and
        /// read.
        /// </summary>
        private int debugLevel;

        /// <summary>
        /// Sends the first length bytes of buf on sock; there is no framing, so callers pass
        /// exactly the frame size they built.
        /// </summary>
        public void DakotaAPI_Write(Byte[] buf, int length)
        {
            sock.Send(buf, 0, length, SocketFlags.None);
        }

        /// <summary>
        /// Reads exactly length bytes, gathering a reply split across packets. It reports
        /// dapiTimeout when timeout milliseconds pass first, and dapiBadReceive when the peer closes.
        /// </summary>
        public rc DakotaAPI_Read(ref Byte[] buf, int length, int timeout)
        {
            int remainingTimeout;
            long startTime;
            Boolean breceived;

            startTime = DateTime.Now.Ticks;
            breceived = false;
            int received = 0;
            while (!breceived)
            {
                // Remaining time is recomputed from wall-clock ticks on each pass: a timeout of
                // 1000 with 300 ms already spent leaves 700. Poll takes microseconds, hence the
                // factor of 1000.
                remainingTimeout = timeout - (int)((DateTime.Now.Ticks - startTime) / TimeSpan.TicksPerMillisecond);
                if (remainingTimeout <= 0 || !sock.Poll(remainingTimeout * 1000, SelectMode.SelectRead))
                    return rc.dapiTimeout;
                // Receiving at offset received appends each partial packet after the bytes already
                // gathered, and asking for at most length - received keeps it from reading past
                // the wanted count.
                Int32 bytes = sock.Receive(buf, received, length - received, SocketFlags.None);
                if (bytes == 0)
                    return rc.dapiBadReceive;
                received += bytes;
                breceived = (received >= length);
            }
            return rc.dapiNone;
        }
        /// <summary>
        /// Waits up to 5 ms (Poll takes microseconds) for incoming data without consuming any, then
        /// pumps the Windows message queue so the UI keeps responding between write and read.
        /// </summary>
        public void DakotaAPI_Idle()
        {
            sock.Poll(5000, SelectMode.SelectRead);
            Application.DoEvents();
        }


        /// <summary>
        /// Only stores the debug level; init must still be called to create the IrDA client and set
        /// the progress callback.
        /// </summary>
        public DakotaAPI(int dblevel)
        {
            debugLevel = dblevel;
        }

        /// <summary>
        /// Asks for at most one device and reports success only when exactly one answered, so an
        /// empty result gives dapiFindClockFailed; init must run first because port is used here.
        /// </summary>
        public rc discover()
        {
            peerDevices = port.DiscoverDevices(1);
            if (peerDevices.Length == 1)
            {
                return rc.dapiNone;
            }
            else
            {
                return rc.dapiFindClockFailed;
            }
        }

        /// <summary>
        /// Opens a stream socket to the IrComm service of the first discovered device. Returns 0 on
        /// success, or 1 on any exception, whose message goes into lastErrorDescription.
        /// </summary>
        private int connect()
        {
            try
            {
                IrDAEndPoint peer = new IrDAEndPoint(peerDevices[0].DeviceID,
                                                        "IrDA:IrComm");
                sock = new Socket(AddressFamily.Irda, SocketType.Stream, 0);
                sock.SetSocketOption(SocketOptionLevel.IrLmp, (SocketOptionName)0x16, 1);
                sock.Connect(peer);
                stream = new NetworkStream(sock);
            }
            catch (Exception exception)
            {
                lastErrorDescription = exception.Message;
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Receives a percentage and a message; the commands pass 50 for their trace messages, and
        /// readEvents passes 100 when it times out.
        /// </summary>
        public delegate void ProgressFunction(int percentage, string s);

        /// <summary>
        /// Set by init. Besides trace output, it is called unconditionally on a bad ack in
        /// getUncollectedRecords and on a timeout in readEvents, so it must not be null there.
        /// </summary>
        private ProgressFunction pProgress;

        /// <summary>
        /// Resets the status fields, stores pf and invokes it at once with 0, so pf must not be
        /// null; it replaces port with a new client but does not close an existing socket.
        /// </summary>
        public rc init(ProgressFunction pf)
        {
            port = null;
            authenticated = false;
            clockFound = false;
            lastErrorCode = 0;
            lastErrorDescription = "";
            pProgress = pf;
            pProgress(0, "Initializing Communications");
            port = new IrDAClient();
            stream = null;
            return rc.dapiNone;
        }

        /// <summary>
        /// Closes the socket when connect has created one; the status fields are left for init to
        /// reset.
        /// </summary>
        public rc term()
        {
            if (sock != null)
                sock.Close();
            return rc.dapiNone;
        }

        public rc continueDownload()
        {
            // Sends the lone opcode byte 0x0E and waits for no reply, so success here only means
            // the write did not throw.
            Byte[] outBuffer = new Byte[10];
            outBuffer[0] = 0x0E;
            DakotaAPI_Write(outBuffer, 1);
            return rc.dapiNone;
        }

        public rc setDownloadSize(int size)
        {
            Byte[] outBuffer = new Byte[10];
            Byte[] inBuffer = new Byte[10];
            outBuffer[0] = 0x0D;
            // The size goes out as two bytes, low byte first: 300 (0x012C) becomes 0x2C, 0x01.
            // Anything above 16 bits is dropped, so 70000 (0x11170) is sent as 0x70, 0x11.
            outBuffer[1] = (byte)((size & 0xff));
            outBuffer[2] = (byte)((size >> 8) & 0xff);
            if (debugLevel == Trace)
            {
                pProgress(50, "Prior to writing");
            }
            DakotaAPI_Write(outBuffer, 3);
            if (debugLevel == Trace)
            {
                pProgress(50, "After writing");
            }
            DakotaAPI_Idle();
            if (debugLevel == Trace)
            {
                pProgress(50, "Prior to reading");
            }
            DakotaAPI_Read(ref inBuffer, 1, 1000);
            if (debugLevel == Trace)
            {
                pProgress(50, "after reading");
            }
            // inBuffer starts zeroed, so when the read times out or the peer closes, byte 0 stays
            // 0 and this check turns it into dapiBadReceive with "Bad Ack".
            if (inBuffer[0] != 0x08)
            {
                lastErrorDescription = "Bad Ack";
                return rc.dapiBadReceive;
            }
            return rc.dapiNone;
        }
        /// <summary>
        /// Values for debugLevel; several methods test against the literal 1, which equals Trace.
        /// </summary>
        public const int NoDebugging = 0;
        public const int Trace = 1;

        /// <summary>
        /// Sends opcode 0x05 alone and expects a single ack byte within 1000 ms, using the same
        /// write, idle, read and check pattern as the other commands.
        /// </summary>
        public rc markDataCollected()
        {
            Byte[] outBuffer = new Byte[10];
            Byte[] inBuffer = new Byte[10];
            outBuffer[0] = 0x05;
            if (debugLevel == Trace)
            {
                pProgress(50, "Prior to writing");
            }
            DakotaAPI_Write(outBuffer, 1);
            if (debugLevel == 1)
            {
                pProgress(50, "After writing");
            }
            DakotaAPI_Idle();
            if (debugLevel == Trace)
            {
                pProgress(50, "Prior to reading");
            }
            DakotaAPI_Read(ref inBuffer, 1, 1000);
            if (debugLevel == 1)
            {
                pProgress(50, "after reading");
            }
            if (inBuffer[0] != 0x08)
            {
                lastErrorDescription = "Bad Ack";
                return rc.dapiBadReceive;
            }
            return rc.dapiNone;
        }

        public rc setTime(DateTime date)
        {
            Byte[] outBuffer = new Byte[10];
            Byte[] inBuffer = new Byte[10];
            Byte[] t = new Byte[10];
            int seconds;
            DateTime Jan1_1970 = new DateTime(1970, 1, 1);
            TimeSpan span = new TimeSpan(0);

            // Seconds since the start of 1970, as given by DateTime subtraction with no time-zone
            // change to date; the int cast drops fractional seconds.
            span = (date - Jan1_1970);
            seconds = (int)(span.TotalSeconds);
            outBuffer[0] = 0x01;
            // GetBytes uses the platform byte order, so on a little-endian device 0x12345678 is
            // sent as 0x78, 0x56, 0x34, 0x12 after the 0x01 opcode.
            t = BitConverter.GetBytes(seconds);
            outBuffer[1] = t[0];
            outBuffer[2] = t[1];
            outBuffer[3] = t[2];
            outBuffer[4] = t[3];
            if (debugLevel == 1)
            {
                pProgress(50, "Prior to writing");
            }
            DakotaAPI_Write(outBuffer, 5);
            if (debugLevel == 1)
            {
                pProgress(50, "After writing");
            }
            DakotaAPI_Idle();
            if (debugLevel == 1)
            {
                pProgress(50, "Prior to reading");
            }
            DakotaAPI_Read(ref inBuffer, 1, 1000);
            if (debugLevel == 1)
            {
                pProgress(50, "after reading");
            }
            if (inBuffer[0] != 0x08)
            {
                lastErrorDescription = "Bad Ack";
                return rc.dapiBadReceive;
            }
            return rc.dapiNone;
        }

        /// <summary>
        /// Sends opcode 0x06 followed by the start and stop times, each a 4-byte second count built
        /// as in setTime, nine bytes in all, and reads only the ack; readEvents then pulls the
        /// records themselves.
        /// </summary>
        public rc getSpecificData(DateTime starttime, DateTime stoptime)
        {
            Byte[] outBuffer = new Byte[10];
            Byte[] inBuffer = new Byte[10];
            Byte[] t = new Byte[10];
            int seconds;
            DateTime Jan1_1970 = new DateTime(1970, 1, 1);
            TimeSpan span = new TimeSpan(0);

            span = (starttime - Jan1_1970);
            seconds = (int)(span.TotalSeconds);
            outBuffer[0] = 0x06;
            t = BitConverter.GetBytes(seconds);
            outBuffer[1] = t[0];
            outBuffer[2] = t[1];
            outBuffer[3] = t[2];
            outBuffer[4] = t[3];
            Jan1_1970 = new DateTime(1970, 1, 1);
            span = new TimeSpan(0);

            span = (stoptime - Jan1_1970);
            seconds = (int)(span.TotalSeconds);
            t = BitConverter.GetBytes(seconds);
            outBuffer[5] = t[0];
            outBuffer[6] = t[1];
            outBuffer[7] = t[2];
            outBuffer[8] = t[3];
            if (debugLevel == 1)
            {
                pProgress(50, "Prior to writing");
            }
            DakotaAPI_Write(outBuffer, 9);
            if (debugLevel == 1)
            {
                pProgress(50, "After writing");
            }
            DakotaAPI_Idle();
            if (debugLevel == 1)
            {
                pProgress(50, "Prior to reading");
            }
            DakotaAPI_Read(ref inBuffer, 1, 1000);
            if (debugLevel == 1)
            {
                pProgress(50, "after reading");
            }
            if (inBuffer[0] != 0x08)
            {
                lastErrorDescription = "Bad Ack";
                return rc.dapiBadReceive;
            }
            return rc.dapiNone;
        }

        /// <summary>
        /// Sends opcode 0x04 and checks the one-byte ack; unlike the other commands, it also
        /// reports a bad ack through the progress callback.
        /// </summary>
        public rc getUncollectedRecords()
        {
            Byte[] outBuffer = new Byte[10];
            Byte[] inBuffer = new Byte[10];
            outBuffer[0] = 0x04;
            if (debugLevel == 1)
            {
                pProgress(50, "Prior to writing");
            }
            DakotaAPI_Write(outBuffer, 1);
            if (debugLevel == 1)
            {
                pProgress(50, "After writing");
            }
            DakotaAPI_Idle();
            if (debugLevel == 1)
            {
                pProgress(50, "Prior to reading");
            }
            DakotaAPI_Read(ref inBuffer, 1, 1000);
            if (debugLevel == 1)
            {
                pProgress(50, "after reading response");
            }
            if (inBuffer[0] != 0x08)
            {
                lastErrorDescription = "Bad Ack";
                pProgress(50, lastErrorDescription);
                return rc.dapiBadReceive;
            }
            return rc.dapiNone;
        }

        /// <summary>
        /// Reads fixed 11-byte records into buffer back to back, record k at offsets 11k to 11k+10,
        /// so buffer needs 11 * recordstoread bytes. goodrecordcount is only added to and bEOD only
        /// set, never reset, so the caller initialises them. Example: recordstoread 3 with byte 4
        /// values 1, 1, 0 copies 33 bytes, adds 2 to goodrecordcount and sets bEOD.
        /// </summary>
        public rc readEvents(ref Byte[] buffer, int recordstoread, ref int goodrecordcount, ref Boolean bEOD)
        {
            Byte[] inBuffer = new Byte[11];
            int recordstoget;
            rc result;
            int index = -1;
            int i;

            recordstoget = recordstoread;
            // One idle before the loop; each record then gets its own 5000 ms read.
            DakotaAPI_Idle();
            while (recordstoget > 0)
            {
                result = DakotaAPI_Read(ref inBuffer, 11, 5000);
                switch (result)
                {
                    case rc.dapiNone:
                        for (i = 0; i < 11; i++)
                        {
                            // index starts at -1 and is incremented before use, so the first byte
                            // lands at 0 and the position carries across records.
                            index++;
                            buffer[index] = inBuffer[i];
                        }
                        break;
                    case rc.dapiTimeout:
                        pProgress(100, "Timeout in readEvents");
                        return result;
                    default:
                        return result;
                }
                // This is reached only after a complete record was read.
                if (inBuffer[4] != 0x01)
                {
                    // A record whose byte 4 is not 0x01 ends the run: it has already been copied
                    // into buffer but is not counted.
                    bEOD = true;
                    break;
                }
                else
                    recordstoget--;

                goodrecordcount++;
            }
            return rc.dapiNone;
        }

        /// <summary>
        /// Connects and then logs in. securitycode must hold at least 8 hex digits, one byte per
        /// digit, and is sent as 00 followed by those 8 bytes. A bad digit or a short code throws
        /// and returns dapiError. When connect fails, nothing is sent and dapiPortNotOpen is
        /// returned, with the reason in lastErrorDescription.
        /// </summary>
        public rc authenticate(string securitycode, ref Dakota_AuthInfo authinfo)
        {
            Byte[] outBuffer = new Byte[10];
            Byte[] inBuffer = new Byte[10];
            int i;
            securitycode.ToCharArray();

            try
            {
                if (connect() == 0)
                {
                    outBuffer[0] = 0x00;
                    for (i = 0; i < 8; i++)
                    {
                        // Each character is parsed on its own as hex, so a code starting "1A"
                        // gives bytes 0x01, 0x0A rather than 0x1A.
                        outBuffer[i + 1] = Convert.ToByte(securitycode.Substring(i, 1), 16);
                    }
                    if (debugLevel == 1)
                    {
                        pProgress(50, "Prior to writing");
                    }
                    DakotaAPI_Write(outBuffer, 9);
                    if (debugLevel == 1)
                    {
                        pProgress(50, "After writing");
                    }
                    DakotaAPI_Idle();
                    if (debugLevel == 1)
                    {
                        pProgress(50, "Prior to reading");
                    }
                    // The reply is 9 bytes, the ack followed by 8 bytes of info; TrimAck of the
                    // 10-byte buffer passes 9 bytes to Parse, the last one 0.
                    DakotaAPI_Read(ref inBuffer, 9, 1000);
                    if (debugLevel == 1)
                    {
                        pProgress(50, "after reading");
                    }
                    if (inBuffer[0] != 0x08)
                    {
                        lastErrorDescription = "Bad Ack";
                        return rc.dapiBadReceive;
                    }
                    authinfo.Parse(TrimAck(inBuffer));
                }
                else
                {
                    return rc.dapiPortNotOpen;
                }
            }
            catch (Exception exception)
            {
                lastErrorDescription = exception.Message;
                return rc.dapiError;
            }

            return rc.dapiNone;
        }

        /// <summary>
        /// Sends opcode 0x03 and reads an 11-byte reply into a 20-byte buffer. After the ack check,
        /// TrimAck hands Parse 19 bytes, of which only the first 10 come from the device and the
        /// rest are 0. Any exception, including one from Parse, becomes dapiError.
        /// </summary>
        public rc getconfig(ref Dakota_ConfigInfo configinfo)
        {
            Byte[] outBuffer = new Byte[10];
            Byte[] inBuffer = new Byte[20];
            try
            {
                outBuffer[0] = 0x03;
                if (debugLevel == 1)
                {
                    pProgress(50, "Prior to writing");
                }
                DakotaAPI_Write(outBuffer, 1);
                if (debugLevel == 1)
                {
                    pProgress(50, "After writing");
                }
                DakotaAPI_Idle();
                if (debugLevel == 1)
                {
                    pProgress(50, "Prior to reading");
                }
                DakotaAPI_Read(ref inBuffer, 11, 1000);
                if (debugLevel == 1)
                {
                    pProgress(50, "after reading");
                }
                if (inBuffer[0] != 0x08)
                {
                    lastErrorDescription = "Bad Ack";
                    return rc.dapiBadReceive;
                }
                configinfo.Parse(TrimAck(inBuffer));
            }
            catch (Exception exception)
            {
                lastErrorDescription = exception.Message;
                return rc.dapiError;
            }

            return rc.dapiNone;
        }

        /// <summary>
        /// Builds a frame from hex text: Command("06", "0A0B") gives 0x06, 0x0A, 0x0B. Data needs
        /// an even length; with an odd length, the last Substring runs past the end and throws.
        /// </summary>
        private Byte[] Command(string CommandCode, string Data)
        {
            Byte[] commandBuffer = new Byte[1 + Data.Length / 2];
            commandBuffer[0] = Convert.ToByte(CommandCode, 16);
            int index = 1;
            for (int i = 0; i < Data.Length; i += 2)
                commandBuffer[index++] = Convert.ToByte(Data.Substring(i, 2), 16);

            return commandBuffer;
        }

        /// <summary>
        /// Returns a copy without the leading ack byte, one element shorter than inbuf; an empty
        /// array makes the size -1 and throws.
        /// </summary>
        private Byte[] TrimAck(Byte[] inbuf)
        {
            Byte[] outbuf = new Byte[inbuf.Length - 1];
            for (int i = 1; i < inbuf.Length; i++)
            {
                outbuf[i - 1] = inbuf[i];
            }
            return outbuf;
        }

        private const int FIONREAD = 0x4004667F;

        /// <summary>
        /// Asks the socket through FIONREAD how many bytes are waiting to be read; the answer comes
        /// back in a 4-byte buffer read as unsigned.
        /// </summary>
        private uint SockAvailable()
        {
            byte[] outBuffer = BitConverter.GetBytes(0);

            sock.IOControl(FIONREAD, null, outBuffer);
            uint bytes_avail = BitConverter.ToUInt32(outBuffer, 0);

            return bytes_avail;
        }

        /// <summary>
        /// Only an exact match with the value of RACC2 gives RACC2; every other model number,
        /// including unknown ones, is treated as RACC1.
        /// </summary>
        public static short GetJobClockKind(int jobClockModel)
        {
            if (jobClockModel == (int)JobClockKind.RACC2)
                return (short)JobClockKind.RACC2;
            else
                return (short)JobClockKind.RACC1;
        }

        /// <summary>
        /// Compares the raw voltage reading with a per-kind threshold: 0xB5 (181) counts as low for
        /// RACC2, whose limit is 188, but not for RACC1, whose limit is 177.
        /// </summary>
        public static Boolean IsBatteryLow(int voltage, int jobClockModel)
        {
            int jobClockKind = GetJobClockKind(jobClockModel);

            if (jobClockKind == (int)JobClockKind.RACC2)
            {
                // Battery is considered low with less than this value
                const int lowBatVoltsRACC2 = 0xBC;
                return voltage < lowBatVoltsRACC2;
            }
            else
            {
                // Battery is considered low with less than this value
                const int lowBatVoltsRACC1 = 0xB1;
                return voltage < lowBatVoltsRACC1;
            }
        }

        /// <summary>
        /// Result codes of the command methods; the methods in this class return only dapiNone,
        /// dapiTimeout, dapiBadReceive, dapiFindClockFailed, dapiPortNotOpen and dapiError.
        /// </summary>
        public enum rc : int
        {
            dapiNone = 0,
            dapiPortOpen = 1,
            dapiPortNotOpen = 2,
            dapiBadSend = 3,
            dapiBadReceive = 4,
            dapiTimeout = 5,
            dapiBadButton = 6,
            dapiPartial = 7,
            dapiBadDBOperation = 8,
            dapiFindClockFailed = 9,
            dapiFindClockCancelled = 10,
            dapiError = 11,
            dapiMax = 12,
        }

    }
}
