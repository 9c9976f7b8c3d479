/*
 * Lets the user reorder the groups of one kind by moving the active row up or down. Each move
 * reads the Guids of the active row and its neighbour, passes them to Group.SwapLocations, then
 * reloads the list from DataContext.FetchGroupsWithKind with the same kind, all on the UI thread.
 * On closing, the caller's UpdateDelegate is invoked with this form as sender, and FormStack is
 * told the form closed.
 */
using System;
using System.Windows.Forms;
using Resco.Controls.AdvancedList;
using OpenNETCF.WindowsCE;
using garsaTra.CF.Controls;
using garsaTra.CF.Data;
using garsaTra.CF.Util;

namespace RalsaTix.Forms
{
	public partial class GroupOrderForm : Form
	{
		#region Private Members

		private int _groupKind;
		private bool _listIsSetup = false;
		/// <summary>
		/// Supplied by the caller and called from OnClosing; it must not be null, or closing the
		/// form throws.
		/// </summary>
		private UpdateDelegate _updateDelegate;

		private delegate void MethodInvoker();

		#endregion

		#region Constructors

		public GroupOrderForm(int groupKind, UpdateDelegate updateDelegate)
		{
			InitializeComponent();
			_updateDelegate = updateDelegate;

			Text = AppSettings.Instance.ApplicationName;

			// Puts inputPanel in the components container, so Dispose(true) disposes it along with
			// the form.
			if (components == null) components = new System.ComponentModel.Container();
			components.Add(inputPanel);
			_groupKind = groupKind;
		}

		#endregion

		#region Private Methods

		private void SwapPositions(Guid groupGuid1, Guid groupGuid2)
		{
			if (!list.IsDisposed)
			{
				// Here the menu handlers call this on the UI thread, so Invoke runs the delegate
				// synchronously and the Loading message is painted before the swap starts.
				this.Invoke(new MethodInvoker(delegate
				{
					this.list.NoItemsMessage = "Loading...";
					this.list.Refresh();
				}));
			}

			Group.SwapLocations(groupGuid1, groupGuid2);
		}

		#endregion Private Methods

		#region Process Methods

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			ReloadData();
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			_updateDelegate.updateDelegateUpdate(this, null);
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
			// Configure list
			if (!_listIsSetup)
			{
				list.AddRowTemplate(0, (short)1, CurrentAutoScaleDimensions.Height);
				_listIsSetup = true;
			}

			// Update the list
			list.RememberActiveGuid();

			// Bracketed by RememberActiveGuid and RestoreActiveGuid, so the active row is found
			// again by Guid after the rows are replaced.
			list.DataSource = DataContext.Instance.FetchGroupsWithKind(_groupKind);

			if (activeGuid != Guid.Empty)
			{
				list.SetActiveGuid(activeGuid);
			}
			else
			{
				list.RestoreActiveGuid();
			}
		}

		private void OnButtonUp()
		{
			// Check end conditions
			if (list.ActiveRowIndex < 0)
			{
				MessageBox.Show("Please select a group from the list.", AppSettings.Instance.ApplicationName);
				return;
			}
			else if (list.ActiveRowIndex == 0)
			{
				// Row 0 is already at the top, so moving up does nothing.
				return;
			}

			// Get the row
			Row activeRow = this.list.DataRows[this.list.ActiveRowIndex];
			Guid groupGuid1 = (Guid)EList.GetRowValueForField(activeRow, "Guid");

			// Get the prev row
			Row prevRow = this.list.DataRows[this.list.ActiveRowIndex - 1];
			// With row 2 active, groupGuid1 comes from row 2 and groupGuid2 from row 1, and those
			// two groups swap places.
			Guid groupGuid2 = (Guid)EList.GetRowValueForField(prevRow, "Guid");

			// Set values
			SwapPositions(groupGuid1, groupGuid2);

			// Reload
			ReloadData();
		}

		private void OnButtonDown()
		{
			// Check end conditions
			if (list.ActiveRowIndex < 0)
			{
				MessageBox.Show("Please select a group from the list.", AppSettings.Instance.ApplicationName);
				return;
			}
			else if (list.ActiveRowIndex == list.DataRows.Count - 1)
			{
				// The last row, at index Count - 1, has no row below it to swap with.
				return;
			}

			// Get the row
			Row activeRow = this.list.DataRows[this.list.ActiveRowIndex];
			Guid groupGuid1 = (Guid)EList.GetRowValueForField(activeRow, "Guid");

			// Get the next row
			Row nextRow = this.list.DataRows[this.list.ActiveRowIndex + 1];
			Guid groupGuid2 = (Guid)EList.GetRowValueForField(nextRow, "Guid");

			// Swap locations
			SwapPositions(groupGuid1, groupGuid2);

			// Reload
			ReloadData();
		}

		#endregion

		#region Event Handlers

		private void OnButtonUpClick(object sender, EventArgs e)
		{
			OnButtonUp();
		}

		private void OnButtonDownClick(object sender, EventArgs e)
		{
			OnButtonDown();
		}


		#endregion Event Handlers
	}
}
