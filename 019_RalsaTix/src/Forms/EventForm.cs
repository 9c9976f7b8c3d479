/*
 * Shows a small notice form with a bold title, up to five text lines, a check icon chosen by the
 * event kind and an optional GPS indicator. The constructor stores the kind and flags before the
 * designer code runs, so LoadImages can use the kind right after the controls exist. It then
 * escapes the texts and packs the non-empty ones into the labels from the top. OnLoad starts the
 * three-second close timer when auto-close was asked for, and OnResize keeps the content panel
 * centred.
 */
using System;
using System.Windows.Forms;
using garsaTra.CF.Controls;
using System.Drawing;
using System.Collections.Generic;
using garsaTra.CF.Util;
using garsaTra.CF.Images;
using garsaTra.CF.Gps;
using OpenNETCF.Drawing.Imaging;

namespace RalsaTix.Forms
{
	#region class EventForm
	public class EventForm : System.Windows.Forms.Form
	{
		#region Designer generated code
		private System.ComponentModel.IContainer components;
		private Label labelTitle;
		private Label labelSubtitle;
		private Label labelLineOne;
		private Label labelLineTwo;
		private Label labelLineThree;
		private Label labelLineFour;
		private EPictureBox pictureIcon;
		private Microsoft.WindowsCE.Forms.InputPanel inputPanel;
        private GpsIndicator gpsIndicator;
        private Panel panelControls;
        private Timer timerClose;
        #endregion

        #region Fields
        private EventFormKind _eventKind;
        private bool _autoClose;
        private bool _useGps;
        #endregion

        #region Dispose

        protected override void Dispose( bool disposing )
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		#region InitializeComponent

		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.labelTitle = new System.Windows.Forms.Label();
            this.timerClose = new System.Windows.Forms.Timer();
            this.labelLineOne = new System.Windows.Forms.Label();
            this.labelLineTwo = new System.Windows.Forms.Label();
            this.labelLineThree = new System.Windows.Forms.Label();
            this.labelLineFour = new System.Windows.Forms.Label();
            this.pictureIcon = new garsaTra.CF.Controls.EPictureBox();
            this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel(this.components);
            this.labelSubtitle = new System.Windows.Forms.Label();
            this.gpsIndicator = new garsaTra.CF.Gps.GpsIndicator();
            this.panelControls = new System.Windows.Forms.Panel();
            this.panelControls.SuspendLayout();
            this.SuspendLayout();
            //
            // labelTitle
            //
            this.labelTitle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.labelTitle.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.labelTitle.Location = new System.Drawing.Point(0, 59);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(240, 20);
            this.labelTitle.Text = "Title";
            this.labelTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            //
            // timerClose
            //
            this.timerClose.Interval = 3000;
            this.timerClose.Tick += new System.EventHandler(this.OnTimerCloseTick);
            //
            // labelLineOne
            //
            this.labelLineOne.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.labelLineOne.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.labelLineOne.Location = new System.Drawing.Point(0, 104);
            this.labelLineOne.Name = "labelLineOne";
            this.labelLineOne.Size = new System.Drawing.Size(240, 16);
            this.labelLineOne.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            //
            // labelLineTwo
            //
            this.labelLineTwo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.labelLineTwo.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.labelLineTwo.Location = new System.Drawing.Point(0, 119);
            this.labelLineTwo.Name = "labelLineTwo";
            this.labelLineTwo.Size = new System.Drawing.Size(240, 16);
            this.labelLineTwo.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            //
            // labelLineThree
            //
            this.labelLineThree.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.labelLineThree.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.labelLineThree.Location = new System.Drawing.Point(0, 134);
            this.labelLineThree.Name = "labelLineThree";
            this.labelLineThree.Size = new System.Drawing.Size(240, 16);
            this.labelLineThree.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            //
            // labelLineFour
            //
            this.labelLineFour.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.labelLineFour.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.labelLineFour.Location = new System.Drawing.Point(0, 149);
            this.labelLineFour.Name = "labelLineFour";
            this.labelLineFour.Size = new System.Drawing.Size(240, 16);
            this.labelLineFour.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            //
            // pictureIcon
            //
            this.pictureIcon.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.pictureIcon.BackColor = System.Drawing.SystemColors.Window;
            this.pictureIcon.Location = new System.Drawing.Point(96, 4);
            this.pictureIcon.Name = "pictureIcon";
            this.pictureIcon.Size = new System.Drawing.Size(48, 48);
            this.pictureIcon.TabIndex = 7;
            //
            // labelSubtitle
            //
            this.labelSubtitle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.labelSubtitle.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
            this.labelSubtitle.Location = new System.Drawing.Point(0, 81);
            this.labelSubtitle.Name = "labelSubtitle";
            this.labelSubtitle.Size = new System.Drawing.Size(240, 16);
            this.labelSubtitle.Text = "Subtitle";
            this.labelSubtitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            //
            // gpsIndicator
            //
            this.gpsIndicator.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.gpsIndicator.BackColor = System.Drawing.SystemColors.Window;
            this.gpsIndicator.Location = new System.Drawing.Point(108, 168);
            this.gpsIndicator.Name = "gpsIndicator";
            this.gpsIndicator.Size = new System.Drawing.Size(24, 24);
            this.gpsIndicator.TabIndex = 28;
            //
            // panelControls
            //
            this.panelControls.Controls.Add(this.gpsIndicator);
            this.panelControls.Controls.Add(this.labelSubtitle);
            this.panelControls.Controls.Add(this.pictureIcon);
            this.panelControls.Controls.Add(this.labelTitle);
            this.panelControls.Controls.Add(this.labelLineOne);
            this.panelControls.Controls.Add(this.labelLineTwo);
            this.panelControls.Controls.Add(this.labelLineThree);
            this.panelControls.Controls.Add(this.labelLineFour);
            this.panelControls.Location = new System.Drawing.Point(0, 45);
            this.panelControls.Name = "panelControls";
            this.panelControls.Size = new System.Drawing.Size(240, 190);
            //
            // EventForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.panelControls);
            this.MinimizeBox = false;
            this.Name = "EventForm";
            this.Text = "";
            this.panelControls.ResumeLayout(false);
            this.ResumeLayout(false);
        }
		#endregion

		#region Constructor

		public EventForm(string title, string subtitle, string lineOne, string lineTwo
            , string lineThree, EventFormKind eventKind, bool autoClose, bool useGps
            , string lineFour)
		{
			// LoadImages reads _eventKind, so it has to be set before the controls are built and
			// the icon is loaded.
			_eventKind = eventKind;
            _useGps = useGps;
			
			InitializeComponent();

			// Replaces the empty caption set by the designer code.
			Text = AppSettings.Instance.ApplicationName;

			// This call needs pictureIcon, so it has to come after InitializeComponent.
			LoadImages();

			// The texts are escaped before they go into labels, so the emptiness checks below
			// still see null as null.
			title = PrepForLabel(title);
			subtitle = PrepForLabel(subtitle);
			lineOne = PrepForLabel(lineOne);
			lineTwo = PrepForLabel(lineTwo);
			lineThree = PrepForLabel(lineThree);
			lineFour = PrepForLabel(lineFour);

			if (components == null)
				components = new System.ComponentModel.Container();
			components.Add(inputPanel);
  
			_autoClose = autoClose;

			labelTitle.Text = title;

			// Only non-empty texts reach the labels, so gaps close up. For example, an empty
			// subtitle with lineOne "A" and lineThree "B" puts "A" in labelSubtitle and "B" in
			// labelLineOne.
			List<string> list = new List<string>();

			if (subtitle != null && subtitle.Length > 0)
			{
				list.Add(subtitle);
			}

			if (lineOne != null && lineOne.Length > 0)
			{
				list.Add(lineOne);
			}

			if (lineTwo != null && lineTwo.Length > 0)
			{
				list.Add(lineTwo);
			}

			if (lineThree != null && lineThree.Length > 0)
			{
				list.Add(lineThree);
			}

            if (lineFour != null && lineFour.Length > 0)
            {
                list.Add(lineFour);
            }

            if (list.Count >= 1) { labelSubtitle.Text = list[0]; }
            if (list.Count >= 2) { labelLineOne.Text = list[1]; }
            if (list.Count >= 3) { labelLineTwo.Text = list[2]; }
            if (list.Count >= 4) { labelLineThree.Text = list[3]; }
            if (list.Count >= 5) { labelLineFour.Text = list[4]; }
		}
		#endregion

		#region PrepForLabel -- private
		private string PrepForLabel(string s)
		{
			// Null is passed through unchanged, and the list-building checks rely on that.
			if (s == null) return null;

			// Labels treat a single ampersand as a mnemonic prefix, so it is doubled to show it as
			// written. "A&B" becomes "A&&B".
			return s.Replace("&", "&&");
		}
		#endregion

		#region LoadImages -- private
		private void LoadImages()
		{
			IImage image = null;
			
			// Any kind other than GreenCheck or RedCheck leaves image null, and that null is
			// passed to SetIImage.
			switch (_eventKind)
			{
				case EventFormKind.GreenCheck:
					image = ImageStore.FetchImage("CheckCircleGreen.png", Draw.AlphaEnabled);
					break;
				case EventFormKind.RedCheck:
					image = ImageStore.FetchImage("CheckCircleRed.png", Draw.AlphaEnabled);
					break;
			}

			pictureIcon.SetIImage(image, Draw.AlphaEnabled);
		}
        #endregion

        #region OnLoad
        protected override void OnLoad(EventArgs e)
        {
            // The timer's interval is 3000 ms and it fires only when the form was created with
            // autoClose.
            if (_autoClose)
            {
                timerClose.Enabled = true;
            }

            if (!_useGps)
            {
                gpsIndicator.Visible = false;
            }
            else
            {
                gpsIndicator.DrawAndRefresh();
            }

            base.OnLoad(e);
        }
		#endregion

		#region OnClosing
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
            // FormStack is told about the close before the base handlers run.
            FormStack.Instance.CloseForm(this);
			base.OnClosing(e);
		}
		#endregion

        #region OnTimerCloseTick -- private
        private void OnTimerCloseTick(object sender, EventArgs e)
		{
			// The timer is stopped first so that it cannot tick again while Close is running.
			timerClose.Enabled = false;
			Close();
		}
		#endregion

		#region OnResize

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);

            // Runs after the base resize so that ClientRectangle already has the new size.
            Misc.CenterControl(panelControls, ClientRectangle);
		}
		#endregion
	}
	#endregion
}
