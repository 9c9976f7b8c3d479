/*
 * Wraps a USB HID device in a command API. Each public command method opens the connection, writes
 * one packet built by a firmware command object, reads the reply back into that same object with
 * byte zero removed, closes the connection and returns the object. Two HID handles are kept: one
 * for the device in normal mode, and one watched only for a bootloader-mode insertion. The static
 * Working flag is set by Connect and cleared by Disconnect or at the end of the bootloader paths.
 * While it is set, the Inserted, Removed and BootloaderMode events are not raised. Those events
 * are only raised after StartWatching has subscribed to the HID notifications.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using garsaTra.VKD.Firmware;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using garsaTra.Common;
using garsaTra.Logging;

namespace garsaTra.VKD {
    // everytime we want to read and write to the device we:
    // 1) connect to the device
    // 2) write to the device (n+) depends on the command
    // 3) ack from device
    // 4) disconnect to device
    // you need to keep these actions atomic 

    public class VKD : IDisposable {

        private static bool _remoteLinx;

        /// <summary>
        /// track when we working
        /// </summary>
        private static bool _working = false;
        /// <summary>
        /// Backed by a static field, so one flag is shared by every VKD instance in the process. A
        /// command running on one instance also mutes the device events of any other instance.
        /// </summary>
        public static bool Working {
            get { return _working; }
            set { _working = value; }
        }

        /// <summary>
        /// Raised by SendStatus and also handed to each Bootloader, so flashing progress reaches
        /// the same subscribers.
        /// </summary>
        public event StatusEventHandler Status;

        public event VKDRemoved Removed;

        public event VKDInserted Inserted;

        public event EventHandler BootloaderMode;

        private HID _hid = null;
        private HID _cyclopsBootloaderMode = null;

        /// <summary>
        /// Starts as Touch; the constructor overrides it and GetConfiguration replaces it with the
        /// model the device reports. Every later command object and the Bootloader are built with
        /// this value.
        /// </summary>
        private ModelNumber _model = ModelNumber.Touch;
        /// <summary>
        /// Both handles get a TimeOut of 5000; the second handle uses a different identifier pair
        /// and only backs BootloaderFound and the BootloaderMode event.
        /// </summary>
        public VKD(ModelNumber model) {
            _hid = new HID("1CC1", "0002");
            _model = model;
            _hid.TimeOut = 5000;

            _cyclopsBootloaderMode = new HID("1CC1", "0008");
            _cyclopsBootloaderMode.TimeOut = 5000;
        }

        /// <summary>
        /// Copies the delegate into a local so the null check and the call see the same
        /// subscribers. The event is raised on a task so the HID notification is not held up, and
        /// it is skipped while Working is set.
        /// </summary>
        void _hid_OnRemoved() {
            Log.Information("VKD Removed: {0}",Working);
            var rh = Removed;
            if (rh != null && !_working) {
                Task.Factory.StartNew(() => rh(this, EventArgs.Empty));
            }
        }

        /// <summary>
        /// Same pattern as removal, but the task first runs GetConfiguration. Subscribers therefore
        /// receive the device's current configuration, and _model is refreshed before they see it.
        /// </summary>
        void _hid_OnInserted() {
            Log.Information("VKD Inserted: {0}", Working);
            var ih = Inserted;
            if (ih != null && !_working) {
                try {
                    Task.Factory.StartNew(() => ih(this, new VKDEventArgs(GetConfiguration())));
                } catch {
                }
            }
        }

        /// <summary>
        /// C# events add one handler per subscription, so calling this twice without StopWatching
        /// would raise each event twice.
        /// </summary>
        public void StartWatching() {
            if (_hid != null) {
                _hid.OnInserted += _hid_OnInserted;
                _hid.OnRemoved += _hid_OnRemoved;

                _cyclopsBootloaderMode.OnInserted += _cyclopsBootloaderMode_OnInserted;
            }
        }

        /// <summary>
        /// Raised only while no command or flash is running, using the same local-copy and task
        /// pattern as the other two notifications.
        /// </summary>
        void _cyclopsBootloaderMode_OnInserted() {
            Log.Information("Cyclops in Bootloader Mode Detected: {0}", Working);
            var ih = BootloaderMode;
            if (ih != null && !Working) {
                try {
                    Task.Factory.StartNew(() => ih(this, EventArgs.Empty));
                } catch {
                }
            }
        }

        public void StopWatching() {
            if (_hid != null) {
                _hid.OnInserted -= _hid_OnInserted;
                _hid.OnRemoved -= _hid_OnRemoved;

                _cyclopsBootloaderMode.OnInserted -= _cyclopsBootloaderMode_OnInserted;
            }
        }

        public Boolean Found {
            get {
                return _hid.Connected;
            }
        }

        /// <summary>
        /// True while the bootloader-mode handle reports a connected device, independent of the
        /// normal-mode handle behind Found.
        /// </summary>
        public Boolean BootloaderFound {
            get {
                return _cyclopsBootloaderMode.Connected;
            }
        }

        public void Disconnect() {
            _hid.Disconnect();
            Working = false;
        }

        /// <summary>
        /// Opens the handle only when it is not already connected, and throws VKDNotFoundException
        /// if opening fails. Working is set in both cases, muting insert and removal events until
        /// Disconnect clears it.
        /// </summary>
        public void Connect() {
            if (!Found)
                if (!_hid.Connect())
                    throw new VKDNotFoundException();
            Working = true;
        }

        public Boolean Connected {
            get {
                return _hid.Connected;
            }
        }

        public GetConfiguration GetConfiguration() {
            Connect();
            GetConfiguration gc = new GetConfiguration(_model);
            _hid.Write(gc.Send());

            // don't wait for ack
            // the vkd will always reply with a GetConfiguration packet

            gc.Receive(_hid.RemoveByteZero(_hid.Read()));
            // Later commands and the bootloader are built with the model the device reports here,
            // not the one passed to the constructor.
            _model = gc.ModelNumber;
            Disconnect();
            return gc;
        }

        /// <summary>
        /// Short configuration form. The reply is parsed into the same SetConfiguration object,
        /// which is then returned to the caller.
        /// </summary>
        public SetConfiguration SetConfiguration(ConfigurationFlags flags, byte familyCode, String back, UInt32 posix, byte identificationTimer) {
            Connect();
            SetConfiguration sc = new SetConfiguration(_model, flags, familyCode, back, posix, identificationTimer);
            _hid.Write(sc.Send());
            sc.Receive(_hid.RemoveByteZero(_hid.Read()));
            Disconnect();
            return sc;
        }

        /// <summary>
        /// Converts the DateTime with POSIX.ToPOSIX into the UInt32 the packet carries, then
        /// delegates to the short form.
        /// </summary>
        public SetConfiguration SetConfiguration(ConfigurationFlags flags, byte familyCode, string back, DateTime dateTime, byte identificationTimer) {
            return SetConfiguration(flags, familyCode, back, POSIX.ToPOSIX(dateTime), identificationTimer);
        }

        /// <summary>
        /// Extended form that also sends a job clock security code, a shutdown delay and a
        /// date-time format string.
        /// </summary>
        public SetConfiguration SetConfiguration(ConfigurationFlags flags, byte familyCode, String back, UInt32 posix, byte identificationTimer, byte[] jobClockSecurityCode, byte deviceShutdownDelay, string dateTimeFormat) {
            Connect();
            SetConfiguration sc = new SetConfiguration(_model, flags, familyCode, back, posix, identificationTimer, jobClockSecurityCode, deviceShutdownDelay, dateTimeFormat);
            _hid.Write(sc.Send());
            sc.Receive(_hid.RemoveByteZero(_hid.Read()));
            Disconnect();
            return sc;
        }

        /// <summary>
        /// Turns the security code string into bytes with ByteConverter.StringToBytes, then uses
        /// the byte-array form.
        /// </summary>
        public SetConfiguration SetConfiguration(ConfigurationFlags flags, byte familyCode, String back, UInt32 posix, byte identificationTimer, string jobClockSecurityCode, byte deviceShutdownDelay, string dateTimeFormat) {
            return SetConfiguration(flags, familyCode, back, posix, identificationTimer, ByteConverter.StringToBytes(jobClockSecurityCode), deviceShutdownDelay, dateTimeFormat);
        }


        public GetActivity GetActivity(byte number) {
            Connect();
            GetActivity ga = new GetActivity(_model, number);
            _hid.Write(ga.Send());
            ga.Receive(_hid.RemoveByteZero(_hid.Read()));
            Disconnect();
            return ga;
        }



        public GetCGRAM GetCGRAM() {
            Connect();
            GetCGRAM sgram = new GetCGRAM(_model);
            _hid.Write(sgram.Send());
            sgram.Receive(_hid.RemoveByteZero(_hid.Read()));
            Disconnect();
            return sgram;
        }

        public SetCGRAM SetCGRAM(byte[] cgram) {
            Connect();
            SetCGRAM sgram = new SetCGRAM(_model, cgram);
            _hid.Write(sgram.Send());
            sgram.Receive(_hid.RemoveByteZero(_hid.Read()));
            Disconnect();
            return sgram;
        }

        /// <summary>
        /// The reply is read and discarded, so the device's answer is consumed before the
        /// connection closes.
        /// </summary>
        public void ClearActivities() {
            Connect();
            _hid.Write(new ClearActivities(_model).Send());
            _hid.RemoveByteZero(_hid.Read());
            Disconnect();
        }

        public AddActivity AddActivity(string description, ulong serialNumber, bool parent, byte level) {
            Connect();
            AddActivity aa = new AddActivity(_model, description, serialNumber, parent, level);
            _hid.Write(aa.Send());
            aa.Receive(_hid.RemoveByteZero(_hid.Read()));
            Disconnect();
            return aa;
        }

        /// <summary>
        /// Reuses one AddActivity object for the whole list inside a single connection. Each
        /// Activity is written and its reply read before the next one is sent, so requests never
        /// overlap.
        /// </summary>
        public void AddActivity(Activities activities) {
            Connect();
            AddActivity aa = new AddActivity(_model);
            foreach (Activity a in activities) {
                _hid.Write(aa.Send(a));
                aa.Receive(_hid.RemoveByteZero(_hid.Read()));
            }
            Disconnect();
        }

        /// <summary>
        /// Picks the embedded firmware stream from the model in the given configuration: Cyclops
        /// gets its own image and every other model gets the VKD image. Working stays set for the
        /// whole flash, so device removal and reinsertion during it raise no events.
        /// </summary>
        public void UpdateFirmware(GetConfiguration Configuration) {
            Working = true;
            Stream firmware  = null;
            if (Configuration.ModelNumber == ModelNumber.Cyclops) {
                firmware = Firmware.Version.CyclopsFirmware();
            } else {
                firmware = Firmware.Version.VKDFirmware();
            }

            this.Bootloader(firmware);
            Working = false;
        }

        public void Bootloader(String file) {
            Working = true;
            // The normal-mode handle is closed before the Bootloader starts. The using block
            // disposes the Bootloader whether Begin returns or throws.
            if (_hid.Connected) _hid.Disconnect();
            using (Bootloader bl = new Bootloader(_model, file, Status)) {
                bl.Begin();
            }
            Working = false;
        }

        public void Bootloader(Stream stream) {
            Working = true;
            // Same sequence as the file overload, but the image comes from an open stream.
            if (_hid.Connected) _hid.Disconnect();
            using (Bootloader bl = new Bootloader(_model, stream, Status)) {
                bl.Begin();
            }
            Working = false;
        }


        public GetDeviceIdentifier GetDeviceIdentifier() {
            Connect();
            GetDeviceIdentifier gdi = new GetDeviceIdentifier(_model);
            _hid.Write(gdi.Send());
            gdi.Receive(_hid.RemoveByteZero(_hid.Read()));
            Disconnect();
            return gdi;
        }

        public SetDeviceIdentifier SetDeviceIdentifier(string identifier) {
            Connect();
            SetDeviceIdentifier sdi = new SetDeviceIdentifier(_model, identifier);
            _hid.Write(sdi.Send());
            sdi.Receive(_hid.RemoveByteZero(_hid.Read()));
            Disconnect();
            return sdi;
        }

        public GetCustomConfiguration GetCustomConfiguration(byte block) {
            Connect();
            GetCustomConfiguration gcc = new GetCustomConfiguration(block);
            _hid.Write(gcc.Send());
            gcc.Receive(_hid.RemoveByteZero(_hid.Read()));
            Disconnect();
            return gcc;
        }

        public SetCustomConfiguration SetCustomConfiguration(byte block, byte[] data) {
            Connect();
            SetCustomConfiguration scc = new SetCustomConfiguration(block, data);
            _hid.Write(scc.Send());
            scc.Receive(_hid.RemoveByteZero(_hid.Read()));
            Disconnect();
            return scc;
        }

        public SetCustomConfiguration SetCustomConfiguration(byte block, string data) {
            return SetCustomConfiguration(block, ByteConverter.StringToBytes(data));
        }

        public GetCollectionHeader GetCollectionHeader(byte collectionNumber) {
            Connect();
            GetCollectionHeader gch = new GetCollectionHeader(collectionNumber);
            _hid.Write(gch.Send());
            gch.Receive(_hid.RemoveByteZero(_hid.Read()));
            Disconnect();
            return gch;
        }

        public FactoryReset FactoryReset() {
            Connect();
            FactoryReset fs = new FactoryReset(_model);
            _hid.Write(fs.Send());
            fs.Receive(_hid.RemoveByteZero(_hid.Read()));
            Disconnect();
            return fs;
        }

        public GetFirmwareVersion GetFirmwareVersion() {
            Connect();
            GetFirmwareVersion gfv = new GetFirmwareVersion(_model);
            _hid.Write(gfv.Send());
            gfv.Receive(_hid.RemoveByteZero(_hid.Read()));
            Disconnect();
            return gfv;
        }

        private void SendStatus(VKDStatus status) {
            SendStatus(status, String.Empty);
        }

        private void SendStatus(VKDStatus status, String message) {
            if (Status != null)
                Status(this, new StatusEventArgs(status, message));
        }

        public void Dispose() {
            if (_hid != null) _hid.Dispose();
        }


        public SetConfiguration SetConfiguration(SetConfiguration setConfiguration) {
            return SetConfiguration(setConfiguration, true);
        }

        /// <summary>
        /// Both branches stamp the device with DateTime.Now rather than a time taken from
        /// setConfiguration. Touch gets the short form; every other model gets the extended form
        /// with job clock code, shutdown delay and date-time format.
        /// </summary>
        public SetConfiguration SetConfiguration(SetConfiguration setConfiguration, bool setDateTime) {
            SetConfiguration sc = null;
            if (setConfiguration.ModelNumber == ModelNumber.Touch) {
                sc = SetConfiguration(setConfiguration.Flags, setConfiguration.FamilyCode, setConfiguration.Back, DateTime.Now, setConfiguration.IdentifierTimer);
                return sc;
            } else {
                sc = SetConfiguration(setConfiguration.Flags, setConfiguration.FamilyCode, setConfiguration.Back, POSIX.ToPOSIX(DateTime.Now), setConfiguration.IdentifierTimer, setConfiguration.JobClockSecurityCode, setConfiguration.DeviceShutdownDelay, setConfiguration.DateTimeFormat);
            }
            return sc;
        }

        /// <summary>
        /// Reads a collection as a stream of 11-byte time records that may span HID reports. An ack
        /// comes first, then reports arrive until the collection signals its end or a read returns
        /// null.
        /// </summary>
        public GetCollection GetCollection(byte collectionNumber) {
            Connect();
            GetCollection gc = new GetCollection(collectionNumber);
            _hid.Write(gc.Send());

            byte[] data = _hid.RemoveByteZero(_hid.Read());
            // The first reply must be an ack whose first byte is 8; anything else throws
            // ACKNotReceivedException before the data phase.
            if (data[0] != 8) throw new ACKNotReceivedException();

            bool done = false;
            Int32 index = 0;
            // Buffer that holds one 11-byte time record while its bytes are collected across
            // report boundaries.
            byte[] readData = new byte[11];
            while (!done) {
                data = _hid.Read();
                if (data != null) {
                    data = _hid.RemoveByteZero(data);
                    // Bytes are copied one at a time so a record can straddle two reports. For
                    // example, reports of 7 and 7 bytes fill positions 0 to 6, then 7 to 10 from
                    // the second report. Index resets to 0 there, and its last 3 bytes begin the
                    // next record.
                    for (Int32 i = 0; i < data.Length; i++) {
                        readData[index++] = data[i];
                        if (index == 11) {
                            index = 0;
                            // A result of -1 from Add ends the transfer; any bytes left in the
                            // current report after that point are not used.
                            if (gc.TimeRecords.Add(readData) == -1) {
                                done = true;
                                break;
                            }
                        }
                    }
                } else done = true;
            }
            Disconnect();
            return gc;
        }

        public DeleteCollections DeleteCollections() {
            Connect();
            DeleteCollections dc = new DeleteCollections();
            _hid.Write(dc.Send());
            dc.Receive(_hid.RemoveByteZero(_hid.Read()));
            Disconnect();
            return dc;
        }

        public GetDaylightSavingTime GetDaylightSavingTime() {
            GetDaylightSavingTime gdst = new GetDaylightSavingTime();
            _hid.Write(gdst.Send());
            gdst.Receive(_hid.RemoveByteZero(_hid.Read()));
            Disconnect();
            return gdst;
        }

        public void SetDaylightSavingTime(DateTime forwardDateTime, UInt16 forwardDelta, DateTime backwardDateTime, UInt16 backwardDelta) {
            SetDaylightSavingTime sdst = new SetDaylightSavingTime(forwardDateTime, forwardDelta, backwardDateTime, backwardDelta);
            TransmitReceive(sdst);
        }

        public void SetDaylightSavingTime(Boolean disableForward, Boolean disableBackward) {
            SetDaylightSavingTime sdst = new SetDaylightSavingTime(disableForward, disableBackward);
            TransmitReceive(sdst);
        }

        public void SetDaylightSavingTime(SetDaylightSavingTime setDST) {
            TransmitReceive(setDST);
        }

        /// <summary>
        /// Locks on this instance so two TransmitReceive calls on the same object cannot interleave
        /// their write and read. It does not call Connect or Disconnect itself.
        /// </summary>
        private void TransmitReceive(Command command) {
            lock (this) {
                try {
                    _hid.Write(command.Send());
                    command.Receive(_hid.RemoveByteZero(_hid.Read()));
                } catch (Exception e) {
                    throw e;
                } finally {
                }
            }
        }
    }
}
