/*
 * Drives the JobClock Communication session against a StandIn device over HID and Bluetooth. It
 * covers authentication, configuration, record downloads, custom blocks, time, daylight saving and
 * firmware flashing. Each test creates the StandIn first and then opens a session through Open, so
 * the device is listening before Connect is called. Punches go into device.Clock before the
 * session authenticates, so the counts Authenticate reports include them. The nested using blocks
 * dispose the session before the device.
 */
using System;
using System.IO;
using System.Linq;
using garsaTra.Common.JobClock;
using garsaTra.Communication;
using garsaTra.Communication.JobClock;
using JobClockDevice;
using Xunit;
using JobClockSession = garsaTra.Communication.JobClock.Communication;

namespace Communication.Tests
{
	/// <summary>010's Communication class against the JobClock stand-in, over USB (HID) and Bluetooth.</summary>
	public class CommunicationTests
	{
		/// <summary>
		/// Open asserts that Connect succeeds, so a test stops here if the session cannot reach the
		/// device; only Bluetooth needs the address the StandIn lists.
		/// </summary>
		private static JobClockSession Open(StandIn device, CommunicationType type)
		{
			JobClockSession session = new JobClockSession(type);
			Assert.True(type == CommunicationType.Bluetooth ? session.Connect(device.BluetoothAddress) : session.Connect());
			return session;
		}

		[Fact]
		public void AuthenticatesWithTheSecurityCodeAndRetriesWithABlankOne()
		{
			using (StandIn device = new StandIn())
			{
				// One punch is stored before authenticating, so the uncollected count reads 1.
				device.Clock.AddPunch(new DateTime(2026, 3, 2, 7, 0, 0), StandIn.Keytab("00000012AB34"));
				using (JobClockSession session = Open(device, CommunicationType.HID))
				{
					// A clock without a code refuses a stale one; the blank retry gets in.
					Authenticate authenticate = session.Authenticate("OLDCODE");
					Assert.True(session.Authenticated);
					Assert.Equal(DeviceStatus.Authenticated, authenticate.Status);
					Assert.Equal(1, session.UncollectedRecords);

					// Once the clock has a code, the matching code gets in, while a wrong one
					// leaves the session unauthenticated with a count of 0.
					device.Clock.SetSecurityCode("4711");
					session.Authenticate("4711");
					Assert.True(session.Authenticated);
					session.Authenticate("1234");
					Assert.False(session.Authenticated);
					Assert.Equal(0, session.UncollectedRecords);
				}
			}
		}

		[Fact]
		public void ReadsTheConfigurationAndKeepsWhatSetConfigurationWrites()
		{
			using (StandIn device = new StandIn())
			using (JobClockSession session = Open(device, CommunicationType.Bluetooth))
			{
				session.Authenticate(string.Empty);
				GetConfiguration configuration = session.GetConfiguration();
				Assert.Equal("5001E23F", configuration.SerialNumber);
				Assert.Equal(device.Clock.Firmware, configuration.FirmwareVersion);

				// SetConfiguration writes a new security code, a stutter timeout of 9 and a flag;
				// SetConfiguration2 writes a keytab stop range of 0x2000, a UTC offset of -18000,
				// a PIN and a Bluetooth timeout of 30, among other values that are read back
				// below.
				session.SetConfiguration("4711", 9, 80, DeviceConfiguration.ReadIndicationEnabled);
				session.SetConfiguration2(false, true, 3, false, 0x10, 0x2000, DeviceConfiguration2.UseUTC, -18000, 60, 120, "1234", 30);
				configuration = session.GetConfiguration();
				GetConfiguration2 configuration2 = session.GetConfiguration2();
				Assert.Equal(9, configuration.StutterTouchTimeout);
				Assert.Equal(DeviceConfiguration.ReadIndicationEnabled, configuration.Configuration);
				Assert.Equal(0x2000UL, configuration2.KeytabStopRange);
				Assert.Equal(-18000, configuration2.UTCOffset);
				Assert.Equal("1234", configuration2.PIN);
				Assert.Equal(30, configuration2.BluetoothTimeout);
				// The new security code is now the one that gets in.
				session.Authenticate("4711");
				Assert.True(session.Authenticated);
			}
		}

		[Fact]
		public void DownloadsUncollectedRecordsInBatchesAndMarksThemCollected()
		{
			using (StandIn device = new StandIn())
			{
				DateTime start = new DateTime(2026, 3, 2, 7, 0, 0);
				// Five punches are 30 minutes apart with serials ending 00 to 04; for i = 4 the
				// time is 120 minutes after start, which the last record must show.
				for (int i = 0; i < 5; i++)
					device.Clock.AddPunch(start.AddMinutes(i * 30), StandIn.Keytab("0000001200" + i.ToString("X2")));
				using (JobClockSession session = Open(device, CommunicationType.Bluetooth))
				{
					session.Authenticate(string.Empty);
					// The argument 2 does not cap the result: all five records come back.
					TimeRecords records = session.GetUncollectedData(2).TimeRecords;
					Assert.Equal(5, records.Count);
					Assert.Equal(start.AddMinutes(120), records.Last().DateTime);
					Assert.Equal(StandIn.Keytab("000000120004"), records.Last().KeytabSerialNumber);

					// After marking, a new Authenticate refreshes the count to 0, and a second
					// download returns no records.
					session.MarkDataCollected();
					session.Authenticate(string.Empty);
					Assert.Equal(0, session.UncollectedRecords);
					Assert.Equal(0, session.GetUncollectedData(2).TimeRecords.Count);
				}
			}
		}

		[Fact]
		public void DownloadsTheRecordsOfADateRangeOverUsb()
		{
			using (StandIn device = new StandIn())
			{
				// The range asked for runs from mid-afternoon to morning, yet whole days come
				// back: the midnight punch that opens the first day and the punch a second before
				// the last day ends are in, while the punch a minute before and the punch a second
				// after are out.
				device.Clock.AddPunch(new DateTime(2026, 3, 1, 23, 59, 0), StandIn.Keytab("000000000001"));
				device.Clock.AddPunch(new DateTime(2026, 3, 2, 0, 0, 0), StandIn.Keytab("000000000002"));
				device.Clock.AddPunch(new DateTime(2026, 3, 3, 23, 59, 59), StandIn.Keytab("000000000003"));
				device.Clock.AddPunch(new DateTime(2026, 3, 4, 0, 0, 1), StandIn.Keytab("000000000004"));
				// Seven records fill more than one 64-byte report.
				for (int i = 0; i < 7; i++)
					device.Clock.AddPunch(new DateTime(2026, 3, 2, 12, i, 0), StandIn.Keytab("0000000001" + i.ToString("X2")));
				using (JobClockSession session = Open(device, CommunicationType.HID))
				{
					session.Authenticate(string.Empty);
					TimeRecords records = session.GetTimeRecords(new DateTime(2026, 3, 2, 15, 0, 0), new DateTime(2026, 3, 3, 8, 0, 0));
					// 9 = the two edge punches plus the seven midday ones.
					Assert.Equal(9, records.Count);
					Assert.Equal(new DateTime(2026, 3, 2), records.Min(r => r.DateTime));
					Assert.Equal(new DateTime(2026, 3, 3, 23, 59, 59), records.Max(r => r.DateTime));
				}
			}
		}

		[Fact]
		public void ReadsBackAWholeCustomBlock()
		{
			// The 62 bytes are all different (1 to 62), so a dropped or shifted byte changes the
			// comparison.
			byte[] data = Enumerable.Range(1, 62).Select(i => (byte)i).ToArray();
			using (StandIn device = new StandIn())
			using (JobClockSession session = Open(device, CommunicationType.HID))
			{
				session.SetCustomConfiguration(3, data);
				Assert.Equal(data, session.GetCustomConfiguration(3).Data);
			}
		}

		[Fact]
		public void ReadsBackTheLargestKeytabStopRange()
		{
			using (StandIn device = new StandIn())
			using (JobClockSession session = Open(device, CommunicationType.HID))
			{
				SetConfiguration2 configuration = session.GetConfiguration2();
				// The configuration that was read is changed and written back whole; the largest
				// range reads back as 56 bits all set.
				configuration.SetMaxKeytabStopRange();
				session.SetConfiguration2(configuration);
				Assert.Equal(0xFFFFFFFFFFFFFFUL, session.GetConfiguration2().KeytabStopRange);
			}
		}

		[Fact]
		public void SetsTheTimeAndReadsItBack()
		{
			using (StandIn device = new StandIn())
			using (JobClockSession session = Open(device, CommunicationType.HID))
			{
				DateTime time = new DateTime(2026, 7, 4, 9, 30, 0);
				session.SetTime(time);
				Authenticate authenticate = session.Authenticate(string.Empty);
				// The clock keeps running after SetTime, so the time Authenticate reports may be
				// up to five seconds past the value that was set.
				Assert.InRange(authenticate.DateTime, time, time.AddSeconds(5));
			}
		}

		[Fact]
		public void SetsAndReadsTheDaylightSavingChangePoints()
		{
			using (StandIn device = new StandIn())
			using (JobClockSession session = Open(device, CommunicationType.HID))
			{
				DateTime forward = new DateTime(2027, 3, 14, 2, 0, 0), backward = new DateTime(2027, 11, 7, 2, 0, 0);
				session.SetDaylightSavingTime(forward, 60, backward, 60);
				GetDaylightSavingTime dst = session.GetDaylightSavingTime();
				Assert.True(dst.ForwardTimeEnabled);
				Assert.Equal(forward, dst.ForwardDateTime);
				Assert.Equal(backward, dst.BackwardDateTime);
				Assert.Equal(60, dst.BackwardDelta);

				// A point that is switched off stays off when the points read are written back.
				session.SetDaylightSavingTime(new SetDaylightSavingTime(forward, 60, backward, 60) { BackwardTimeEnabled = false });
				dst = session.GetDaylightSavingTime();
				Assert.False(dst.BackwardTimeEnabled);
				// Writing back the values that were read keeps the backward point off: the clock
				// stores its DSTDisabled value for it.
				session.SetDaylightSavingTime(dst);
				Assert.Equal(JobClockDevice.JobClock.DSTDisabled, device.Clock.BackwardTime);
				Assert.False(session.GetDaylightSavingTime().BackwardTimeEnabled);
				// A SetDaylightSavingTime built from false still reports its forward point as
				// enabled.
				Assert.True(new SetDaylightSavingTime(false).ForwardTimeEnabled);
			}
		}

		[Fact]
		public void FlashesFirmwareFromAnIntelHexFileThroughTheBootloader()
		{
			// The temporary file holds the Intel HEX image and is deleted in finally even if
			// flashing fails.
			string file = Path.GetTempFileName();
			try
			{
				// Two data records (the second above 64 KB through a type 4 record) and the end record.
				File.WriteAllLines(file, new[]
				{
					":0400000001020304F2",
					":020000040001F9",
					":02004000AABB59",
					":00000001FF",
				});
				// The Bootloader takes only the session's communication object; the session is not
				// connected before Begin.
				using (StandIn device = new StandIn())
				using (JobClockSession session = new JobClockSession(CommunicationType.HID))
				using (Bootloader bootloader = new Bootloader(session.CommunicationObject, file))
				{
					Assert.True(bootloader.Begin());
					// The first record puts four bytes at address 0; the fifth byte, which the
					// file does not write, reads 0xFF.
					Assert.Equal(new byte[] { 1, 2, 3, 4, 0xFF }, device.Clock.Flash.Take(5).ToArray());
					// The type 4 record sets the upper address to 0x0001, so the second record's
					// offset 0x0040 lands at 0x10000 + 0x40 = 0x10040.
					Assert.Equal(new byte[] { 0xAA, 0xBB }, device.Clock.Flash.Skip(0x10040).Take(2).ToArray());
					// Back in its firmware, the clock answers on its normal product id again.
					Assert.False(device.Clock.BootloaderMode);
					// Connect runs only after flashing and succeeds once the clock has left
					// bootloader mode.
					Assert.True(session.Connect());
					Assert.Equal("5001E23F", session.GetConfiguration().SerialNumber);
				}
			}
			finally
			{
				File.Delete(file);
			}
		}
	}
}
