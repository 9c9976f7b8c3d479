using System;
using System.Windows;
using System.Windows.Controls;

namespace Common
{
	/// <summary>
	/// Base of an add-in's home screen: shows WaitControls over the grid given to
	/// SetupDeviceSyncControl, each known by the id ShowWaitControl returns. The wait methods may be
	/// called from a sync thread; they run on the control's Dispatcher.
	/// </summary>
	public class DeviceSyncControl : UserControl
	{
		private Grid _gridContent;

		public void SetupDeviceSyncControl(Grid gridContent)
		{
			_gridContent = gridContent;
		}

		// Called when the Cancel button of a wait control is clicked.
		public virtual void OnButtonCancelClick()
		{
		}

		public string ShowWaitControl()
		{
			string id = Guid.NewGuid().ToString();
			Dispatcher.Invoke(new Action(() =>
			{
				var waitControl = new WaitControl { Uid = id };
				waitControl.ButtonCancel.Visibility = Visibility.Visible;
				waitControl.ButtonCancel.Click += (sender, e) => OnButtonCancelClick();
				_gridContent.Children.Add(waitControl);
			}));
			return id;
		}

		public void HideWaitControl(string id)
		{
			Dispatcher.Invoke(new Action(() =>
			{
				var waitControl = FindWaitControl(id);
				if (waitControl != null)
					_gridContent.Children.Remove(waitControl);
			}));
		}

		public void WaitControlDisableCancel(string id)
		{
			Dispatcher.Invoke(new Action(() =>
			{
				var waitControl = FindWaitControl(id);
				if (waitControl != null)
					waitControl.ButtonCancel.IsEnabled = false;
			}));
		}

		public void UpdateWaitControlStatus(string id, string message)
		{
			Dispatcher.Invoke(new Action(() =>
			{
				var waitControl = FindWaitControl(id);
				if (waitControl != null)
					waitControl.UpdateMessage(message);
			}));
		}

		public void UpdateWaitControlCaption(string id, string message)
		{
			Dispatcher.Invoke(new Action(() =>
			{
				var waitControl = FindWaitControl(id);
				if (waitControl != null)
					waitControl.UpdateCaption(message);
			}));
		}

		/// <summary>
		/// Shows the result of a sync: the message (none on cancel) and, for battery code 1 or 2
		/// (low), a battery warning; 0 (good) and 3 (not read) show nothing.
		/// </summary>
		public void UpdateStatus(TextBlock textBlockStatus, TextBlock textBlockBattery, int resultCode, string message, int batteryCode)
		{
			textBlockStatus.Text = message ?? "";
			textBlockBattery.Text = (batteryCode == 1 || batteryCode == 2) ? "The battery is low" : "";
		}

		private WaitControl FindWaitControl(string id)
		{
			if (_gridContent == null)
				return null;
			foreach (UIElement element in _gridContent.Children)
			{
				var waitControl = element as WaitControl;
				if (waitControl != null && waitControl.Uid == id)
					return waitControl;
			}
			return null;
		}
	}
}
