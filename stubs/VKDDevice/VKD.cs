// Stand-in for a VKD device (the handheld that holds cost codes and, on the model-2 device, collects sessions from
// time clocks), behind the USB HID stand-in: product id 0002 in normal mode, and after command 0x06 its bootloader
// (0008 for model 2, 0003 for model 1). It keeps what the host's Set commands write (configuration, clock, cost-code
// list, identifier, CGRAM, custom blocks, daylight-saving change points), the sessions the tester gives it, and the
// firmware memory that the bootloader writes; its firmware version is the first byte of the flashed image. Command
// bytes and reply layouts are those that garsaTra.VKD sends and reads; every reply starts with ACK (0x08).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using garsaTra.HIDStandIn;

namespace VKDDevice
{
	/// <summary>One session collected from a time clock: its header and its 11-byte touch records.</summary>
	public class Collection
	{
		public DateTime Date;
		public uint ClockSerialNumber;
		public byte ClockBatteryLevel;
		public DateTime ClockDate;
		public readonly List<byte[]> Records = new List<byte[]>();

		/// <summary>
		/// A touch of the keytab whose serial is given as the host shows it (hex: family code, the 6-byte id high byte
		/// first, its check code); the record carries the id low byte first, as the keytab sends it.
		/// </summary>
		public void AddTouch(DateTime time, string keytabSerialNumber)
		{
			byte[] record = new byte[VKD.RecordSize];
			BitConverter.GetBytes(VKD.ToPOSIX(time)).CopyTo(record, 0);
			record[4] = byte.Parse(keytabSerialNumber.Substring(0, 2), NumberStyles.HexNumber);
			for (int i = 0; i < 6; i++)
				record[10 - i] = byte.Parse(keytabSerialNumber.Substring(2 + i * 2, 2), NumberStyles.HexNumber);
			Records.Add(record);
		}
	}

	public class VKD : HIDDevice
	{
		public const byte ACK = 0x08;
		public const byte NAK = 0x00;
		public const int RecordSize = 11;
		public const string Product = "0002";

		private TimeSpan _clockOffset = TimeSpan.Zero;
		private byte[] _memory;
		private int _flashAddress = -1;
		private int _port, _bootloaderPort;

		public VKD()
			: base("1CC1")
		{
			FactoryReset();
			SerialNumber = 0x00C0FFEE;
			Model = 2;
			Firmware = 11;
			Battery = 200;
		}

		public uint SerialNumber;
		/// <summary>1: the plain model; 2: the model with the clock-side settings and sessions.</summary>
		public byte Model;
		public byte Firmware;
		public byte Battery;
		public byte Flags;
		public byte FamilyCode;
		public byte[] Back;
		public byte IdentifierTimer;
		public byte[] SecurityCode;
		public byte ShutdownDelay;
		public byte[] DateTimeFormat;
		public byte[] Identifier;
		public byte[] CGRAM;
		public byte[] DaylightSavingTime;
		public Dictionary<byte, byte[]> CustomBlocks;
		/// <summary>The cost-code list, each entry as the host sent it: 50 bytes of text, 6 of serial number, 1 of flags.</summary>
		public List<byte[]> Activities;
		public readonly List<Collection> Collections = new List<Collection>();
		public bool BootloaderMode { get; private set; }

		public string BootloaderProduct
		{
			get { return Model == 2 ? "0008" : "0003"; }
		}

		public DateTime Clock
		{
			get { return DateTime.Now + _clockOffset; }
			set { _clockOffset = value - DateTime.Now; }
		}

		/// <summary>Plugs the device in on the given ports (0: the HID_1CC1_xxxx setting, else a free one).</summary>
		public int Start(int port, int bootloaderPort)
		{
			_bootloaderPort = bootloaderPort;
			_port = Plug(Product, port);
			return _port;
		}

		public void FactoryReset()
		{
			Flags = 0;
			FamilyCode = 0;
			Back = new byte[16];
			IdentifierTimer = 0;
			SecurityCode = new byte[8];
			ShutdownDelay = 0;
			DateTimeFormat = new byte[20];
			Identifier = new byte[50];
			CGRAM = new byte[40];
			DaylightSavingTime = new byte[12];
			for (int i = 0; i < 12; i += 6)
				BitConverter.GetBytes(uint.MaxValue).CopyTo(DaylightSavingTime, i);
			CustomBlocks = new Dictionary<byte, byte[]>();
			Activities = new List<byte[]>();
		}

		public static uint ToPOSIX(DateTime time)
		{
			return (uint)(time - new DateTime(1970, 1, 1)).TotalSeconds;
		}

		protected override IEnumerable<byte[]> Answer(string product, byte[] report)
		{
			return BootloaderMode ? AnswerBootloader(report) : AnswerDevice(report);
		}

		private IEnumerable<byte[]> AnswerDevice(byte[] c)
		{
			switch (c[0])
			{
				case 0x01: // SetConfiguration
					Flags = c[1];
					FamilyCode = c[2];
					Back = Slice(c, 3, 16);
					Clock = new DateTime(1970, 1, 1).AddSeconds(BitConverter.ToUInt32(c, 19));
					IdentifierTimer = c[23];
					if (Model == 2)
					{
						SecurityCode = Slice(c, 24, 8);
						ShutdownDelay = c[32];
						DateTimeFormat = Slice(c, 33, 20);
					}
					return Reply();
				case 0x02: // GetConfiguration
					List<byte> config = new List<byte> { ACK, Flags, FamilyCode, Battery };
					config.AddRange(BitConverter.GetBytes((short)Activities.Count));
					config.Add(Firmware);
					config.Add(Model);
					config.AddRange(Back);
					config.AddRange(BitConverter.GetBytes(ToPOSIX(Clock)));
					config.AddRange(BitConverter.GetBytes(SerialNumber));
					config.Add(IdentifierTimer);
					if (Model == 2)
					{
						config.AddRange(SecurityCode);
						config.Add(ShutdownDelay);
						config.AddRange(DateTimeFormat);
						config.Add((byte)Collections.Count);
					}
					return new[] { config.ToArray() };
				case 0x03: // ClearActivities
					Activities.Clear();
					return Reply();
				case 0x04: // AddActivity
					Activities.Add(Slice(c, 1, 57));
					return Reply();
				case 0x05: // GetActivity
					short number = BitConverter.ToInt16(c, 1);
					return number >= 0 && number < Activities.Count ? Reply(Activities[number]) : new[] { new[] { NAK } };
				case 0x06: // restart into the bootloader, no reply
					Restart(true);
					return new byte[0][];
				case 0x09: // SetCGRAM
					CGRAM = Slice(c, 1, 40);
					return Reply();
				case 0x0A: // GetCGRAM
					return Reply(CGRAM);
				case 0x0B: // SetDeviceIdentifier
					Identifier = Slice(c, 1, 50);
					return Reply();
				case 0x0C: // GetDeviceIdentifier
					return Reply(Identifier);
				case 0x0D: // FactoryReset
					FactoryReset();
					return Reply();
				case 0x0E: // GetFirmwareVersion
					return Reply(new[] { Firmware });
				case 0x0F: // SetCustomConfiguration
					CustomBlocks[c[1]] = Slice(c, 2, 62);
					return Reply();
				case 0x10: // GetCustomConfiguration
					byte[] block;
					return Reply(CustomBlocks.TryGetValue(c[1], out block) ? block : new byte[62]);
				case 0x11: // GetCollectionHeader
					if (c[1] >= Collections.Count)
						return new[] { new[] { NAK } };
					Collection header = Collections[c[1]];
					return Reply(BitConverter.GetBytes(ToPOSIX(header.Date)), BitConverter.GetBytes((ushort)header.Records.Count),
						BitConverter.GetBytes(header.ClockSerialNumber), new[] { header.ClockBatteryLevel }, BitConverter.GetBytes(ToPOSIX(header.ClockDate)));
				case 0x12: // GetCollection: ACK, then the records and an empty one as a stream of 64-byte reports
					if (c[1] >= Collections.Count)
						return new[] { new[] { NAK } };
					return CollectionReports(Collections[c[1]]);
				case 0x13: // DeleteCollections
					Collections.Clear();
					return Reply();
				case 0x14: // SetDaylightSavingTime
					DaylightSavingTime = Slice(c, 1, 12);
					return Reply();
				case 0x15: // GetDaylightSavingTime
					return Reply(DaylightSavingTime);
				default:
					return new[] { new[] { NAK } };
			}
		}

		private IEnumerable<byte[]> CollectionReports(Collection collection)
		{
			List<byte> stream = new List<byte>();
			foreach (byte[] record in collection.Records)
				stream.AddRange(record);
			stream.AddRange(new byte[RecordSize]);
			yield return new[] { ACK };
			for (int offset = 0; offset < stream.Count; offset += HIDPorts.ReportLength - 1)
				yield return stream.Skip(offset).Take(HIDPorts.ReportLength - 1).ToArray();
		}

		/// <summary>The bootloader: verify (EA), erase (E6 FF), address (E3 a2 a1 a0) then a 64-byte block, end (E6 AA), restart (ED).</summary>
		private IEnumerable<byte[]> AnswerBootloader(byte[] c)
		{
			if (_flashAddress >= 0)
			{
				Array.Copy(c, 0, _memory, _flashAddress, Math.Min(64, _memory.Length - _flashAddress));
				_flashAddress = -1;
				return new[] { new byte[] { 0xE4 } };
			}
			switch (c[0])
			{
				case 0xEA:
					return new[] { new byte[] { 0xEB } };
				case 0xE6:
					if (c[1] == 0xFF)
						_memory = Enumerable.Repeat((byte)0xFF, 64 * 32 * 64).ToArray();
					return new[] { new byte[] { 0xE4 } };
				case 0xE3:
					_flashAddress = (c[1] << 16) | (c[2] << 8) | c[3];
					return new[] { new byte[] { 0xE4 } };
				case 0xED: // restart into the new firmware, no reply
					if (_memory != null && _memory[0] != 0xFF)
						Firmware = _memory[0];
					Restart(false);
					return new byte[0][];
				default:
					return new[] { new[] { NAK } };
			}
		}

		/// <summary>A restart re-enumerates the device under the other product id.</summary>
		private void Restart(bool bootloader)
		{
			BootloaderMode = bootloader;
			Unplug(bootloader ? Product : BootloaderProduct);
			Plug(bootloader ? BootloaderProduct : Product, bootloader ? _bootloaderPort : _port);
		}

		private static IEnumerable<byte[]> Reply(params byte[][] parts)
		{
			List<byte> reply = new List<byte> { ACK };
			foreach (byte[] part in parts)
				reply.AddRange(part);
			return new[] { reply.ToArray() };
		}

		private static byte[] Slice(byte[] buffer, int offset, int length)
		{
			byte[] slice = new byte[length];
			Array.Copy(buffer, offset, slice, 0, Math.Max(0, Math.Min(length, buffer.Length - offset)));
			return slice;
		}
	}
}
