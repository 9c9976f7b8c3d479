using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

using garsaTra.CF.Controls;
using garsaTra.CF.Util;
using garsaTra.CF.Images;

using OpenNETCF.Drawing.Imaging;

namespace RalsaTix.Forms
{
    public class HelpLightsForm : Form
    {
        System.ComponentModel.IContainer components;

        private MainMenu mainMenu1;
        private MenuItem menuItemBack;
        private EPictureBox pictureNormal;
        private EPictureBox pictureLowBattery;
        private EPictureBox pictureTimeNotSet;
        private EPanel panelContent;
        private Panel panelControls;
        private Button buttonFixIdentify;
        private Button buttonFixBattery;
        private Label label2;
        private Label label1;
        private Label labelNormalText;
        private Label labelTimeNotSet;
        private Label labelLowBattery;
        private Label labelNormalTitle;

        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            mainMenu1 = new MainMenu();
            menuItemBack = new MenuItem();
            pictureNormal = new EPictureBox();
            pictureLowBattery = new EPictureBox();
            pictureTimeNotSet = new EPictureBox();
            panelContent = new EPanel();
            panelControls = new Panel();
            buttonFixIdentify = new Button();
            buttonFixBattery = new Button();
            label2 = new Label();
            label1 = new Label();
            labelNormalText = new Label();
            labelTimeNotSet = new Label();
            labelLowBattery = new Label();
            labelNormalTitle = new Label();
            panelContent.SuspendLayout();
            panelControls.SuspendLayout();
            SuspendLayout();
            // 
            // mainMenu1
            // 
            mainMenu1.MenuItems.Add(this.menuItemBack);
            // 
            // menuItemBack
            // 
            this.menuItemBack.Text = "Back";
            this.menuItemBack.Click += new System.EventHandler(this.OnMenuItemBackClick);
            // 
            // pictureNormal
            // 
            pictureNormal.BackColor = System.Drawing.SystemColors.Window;
            pictureNormal.Location = new System.Drawing.Point(3, 3);
            pictureNormal.Name = "pictureNormal";
            pictureNormal.Size = new System.Drawing.Size(48, 48);
            pictureNormal.TabIndex = 0;
            // 
            // pictureLowBattery
            // 
            pictureLowBattery.BackColor = System.Drawing.SystemColors.Window;
            pictureLowBattery.Location = new System.Drawing.Point(3, 57);
            pictureLowBattery.Name = "pictureLowBattery";
            pictureLowBattery.Size = new System.Drawing.Size(48, 48);
            pictureLowBattery.TabIndex = 1;
            // 
            // pictureTimeNotSet
            // 
            pictureTimeNotSet.BackColor = System.Drawing.SystemColors.Window;
            pictureTimeNotSet.Location = new System.Drawing.Point(3, 111);
            pictureTimeNotSet.Name = "pictureTimeNotSet";
            pictureTimeNotSet.Size = new System.Drawing.Size(48, 48);
            pictureTimeNotSet.TabIndex = 2;
            // 
            // panelContent
            // 
            this.panelContent.Controls.Add(panelControls);
            this.panelContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelContent.Location = new System.Drawing.Point(0, 0);
            this.panelContent.Name = "panelContent";
            this.panelContent.Size = new System.Drawing.Size(240, 268);
            this.panelContent.Resize += new System.EventHandler(this.OnPanelContentResize);
            // 
            // panelControls
            // 
            panelControls.Controls.Add(buttonFixIdentify);
            panelControls.Controls.Add(buttonFixBattery);
            panelControls.Controls.Add(this.label2);
            panelControls.Controls.Add(this.label1);
            panelControls.Controls.Add(labelNormalText);
            panelControls.Controls.Add(labelTimeNotSet);
            panelControls.Controls.Add(labelLowBattery);
            panelControls.Controls.Add(labelNormalTitle);
            panelControls.Controls.Add(pictureNormal);
            panelControls.Controls.Add(pictureLowBattery);
            panelControls.Controls.Add(pictureTimeNotSet);
            panelControls.Location = new System.Drawing.Point(3, 46);
            panelControls.Name = "panelControls";
            panelControls.Size = new System.Drawing.Size(234, 163);
            // 
            // buttonFixIdentify
            // 
            this.buttonFixIdentify.Location = new System.Drawing.Point(198, 111);
            this.buttonFixIdentify.Name = "buttonFixIdentify";
            this.buttonFixIdentify.Size = new System.Drawing.Size(33, 23);
            this.buttonFixIdentify.TabIndex = 14;
            this.buttonFixIdentify.Text = "Fix";
            this.buttonFixIdentify.Click += new System.EventHandler(OnButtonFixTimeClick);
            // 
            // buttonFixBattery
            // 
            this.buttonFixBattery.Location = new System.Drawing.Point(198, 57);
            this.buttonFixBattery.Name = "buttonFixBattery";
            this.buttonFixBattery.Size = new System.Drawing.Size(33, 23);
            this.buttonFixBattery.TabIndex = 13;
            this.buttonFixBattery.Text = "Fix";
            this.buttonFixBattery.Click += new System.EventHandler(this.OnButtonFixBatteryClick);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(58, 137);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(174, 20);
            this.label2.Text = "Identify JobClock to set time";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(57, 83);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(174, 20);
            this.label1.Text = "Battery must be replaced";
            // 
            // labelNormalText
            // 
            this.labelNormalText.Location = new System.Drawing.Point(57, 26);
            this.labelNormalText.Name = "labelNormalText";
            this.labelNormalText.Size = new System.Drawing.Size(174, 20);
            this.labelNormalText.Text = "JobClock is ready for use";
            // 
            // labelTimeNotSet
            // 
            this.labelTimeNotSet.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.labelTimeNotSet.Location = new System.Drawing.Point(58, 121);
            this.labelTimeNotSet.Name = "labelTimeNotSet";
            this.labelTimeNotSet.Size = new System.Drawing.Size(100, 20);
            this.labelTimeNotSet.Text = "Time Not Set";
            // 
            // labelLowBattery
            // 
            this.labelLowBattery.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.labelLowBattery.Location = new System.Drawing.Point(57, 67);
            this.labelLowBattery.Name = "labelLowBattery";
            this.labelLowBattery.Size = new System.Drawing.Size(100, 20);
            this.labelLowBattery.Text = "Low Battery";
            // 
            // labelNormalTitle
            // 
            this.labelNormalTitle.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.labelNormalTitle.Location = new System.Drawing.Point(58, 10);
            this.labelNormalTitle.Name = "labelNormalTitle";
            this.labelNormalTitle.Size = new System.Drawing.Size(100, 20);
            this.labelNormalTitle.Text = "Normal";
            // 
            // HelpLightsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(panelContent);
            this.Menu = mainMenu1;
            this.Name = "HelpLightsForm";
            this.Text = "";
            this.panelContent.ResumeLayout(false);
            this.panelControls.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private bool _alphaEnabled = Draw.AlphaEnabled;

        public HelpLightsForm()
        {
            InitializeComponent();
            this.Text = AppSettings.Instance.ApplicationName;

            LoadImages();
            pictureNormal.SetIImage(_imageNone, _alphaEnabled);
            pictureLowBattery.SetIImage(_imageNone, _alphaEnabled);
            pictureTimeNotSet.SetIImage(_imageNone, _alphaEnabled);

            _animateTimer = new System.Windows.Forms.Timer();
            _animateTimer.Interval = 1000;
            _animateTimer.Tick += new EventHandler(_animateTimer_Tick);
            _animateTimer.Enabled = true;
        }

        void _animateTimer_Tick(object sender, EventArgs e)
        {
            switch (_stateNormal)
            {
                case 0:
                    pictureNormal.SetIImage(_imageNone, _alphaEnabled);
                    _stateNormal = 1;
                    break;
                case 1:
                    pictureNormal.SetIImage(_imageGreen, _alphaEnabled);
                    _stateNormal = 0;
                    break;
            }
            pictureNormal.Refresh();

            switch (_stateLowBattery)
            {
                case 0:
                    pictureLowBattery.SetIImage(_imageRed, _alphaEnabled);
                    _stateLowBattery = 1;
                    break;
                case 1:
                    pictureLowBattery.SetIImage(_imageGreen, _alphaEnabled);
                    _stateLowBattery = 0;
                    break;
            }
            pictureLowBattery.Refresh();

            switch (_stateTimeNotSet)
            {
                case 0:
                    pictureTimeNotSet.SetIImage(_imageNone, _alphaEnabled);
                    _stateTimeNotSet = 1;
                    break;
                case 1:
                    pictureTimeNotSet.SetIImage(_imageBoth, _alphaEnabled);
                    _stateTimeNotSet = 0;
                    break;
            }
            pictureTimeNotSet.Refresh();
        }

        private void LoadImages()
        {
            _imageGreen = ImageStore.FetchImage("JobClock.LightGreen.png", _alphaEnabled);
            _imageRed = ImageStore.FetchImage("JobClock.LightRed.png", _alphaEnabled);
            _imageBoth = ImageStore.FetchImage("JobClock.LightBoth.png", _alphaEnabled);            
            _imageNone = ImageStore.FetchImage("JobClock.LightNone.png", _alphaEnabled);
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            FormStack.Instance.CloseForm(this);
            base.OnClosing(e);
        }

        private OpenNETCF.Drawing.Imaging.IImage _imageGreen, _imageRed, _imageBoth, _imageNone;

        System.Windows.Forms.Timer _animateTimer;

        int _stateNormal = 0;
        int _stateLowBattery = 0;
        int _stateTimeNotSet = 0;

        private void OnMenuItemBackClick(object sender, EventArgs e)
        {
            _animateTimer.Enabled = false;
            this.Close();
        }

        private void OnButtonFixBatteryClick(object sender, EventArgs e)
        {
            FormStack.Instance.ShowForm(new HelpBatteryForm());
        }
        
        private void OnButtonFixTimeClick(object sender, EventArgs e)
        {
            FormStack.Instance.ShowForm(new IdentifyForm());
        }

        private void OnPanelContentResize(object sender, EventArgs e)
        {
            Misc.CenterControl(this.panelControls, panelContent.Bounds);
        }
    }
}
