using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using garsaTra.Communication;
using garsaTra.Communication.JobClock.UI;
using Xunit;

namespace Communication.Tests
{
	public class DiscoverDevicesTests
	{
		[Fact]
		public void ListsTheStandInOverUsbAndBluetoothAndHandsOnTheChosenLink()
		{
			using (StandIn device = new StandIn())
			using (DiscoverDevices dialog = new DiscoverDevices())
			{
				dialog.Show();
				ListView list = (ListView)dialog.Controls.Find("lvJobClocks", true).Single();
				Stopwatch wait = Stopwatch.StartNew();
				while (list.Items.Count < 2 && wait.ElapsedMilliseconds < 15000)
					Application.DoEvents();

				ListViewItem usb = list.Items.Cast<ListViewItem>().Single(i => i.ImageKey == "JobClockUSB");
				ListViewItem radio = list.Items.Cast<ListViewItem>().Single(i => i.ImageKey == "JobClockBlue");
				Assert.Equal("(unassigned)", usb.Text);
				Assert.Equal(device.Clock.SerialNumber, usb.SubItems[1].Text);
				Assert.Equal(device.Clock.SerialNumber, radio.SubItems[1].Text);

				radio.Selected = true;
				Application.DoEvents();
				Assert.Equal(CommunicationType.Bluetooth, dialog.CommunicationType);
				Assert.Equal(device.BluetoothAddress, dialog.Address);
				usb.Selected = true;
				Application.DoEvents();
				Assert.Equal(CommunicationType.HID, dialog.CommunicationType);
				dialog.Close();
			}
		}
	}
}
