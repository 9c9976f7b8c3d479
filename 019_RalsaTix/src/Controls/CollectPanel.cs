using System;
using System.Drawing;
using System.Windows.Forms;
using garsaTra.CF.Communication;
using garsaTra.CF.Util;
using RalsaTix.Forms;

namespace RalsaTix.Controls
{
    /// <summary>
    /// The JobClock Reader screen: it shows whether the device can reach a JobClock (infrared or
    /// Bluetooth, as Preferences' WirelessRead chooses) and the reader's last result. The reader
    /// screens report their results through UpdateStatusLabel and ask CommsOkay before they read.
    /// </summary>
    public class CollectPanel : ContentControl, ReaderThreadDelegate
    {
        public const string Id = "5C1F7A3E-2D84-4B6A-9E07-3A8B1C6D2F94";

        private ContentControlDelegate _delegate;
        private MainMenu _mainMenu;
        private Label labelTitle;
        private Label labelStatus;
        private Label labelBattery;
        private bool _showsResult;

        public override string GetId()
        {
            return Id;
        }

        public CollectPanel()
        {
            InitializeComponent();
        }

        public override void Start(MainMenu mainMenu, ContentControlDelegate contentDelegate)
        {
            _mainMenu = mainMenu;
            _delegate = contentDelegate;
            _mainMenu.MenuItems.Clear();

            MenuItem menuCollect = new MenuItem();
            menuCollect.Text = "Collect";
            menuCollect.Click += new EventHandler(OnMenuItemCollectClick);
            _mainMenu.MenuItems.Add(menuCollect);

            // The reader's home screen (HomeJrForm) opens from the menu, as the PocketClock login leads to
            // HomePkForm; its Back returns here.
            MenuItem menu = new MenuItem();
            menu.Text = "Menu";
            _mainMenu.MenuItems.Add(menu);

            MenuItem menuHome = new MenuItem();
            menuHome.Text = "Home";
            menuHome.Click += new EventHandler(OnMenuItemHomeClick);
            menu.MenuItems.Add(menuHome);

            MenuItem menuExit = new MenuItem();
            menuExit.Text = "Exit";
            menuExit.Click += new EventHandler(OnMenuItemExitClick);
            menu.MenuItems.Add(menuExit);

            Show();
        }

        public override void OnActivated()
        {
            // The reader's last result stays: closing the read form activates the host again.
            if (_showsResult)
            {
                return;
            }
            if (HasReader())
            {
                labelStatus.Text = "Hold the device to the JobClock to collect.";
            }
            else
            {
                labelStatus.Text = "Not connected: this device has no infrared port and no Bluetooth radio.";
            }
        }

        private void OnMenuItemCollectClick(object sender, EventArgs e)
        {
            if (CommsOkay())
            {
                ReaderThread.Show(this, 0, DateTime.MinValue, DateTime.MinValue);
            }
        }

        /// <summary>
        /// Called on the reader thread when a collection ends.
        /// </summary>
        public void OnReaderThreadComplete(int responseCode, string message, string jobClockSerialNumber, bool batteryOk, int recordsCollected)
        {
            Invoke(new EventHandler(delegate
            {
                UpdateStatusLabel(labelStatus, labelBattery, responseCode, message, batteryOk);
                _showsResult = true;
            }));
        }

        private void OnMenuItemHomeClick(object sender, EventArgs e)
        {
            FormStack.Instance.ShowForm(new HomeJrForm());
        }

        private void OnMenuItemExitClick(object sender, EventArgs e)
        {
            Hide();
            _delegate.ContentControlExit();
        }

        /// <summary>
        /// True when the link that WirelessRead names exists (0 either, 1 infrared, 2 Bluetooth).
        /// </summary>
        private static bool HasReader()
        {
            switch (AppSettings.Instance.WirelessRead)
            {
                case 1:
                    return DeviceSupport.HasIR();
                case 2:
                    return Bluetooth.SupportedRadio;
                default:
                    return DeviceSupport.HasIR() || Bluetooth.SupportedRadio;
            }
        }

        /// <summary>
        /// Before a read: false, with a message, when the device cannot reach a JobClock.
        /// </summary>
        public static bool CommsOkay()
        {
            if (HasReader())
            {
                return true;
            }
            MessageBox.Show("This device has no infrared port or Bluetooth radio to read a JobClock with.", AppSettings.Instance.ApplicationName);
            return false;
        }

        /// <summary>
        /// Shows a reader result: the message (green when the clock was read, ReaderThread's codes 1 and
        /// 2, red for 0, nothing read) and the JobClock's battery state.
        /// </summary>
        public static void UpdateStatusLabel(Label status, Label battery, int responseCode, string message, bool batteryOk)
        {
            status.Text = message;
            status.ForeColor = responseCode != 0 ? Color.Green : Color.Red;
            battery.Text = batteryOk ? "Battery OK" : "Battery low";
            battery.ForeColor = batteryOk ? Color.Green : Color.Red;
        }

        private void InitializeComponent()
        {
            this.labelTitle = new System.Windows.Forms.Label();
            this.labelStatus = new System.Windows.Forms.Label();
            this.labelBattery = new System.Windows.Forms.Label();
            this.SuspendLayout();
            this.labelTitle.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.labelTitle.Location = new System.Drawing.Point(3, 10);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(234, 20);
            this.labelTitle.Text = "JobClock Reader";
            this.labelTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.labelStatus.Location = new System.Drawing.Point(3, 40);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(234, 60);
            this.labelStatus.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.labelBattery.Location = new System.Drawing.Point(3, 104);
            this.labelBattery.Name = "labelBattery";
            this.labelBattery.Size = new System.Drawing.Size(234, 20);
            this.labelBattery.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.labelBattery);
            this.Name = "CollectPanel";
            this.Size = new System.Drawing.Size(240, 165);
            this.ResumeLayout(false);
        }
    }
}
