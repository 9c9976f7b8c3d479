/*
 * Shows a dialog that lists JobClocks reachable over IrDA, USB HID and Bluetooth, and reports the
 * one the user picks through Address, SerialNumber and CommunicationType once the dialog returns
 * OK. When the form is shown, it probes IrDA and USB once, unless limited to Bluetooth, and hooks
 * the USB insert and remove events. It then starts a background worker that scans for Bluetooth
 * devices in repeated rounds. Each round fills the shared _jobClocks collection off the UI thread,
 * and the completion handler, back on the UI thread, lists any unseen devices and starts the next
 * round until the form begins closing. Selecting a list item decodes its key and image key into an
 * address and a link type.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using garsaTra.Logging;
using garsaTra.Resources;

namespace garsaTra.Communication.JobClock.UI
{
    // The USB device watcher (013's garsaTra.HID) and the Bluetooth link, not the HID link class and the
    // JobClock.Bluetooth namespace that the bare names would find first.
    using Bluetooth = garsaTra.Communication.Bluetooth;
    using HID = garsaTra.HID;
    // ApplicationSettings is 009's SystemSettings under another name.
    using ApplicationSettings = garsaTra.Common.SystemSettings;

    public partial class DiscoverDevices : Form
    {
        /// <summary>
        /// Holds the selected device: the Bluetooth address parsed from the item key, or the marker
        /// 1 for IrDA or 2 for USB. Zero means nothing usable is selected, and Next stays disabled.
        /// </summary>
        long _address;
        CommunicationType _type;
        /// <summary>
        /// Taken from the selected item's second column, so it stays empty for the IrDA entry,
        /// which has no sub-item.
        /// </summary>
        string _serialNumer = String.Empty;
        bool _bluetoothOnly;
        /// <summary>
        /// Set on FormClosing so the worker's completion handler neither fills the list nor starts
        /// another scan round.
        /// </summary>
        bool _formClosing;
        /// <summary>
        /// Watches for USB devices with the given vendor and product identifiers; released in
        /// Dispose.
        /// </summary>
        HID _hid = new HID("1CC1", "0009");
        /// <summary>
        /// Written by the Bluetooth worker thread and read by DisplayJobClockBlue on the UI thread.
        /// Devices accumulate across rounds, and only Dispose clears the collection.
        /// </summary>
        JobClocks _jobClocks = new JobClocks();

        public DiscoverDevices()
        {
            this.InitializeComponent();
            this.Icon = Resource.GetIcon(Resources.Icons.Icon.JobClock);

            // The keys added below are the image keys the rest of the form switches on.
            // "JobClockUSB", "JobClockIR", "Hornet" and "JobClockBlue" decide both the icon and
            // the link type chosen in lvJobClocks_SelectedIndexChanged.
            _images.ImageSize = new System.Drawing.Size(48, 48);
            _images.ColorDepth = ColorDepth.Depth32Bit;
            _images.Images.Add("JobClockBlue", Resource.GetIcon(garsaTra.Resources.Icons.Icon.JobClockBlue, garsaTra.Resources.IconSizes.Medium));

            // Add the resource for the IR JobClock image.
            _images.Images.Add("JobClockIR", Resource.GetIcon(garsaTra.Resources.Icons.Icon.JobClockIR, garsaTra.Resources.IconSizes.Medium));

            // Add the JobClock USB icon
            _images.Images.Add("JobClockUSB", Resource.GetIcon(garsaTra.Resources.Icons.Icon.USBHid, garsaTra.Resources.IconSizes.Medium));

            // Add Hornet.
            _images.Images.Add("Hornet", Resource.GetIcon(garsaTra.Resources.Icons.Icon.Hornet, garsaTra.Resources.IconSizes.Medium));

            // Set image list
            this.lvJobClocks.LargeImageList = _images;

            // Set list parameters
            this.lvJobClocks.View = System.Windows.Forms.View.Tile;
            this.lvJobClocks.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.lvJobClocks.FullRowSelect = true;
            this.lvJobClocks.LabelEdit = false;
            this.lvJobClocks.MultiSelect = false;
            this.lvJobClocks.HideSelection = false;

            StringBuilder sb = new StringBuilder();
            // The first half of the hint depends on whether a supported Bluetooth radio is
            // present; either way it ends by mentioning USB.
            if (Bluetooth.SupportedRadio)
            {
                sb.AppendFormat("Please make sure your JobClock is in discovery mode");
            }
            else
            {
                sb.AppendFormat("Please make sure your Bluetooth dongle is connected");
            }
            sb.AppendFormat(" or your JobClock is connected via USB.");

            this.lblStatus.Text = sb.ToString();

            // The designer text holds a {0} placeholder, which is filled with the application name
            // here, once.
            this.lblDiscovery.Text = String.Format(this.lblDiscovery.Text, ApplicationSettings.ApplicationName);
        }

        /// <summary>
        /// Passing true skips the IrDA probe and the USB watching in DiscoverDevices_Shown, leaving
        /// only the Bluetooth scan.
        /// </summary>
        public DiscoverDevices(bool bluetoothOnly)
            : this()
        {
            _bluetoothOnly = bluetoothOnly;
        }

        private void _hid_OnRemoved()
        {
            this.RemoveJobClockUSBFromList();
        }

        /// <summary>
        /// Any existing USB entry is removed first, so a repeated insert event or the direct call
        /// from DiscoverDevices_Shown never leaves two entries. The device is connected,
        /// authenticated with an empty string and asked for its configuration to get the serial
        /// number. The new item uses "JobClockUSB" as both key and image key, and its text is the
        /// jobsite name. Any failure is swallowed, so a device that can't be read simply doesn't
        /// appear.
        /// </summary>
        private void _hid_OnInserted()
        {
            RemoveJobClockUSBFromList();
            try
            {
                using (Communication jobClock = new Communication(CommunicationType.HID))
                {
                    if (jobClock.Connect())
                    {
                        jobClock.Authenticate(String.Empty);
                        GetConfiguration config = jobClock.GetConfiguration();

                        // Add this JobClock to the list.
                        ListViewItem lvi = this.lvJobClocks.Items.Add("JobClockUSB", GetJobsiteName(config.SerialNumber), "JobClockUSB");
                        lvi.SubItems.Add(config.SerialNumber);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// USB entries are found by image key. If the removed entry was selected, the stored
        /// address and serial number are cleared so the dialog can't return a device that has gone.
        /// </summary>
        private void RemoveJobClockUSBFromList()
        {
            foreach (ListViewItem item in this.lvJobClocks.Items)
            {
                if (item.ImageKey == "JobClockUSB")
                {
                    if (item.Selected)
                    {
                        _address = 0;
                        _serialNumer = String.Empty;
                    }
                    item.Remove();
                }
            }
        }

        private void DiscoverDevices_Shown(object sender, EventArgs e)
        {
            // Lets the form paint before the IrDA probe and the USB connection, which block the UI
            // thread.
            Application.DoEvents();

            if (!_bluetoothOnly)
            {
                using (IrDA peek = new IrDA())
                {
                    if (peek.HasDevice)
                    {
                        // The key "JobClockIR" isn't numeric, so selecting this item maps it to
                        // the address marker 1.
                        this.lvJobClocks.Items.Add("JobClockIR", "Connect over IrDA", "JobClockIR");
                    }
                }

                Application.DoEvents();

                // Look for the JobClock USB Device
                this._hid_OnInserted();
                // The direct call above picks up a device that was already plugged in before the
                // form opened; these events only cover later changes.
                this._hid.OnInserted += new HID.OnDeviceChange_delegate(this._hid_OnInserted);
                this._hid.OnRemoved += new HID.OnDeviceChange_delegate(this._hid_OnRemoved);
            }

            // Go look for any Bluetooth JobClocks.
            this.SearchForBluetooth();
        }

        /// <summary>
        /// Read after the dialog returns OK; see _address for the meaning of 1, 2 and other values.
        /// </summary>
        public long Address
        {
            get { return _address; }
        }

        public string SerialNumber
        {
            get { return _serialNumer; }
        }

        public CommunicationType CommunicationType
        {
            get { return _type; }
        }

        private void SearchForBluetooth()
        {
            // The IsBusy guard keeps a second RunWorkerAsync from throwing while a round is still
            // running.
            if (!this.worker.IsBusy)
            {
                this.worker.RunWorkerAsync();
            }
        }

        private void DisplayJobClockBlue()
        {
            String jobsite;
            ListViewItem lvi;

            // Items are keyed by the address string, so devices found in earlier rounds are
            // skipped and each address appears once. A serial number starting with "6" gets the
            // Hornet image, which selection still treats as Bluetooth.
            foreach (JobClock jc in _jobClocks)
            {
                if (!lvJobClocks.Items.ContainsKey(jc.Address.ToString()))
                {
                    jobsite = GetJobsiteName(jc.SerialNumber);
                    lvi = lvJobClocks.Items.Add(jc.Address.ToString(), jobsite, jc.SerialNumber.StartsWith("6") ? "Hornet" : "JobClockBlue");
                    lvi.SubItems.Add(jc.SerialNumber);
                }
            }
        }

        /// <summary>
        /// If DataLayer.Connections.Application is blank, nothing is queried and the text stays
        /// "(unassigned)". Otherwise the clock's current holder, when there is one, names the item.
        /// This runs on the UI thread for every new entry.
        /// </summary>
        private static String GetJobsiteName(string serialNumber)
        {
            bool exists = DataLayer.Connections.Application.Trim().Length != 0;
            String jobsite = "(unassigned)";

            if (exists)
            {
                using (Clock clock = new Clock())
                {
                    object vw = clock.GetCurrentHolder(serialNumber);
                    if (vw != null)
                    {
                        jobsite = vw.ToString();
                    }
                }
            }

            return jobsite;
        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            SearchForBluetooth();
        }

        /// <summary>
        /// The key is parsed first, which gives Bluetooth items their address. For the IrDA and USB
        /// keys the parse fails and leaves zero, and the switch then sets the marker. For example,
        /// a Bluetooth item keyed "123456" gives address 123456 and type Bluetooth, while the USB
        /// item gives 2 and HID. Any other image key, Hornet included, counts as Bluetooth.
        /// </summary>
        private void lvJobClocks_SelectedIndexChanged(object sender, EventArgs e)
        {
            _address = 0;
            _serialNumer = String.Empty;

            if (lvJobClocks.SelectedItems.Count > 0)
            {
                ListViewItem lvi = lvJobClocks.SelectedItems[0];
                Int64.TryParse(lvi.Name, out _address);

                if (lvi.SubItems.Count > 1)
                {
                    _serialNumer = lvi.SubItems[1].Text;
                }

                switch (lvi.ImageKey)
                {
                    case "JobClockIR":
                        _address = 1;
                        _type = CommunicationType.IrDA;
                        break;

                    case "JobClockUSB":
                        _address = 2;
                        _type = CommunicationType.HID;
                        break;

                    case "JobClockBlue":
                    default:
                        _type = CommunicationType.Bluetooth;
                        break;
                }
            }

            if (_address != 0)
            {
                btnNext.Enabled = true;
            }
            else
            {
                btnNext.Enabled = false;
            }
        }

        /// <summary>
        /// Runs on a worker thread, so it only adds to _jobClocks and logs; the list view is
        /// updated in worker_RunWorkerCompleted. The one-second sleep paces the back-to-back
        /// rounds. Cancellation is checked only before the scan and between devices, not during
        /// DiscoverDevices. Exceptions are logged and the round ends normally, so the loop carries
        /// on.
        /// </summary>
        private void worker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            try
            {
                System.Threading.Thread.Sleep(1000);
                if (!worker.CancellationPending)
                {
                    using (Bluetooth scanner = new Bluetooth())
                    {
                        InTheHand.Net.Sockets.BluetoothDeviceInfo[] devices = scanner.DiscoverDevices();
                        foreach (InTheHand.Net.Sockets.BluetoothDeviceInfo device in devices)
                        {
                            Log.Information("Bluetooth Device Name: {0}", device.DeviceName);
                            Log.Information("Bluetooth Device Address: {0} {1}", device.DeviceAddress.ToString(), device.DeviceAddress.ToInt64());

                            _jobClocks.Add(device.DeviceName, device.DeviceAddress.ToInt64());

                            if (worker.CancellationPending)
                            {
                                break;
                            }
                        }
                    }                    
                }
            }
            catch(Exception ex)
            {
                Log.Information(ex);
            }
        }

        private void worker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            if (!_formClosing)
            {
                // Listing the results before starting the next round keeps the worker from adding
                // to _jobClocks while this thread enumerates it.
                this.DisplayJobClockBlue();
                this.SearchForBluetooth();
            }
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            // CancelAsync only requests a stop, so the form does not wait for the current scan to
            // finish.
            this.worker.CancelAsync();
            if (_address != 0)
            {
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
            else
            {
                MessageBox.Show(this, "Please select a JobClock", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.worker.CancelAsync();
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        private void lvJobClocks_DoubleClick(object sender, EventArgs e)
        {
            // Double-clicking runs the same address check as Next.
            this.btnNext_Click(this, EventArgs.Empty);
        }

        private void DiscoverDevices_FormClosing(object sender, FormClosingEventArgs e)
        {
            _formClosing = true;
        }
    }
}
