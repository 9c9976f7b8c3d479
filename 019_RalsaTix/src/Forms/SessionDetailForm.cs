/*
 * Shows one stored collection: its title, a three-line summary and one list row per raw event, all
 * filled once in the constructor.
 */
namespace RalsaTix.Forms
{
	using System;
	using System.Windows.Forms;

	using garsaTra.CF.Data;
	using garsaTra.CF.Util;

	/// <summary>
	/// One collection from a JobClock: the clock, when it was collected and its punches.
	/// </summary>
	public class SessionDetailForm : Form
	{
		private MainMenu mainMenu;
		private MenuItem menuItemBack;
		private Label labelTitle;
		private Label labelDetails;
		private ListBox listEvents;

		public SessionDetailForm(Session session)
		{
			InitializeComponent();
			this.Text = AppSettings.Instance.ApplicationName;
			// The listed sessions are not hydrated: their punches are read here.
			session.Hydrate(null);
			labelTitle.Text = session.ListTitle;
			// The punch count is read from EventCount rather than counted from the rows listed
			// below.
			labelDetails.Text = String.Format("JobClock {0}\r\nCollected {1}\r\n{2} punches",
				session.JobClockSerialNumber, DateTimeHelper.NiceDateTime(session.CollectedDate), session.EventCount);
			// A session with no raw events leaves the list empty.
			if (session.RawEvents != null)
			{
				foreach (RawEvent rawEvent in session.RawEvents)
				{
					// Each row is the touch time in the short "g" date-time pattern, then two
					// spaces, then the keytab serial number.
					listEvents.Items.Add(rawEvent.TouchDate.ToString("g") + "  " + rawEvent.KeytabSerialNumber);
				}
			}
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			FormStack.Instance.CloseForm(this);
			base.OnClosing(e);
		}

		private void OnMenuItemBackClick(object sender, EventArgs e)
		{
			Close();
		}

		private void InitializeComponent()
		{
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItemBack = new System.Windows.Forms.MenuItem();
			this.labelTitle = new System.Windows.Forms.Label();
			this.labelDetails = new System.Windows.Forms.Label();
			this.listEvents = new System.Windows.Forms.ListBox();
			this.SuspendLayout();
			this.mainMenu.MenuItems.Add(this.menuItemBack);
			this.menuItemBack.Text = "Back";
			this.menuItemBack.Click += new System.EventHandler(this.OnMenuItemBackClick);
			this.labelTitle.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
			this.labelTitle.Location = new System.Drawing.Point(3, 3);
			this.labelTitle.Size = new System.Drawing.Size(234, 20);
			this.labelDetails.Location = new System.Drawing.Point(3, 25);
			this.labelDetails.Size = new System.Drawing.Size(234, 50);
			this.listEvents.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.listEvents.Location = new System.Drawing.Point(3, 80);
			this.listEvents.Size = new System.Drawing.Size(234, 185);
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.ControlBox = false;
			this.Controls.Add(this.labelTitle);
			this.Controls.Add(this.labelDetails);
			this.Controls.Add(this.listEvents);
			this.Menu = this.mainMenu;
			this.Name = "SessionDetailForm";
			this.ResumeLayout(false);
		}
	}
}
