/*
 * Tests the job clock command classes by feeding them raw reply bytes and checking the parsed
 * fields, and by checking the bytes some commands send. Record builds the 11-byte download records
 * used by the download tests. Other tests lay out configuration, daylight saving and authenticate
 * replies byte by byte, each starting with ACK. Further tests check serial validation when
 * discovered clocks are listed, and check that the Bluetooth link fails without a supported radio.
 */
using System;
using System.Linq;
using garsaTra.CF.Communication;
using garsaTra.CF.Communication.JobClock;
using garsaTra.CF.Communication.JobClock.Bluetooth;
using Xunit;
using CF = garsaTra.CF.JobClock;

namespace MobileComm.Tests
{
	public class JobClockTests
	{
		/// <summary>
		/// First byte of a successful reply; the configuration test shows that any other first byte
		/// makes Receive throw ACKNotReceivedException.
		/// </summary>
		private const byte ACK = 0x06;

		/// <summary>An 11-byte record: POSIX time, family code, six button bytes in ROM order.</summary>
		private static byte[] Record(uint time, byte family, params byte[] button)
		{
			byte[] record = new byte[11];
			// BitConverter writes the time in the machine's byte order, which is little-endian on
			// the usual platforms.
			BitConverter.GetBytes(time).CopyTo(record, 0);
			record[4] = family;
			// Button bytes start at offset 5, so six of them fill offsets 5 to 10.
			button.CopyTo(record, 5);
			return record;
		}

		[Fact]
		public void DownloadedRecordGivesKeytabSerialWithCrc()
		{
			// Maxim AN27 ROM 02 1C B8 01 00 00 00, CRC A2.
			GetUncollectedData command = new GetUncollectedData();
			// 1262304000 seconds after the Unix epoch is the first moment of 2010, which the
			// expected DateTime matches.
			int rc = command.Receive(Record(1262304000, 0x02, 0x1C, 0xB8, 0x01, 0x00, 0x00, 0x00));

			TimeRecord record = command.TimeRecords.Single();
			Assert.Equal(0, rc);
			// The serial is the family byte 02, then the six button bytes reversed (00 00 00 01 B8
			// 1C), then the CRC byte A2, all as upper-case hex.
			Assert.Equal("0200000001B81CA2", record.KeytabSerialNumber);
			Assert.Equal(new DateTime(2010, 1, 1), record.DateTime);
			Assert.Equal(TouchSpecialEvent.None, record.SpecialEvent);
		}

		[Fact]
		public void EmptySlotEndsDownloadAndSpecialEventsAreNotCountedAsTouches()
		{
			// A null constructor argument is enough here because only Receive is called.
			ResumeDownload command = new ResumeDownload(null);
			command.Receive(Record(100, 0x01, 1, 2, 3, 4, 5, 6));
			Assert.True(command.MoreRecords);
			// Button ID ending in FE: a special record, code 03 (Bluetooth started) before the marker.
			command.Receive(Record(200, 0x01, 0x10, 0x20, 0x30, 0x40, 0x03, 0xFE));
			// A record with family 0x00 marks an empty slot: Receive returns -1 and MoreRecords
			// turns false.
			Assert.Equal(-1, command.Receive(Record(300, 0x00, 9, 9, 9, 9, 9, 9)));

			Assert.False(command.MoreRecords);
			// Both records are stored, but TimeRecordCount counts only the ordinary touch and
			// leaves out the special event.
			Assert.Equal(2, command.TimeRecords.Count);
			Assert.Equal(1, command.TimeRecords.TimeRecordCount);
			TimeRecord special = command.TimeRecords.Last();
			Assert.Equal(TouchSpecialEvent.Bluetooth, special.SpecialEvent);
			Assert.Equal(TouchSpecialEvent.Bluetooth, SpecialEvent.IsSpecialEvent(special.KeytabSerialNumber));
			Assert.Equal("Bluetooth Started", SpecialEvent.GetDescription(special.SpecialEvent));
		}

		[Fact]
		public void ClearedTimeRecordsCountTouchesFromZero()
		{
			TimeRecords records = new TimeRecords();
			records.Add(Record(100, 0x01, 1, 2, 3, 4, 5, 6));
			// Clear must also reset TimeRecordCount; without that reset the count would be 2.
			records.Clear();
			records.Add(Record(200, 0x01, 1, 2, 3, 4, 5, 7));

			Assert.Equal(1, records.TimeRecordCount);
		}

		[Theory]
		[InlineData("0200000001B81CA2", TouchSpecialEvent.None)]
		[InlineData("not hex", TouchSpecialEvent.None)]
		[InlineData("01FE07AABBCCDD12", TouchSpecialEvent.ClockReset)]
		public void SerialNumberIsReadForSpecialEvent(string serial, TouchSpecialEvent expected)
		{
			Assert.Equal(expected, SpecialEvent.IsSpecialEvent(serial));
		}

		[Fact]
		public void ConfigurationReplyIsParsedWithSignedOffsetAndUnsignedRange()
		{
			byte[] reply = new byte[40];
			reply[0] = ACK;
			reply[1] = 1;                                         // IrDA
			reply[3] = 7;                                         // touch hold time
			// Seven 0xFF bytes at offsets 12 to 18 give 0xFFFFFFFFFFFFFF, which shows that
			// KeytabStopRange is read unsigned over seven bytes.
			new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF }.CopyTo(reply, 12);  // stop range, 56 one bits
			reply[19] = (byte)DeviceConfiguration2.UseUTC;
			// Read little-endian, F0 F1 FF is 0xFFF1F0, and as a signed 24-bit value that is
			// 0xFFF1F0 - 0x1000000 = -3600.
			new byte[] { 0xF0, 0xF1, 0xFF }.CopyTo(reply, 24);   // UTC offset -3600
			BitConverter.GetBytes((ushort)3600).CopyTo(reply, 27);
			System.Text.Encoding.ASCII.GetBytes("1234").CopyTo(reply, 35);
			reply[39] = 30;

			GetConfiguration2 configuration = new GetConfiguration2();
			// Receive returns the number of bytes consumed, which is all 40 here.
			Assert.Equal(40, configuration.Receive(reply));
			Assert.True(configuration.IrDA);
			Assert.False(configuration.Bluetooth);
			Assert.Equal(7, configuration.TouchHoldTime);
			Assert.Equal(0xFFFFFFFFFFFFFFUL, configuration.KeytabStopRange);
			Assert.Equal(DeviceConfiguration2.UseUTC, configuration.Configuration);
			Assert.Equal(-3600, configuration.UTCOffset);
			Assert.Equal(3600, configuration.DSTOffset);
			Assert.Equal("1234", configuration.PIN);
			Assert.Equal(30, configuration.BluetoothTimeout);

			reply[0] = 0x15;
			Assert.Throws<garsaTra.CF.Communication.JobClock.ACKNotReceivedException>(() => configuration.Receive(reply));
		}

		[Fact]
		public void DaylightSavingReadBackIsWrittenUnchanged()
		{
			byte[] reply = new byte[13];
			reply[0] = ACK;
			// uint.MaxValue in the forward slot marks the forward change as disabled, while the
			// backward slot holds a real time and so is enabled.
			BitConverter.GetBytes(uint.MaxValue).CopyTo(reply, 1);      // forward disabled
			BitConverter.GetBytes((ushort)60).CopyTo(reply, 5);
			BitConverter.GetBytes(1288486800u).CopyTo(reply, 7);        // 2010-10-31 01:00
			BitConverter.GetBytes((ushort)60).CopyTo(reply, 11);

			GetDaylightSavingTime read = new GetDaylightSavingTime();
			read.Receive(reply);
			Assert.False(read.ForwardTimeEnabled);
			Assert.True(read.BackwardTimeEnabled);

			// The read command converts to a SetDaylightSavingTime whose Send output starts with
			// command byte 0x0F and then repeats the 12 payload bytes that were read.
			CF.SetDaylightSavingTime write = read;
			Assert.False(write.ForwardTimeEnabled);
			byte[] sent = write.Send();
			Assert.Equal(0x0F, sent[0]);
			Assert.Equal(reply.Skip(1), sent.Skip(1));
		}

		[Fact]
		public void AuthenticateReplyGivesStatusClockBatteryAndRecords()
		{
			CF.Authenticate authenticate = new CF.Authenticate("ABCDEFGH");
			// Send puts a zero byte before the eight ASCII characters of the key.
			Assert.Equal(new byte[] { 0, 0x41, 0x42, 0x43, 0x44, 0x45, 0x46, 0x47, 0x48 }, authenticate.Send());

			byte[] reply = new byte[9];
			reply[0] = ACK;
			reply[1] = (byte)(DeviceStatus.Authenticated | DeviceStatus.ClockReset);
			BitConverter.GetBytes(1262304000u).CopyTo(reply, 2);
			// Battery byte 204 is expected to read as 2.96 volts, formatted with two decimals in
			// the current culture.
			reply[6] = 204;
			// As a little-endian short, 513 occupies offsets 7 and 8 as the bytes 01 02.
			BitConverter.GetBytes((short)513).CopyTo(reply, 7);
			authenticate.Receive(reply);

			Assert.Equal(DeviceStatus.Authenticated | DeviceStatus.ClockReset, authenticate.Status);
			Assert.Equal(new DateTime(2010, 1, 1), authenticate.DateTime);
			Assert.Equal((2.96).ToString("F2"), authenticate.BatteryVoltage);
			Assert.Equal(513, authenticate.Records);
		}

		[Theory]
		[InlineData("5001E23F", true)]
		[InlineData("5001E23E", false)]
		[InlineData("7001E23F", false)]
		[InlineData("55000002", true)]
		[InlineData("5001E23", false)]
		public void DiscoveredClockIsListedOnlyWithValidSerial(string serial, bool listed)
		{
			// Add returns whether the serial was listed: the seven-digit serial and the variants
			// ending in 3E or starting with 70 are refused, and adding the same serial again
			// returns false even after a valid first add.
			JobClocks clocks = new JobClocks();
			Assert.Equal(listed, clocks.Add(serial, 42));
			Assert.False(clocks.Add(serial, 43));
			Assert.Equal(listed ? 1 : 0, clocks.Count);
		}

		[Fact]
		public void BluetoothWithoutRadioDoesNotConnectAndRefusesWrites()
		{
			using (garsaTra.CF.Communication.Bluetooth link = new garsaTra.CF.Communication.Bluetooth())
			{
				// With no supported radio, Connect returns false and leaves the link unpaired, and
				// Write throws NoConnectionException instead of sending.
				Assert.False(garsaTra.CF.Communication.Bluetooth.SupportedRadio);
				Assert.False(link.Connect(0x0010600A1B2CL, "1234"));
				Assert.False(link.Paired);
				Assert.Throws<NoConnectionException>(() => link.Write(new byte[] { 4 }));
			}
		}
	}
}
