/*
 * Drives the two JobClock dialogs against a StandIn that serves one clock over both USB and
 * Bluetooth. DiscoverDevices is shown modelessly and its messages are pumped until both links are
 * listed. Selecting each row is then checked to change the dialog's CommunicationType, and for
 * Bluetooth its Address. Connect runs modally with a timer that closes it after 30 seconds, so a
 * hang ends the dialog instead of blocking the test; the punches, their collected flags and the
 * clock's time are checked afterwards.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using garsaTra.Communication;
using garsaTra.Communication.JobClock;
using garsaTra.Communication.JobClock.UI;
using Xunit;

namespace Communication.Tests
{
	public class DialogTests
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
				// The wait ends at two rows or after 15 seconds. Meanwhile DoEvents lets the shown
				// dialog handle its pending messages.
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
	
		[Fact]
		public void ConnectDialogCollectsMarksCollectedAndSetsTheClock()
		{
			using (StandIn device = new StandIn())
			{
				device.Clock.AddPunch(new DateTime(2026, 3, 2, 7, 0, 0), StandIn.Keytab("00000012AB34"));
				device.Clock.AddPunch(new DateTime(2026, 3, 2, 16, 0, 0), StandIn.Keytab("00000012AB34"));
				// The clock is set far from now, so the range check after the dialog shows that
				// the dialog set it.
				device.Clock.Clock = new DateTime(2001, 1, 1);
				using (Connect connect = new Connect(CommunicationType.HID, Commands.GetUncollectedData, null, null, true, true, 2, device.Clock.SerialNumber))
				using (Timer giveUp = new Timer { Interval = 30000 })
				{
					giveUp.Tick += (sender, e) => connect.Close();
					giveUp.Start();
					Assert.Equal(DialogResult.OK, connect.ShowDialog());
					Assert.Equal(2, connect.TimeRecords.Count);
					Assert.Equal("5001E23F", connect.GetConfiguration.SerialNumber);
					Assert.True(device.Clock.Punches.All(p => p.Collected));
					Assert.InRange(device.Clock.Clock, DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
				}
			}
		}
	}
}
