/*
 * Shows the devices assigned to one employee or one jobsite in a list, depending on which
 * constructor built the form. OnLoad starts a background thread that at once marshals ReloadData
 * onto the UI thread. There the list is configured on first use, filled from AssignedDevice.Get
 * with the owner's Guid, and given a matching empty-list message. Closing the form disables the
 * input panel and passes the form to FormStack's CloseForm.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using OpenNETCF.WindowsCE;
using garsaTra.CF.Communication;
using garsaTra.CF.Controls;
using garsaTra.CF.Data;
using garsaTra.CF.Util;
using Resco.Controls.AdvancedList;
using System.Data.SqlServerCe;

namespace RalsaTix.Forms
{
	public partial class AssignmentForm : Form
	{
		#region Private Members

		/// <summary>
		/// The constructor used sets one of these two; the other stays null, and the data and
		/// message code branch on which is non-null.
		/// </summary>
		private Employee _employee = null;
		private Jobsite _jobsite = null;
		/// <summary>
		/// Guards the one-time setup, so repeated reloads don't add a second Back menu item or row
		/// template.
		/// </summary>
		private bool _listIsSetup = false;

		private delegate void MethodInvoker();

		#endregion

		#region Constructors

		public AssignmentForm(Employee employee)
		{
			_employee = employee;

			InitializeComponent();
			Text = AppSettings.Instance.ApplicationName;
			labelTitle.Text = _employee.TitleSingle;
		}

		public AssignmentForm(Jobsite jobsite)
		{
			_jobsite = jobsite;

			InitializeComponent();
			Text = AppSettings.Instance.ApplicationName;
			labelTitle.Text = _jobsite.TitleSingle;
		}

		#endregion

		#region Process Methods

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// This thread only hands off: ReloadData's Invoke runs the whole reload, data fetch
			// included, on the UI thread.
			Thread workerThread = new Thread(new ThreadStart(ReloadData));
			workerThread.IsBackground = true;
			workerThread.Priority = ThreadPriority.BelowNormal;
			workerThread.Start();
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			inputPanel.Enabled = false;
			FormStack.Instance.CloseForm(this);

			base.OnClosing(e);
		}

		#endregion

		#region Data Methods

		private void ReloadData()
		{
			ReloadData(Guid.Empty);
		}

		private void ReloadData(Guid activeGuid)
		{
			if (this.InvokeRequired)
			{
				// Invoke blocks the worker until the UI thread has run the reload; the worker's
				// own call then returns without touching any control.
				this.Invoke(new MethodInvoker(delegate()
																				{	
																					ReloadData(activeGuid);
																				}));
				return;
			}

			// Configure list
			list.NoItemsMessage = "Loading...";
			list.Refresh();

			if (!_listIsSetup)
			{
				MenuItem menuItemBack = new MenuItem();
				menuItemBack.Text = "Back";
				menuItemBack.Click += new EventHandler(OnMenuItemBackClick);
				mainMenu.MenuItems.Add(menuItemBack);
				short templateIndex = _employee != null ? (short)3 : (short)2;
				list.AddRowTemplate(0, templateIndex, CurrentAutoScaleDimensions.Height);
				_listIsSetup = true;
			}

			// Update the list
			list.RememberActiveGuid();

			if (_employee != null)
			{
				list.DataSource = AssignedDevice.Get(null, _employee.Guid);
			}
			else if (_jobsite != null)
			{
				list.DataSource = AssignedDevice.Get(null, _jobsite.Guid);	
			}

			if (activeGuid != Guid.Empty)
			{
				list.SetActiveGuid(activeGuid);
			}
			else
			{
				list.RestoreActiveGuid();
			}
			SetListEmptyText();
		}

		private void SetListEmptyText()
		{
			if (list.DataRows.Count == 0)
			{
				if (_employee != null)
				{
					list.NoItemsMessage = "No active keytabs";
				}
				else if (_jobsite != null)
				{
					list.NoItemsMessage = "No active JobClocks";
				}
			}
			else
			{
				list.NoItemsMessage = "";
			}
		}

		#endregion

		#region Event Handlers

		private void OnMenuItemBackClick(object sender, EventArgs e)
		{
			this.Close();
		}

		#endregion
	}
}
