// Stand-in for a JobClock time clock (the device itself): its clock, configuration, daylight-saving change points,
// custom blocks, punch records and firmware memory, and the answers to the host's commands. The command bytes and
// reply layouts are those that garsaTra.Communication sends and reads; the device keeps what Set commands write.
// Transports: JobClockHID (USB HID stand-in) and JobClockBluetooth (serial-port profile over the Bluetooth stand-in).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace JobClockDevice
{
	public class Punch
	{
		public uint Time;
		public byte FamilyCode;
		public byte[] ButtonID;
		public bool Collected;

		public DateTime DateTime
		{
			get { return JobClock.FromPOSIX(Time); }
		}

		public byte[] ToRecord()
		{
			byte[] record = new byte[JobClock.RecordSize];
			BitConverter.GetBytes(Time).CopyTo(record, 0);
			record[4] = FamilyCode;
			ButtonID.CopyTo(record, 5);
			return record;
		}
	}

	public class JobClock
	{
		public const byte ACK = 0x06;
		public const byte NAK = 0x15;
		public const int RecordSize = 11;
		public const uint DSTDisabled = uint.MaxValue;

		private TimeSpan _clockOffset = TimeSpan.Zero;
		private short _downloadSize;
		private IEnumerator<Punch> _download;
		private readonly List<Punch> _delivered = new List<Punch>();
		private int _flashAddress = -1;
		private bool? _restart;

		public JobClock()
		{
			FactoryDefaults();
			DeviceID = 0x5001E23F;
			Firmware = 12;
			Model = 2;
			Hardware = 3;
			Voltage = 200;
		}

		// Identity and configuration (GetConfiguration / SetConfiguration).
		public uint DeviceID { get; set; }
		public byte Firmware { get; set; }
		public byte Model { get; set; }
		public byte Hardware { get; set; }
		public byte Voltage { get; set; }
		public byte[] SecurityCode { get; set; }
		public byte StutterTouch { get; set; }
		public byte LowBattery { get; set; }
		public byte Configuration { get; set; }

		/// <summary>The 31 bytes that SetConfiguration2 writes (IrDA, Bluetooth, ... PIN, Bluetooth timeout).</summary>
		public byte[] Configuration2 { get; set; }
		public uint LastWWVBSync { get; set; }
		public uint TouchCount { get; set; }

		// Daylight-saving change points (POSIX seconds, DSTDisabled when off) and their deltas.
		public uint ForwardTime { get; set; }
		public ushort ForwardDelta { get; set; }
		public uint BackwardTime { get; set; }
		public ushort BackwardDelta { get; set; }

		public byte[] BluetoothAddress { get; set; }
		public byte[] BluetoothDeviceClass { get; set; }
		public bool iButtonLocked { get; set; }
		public bool Asleep { get; set; }
		public Dictionary<byte, byte[]> CustomBlocks { get; private set; }
		public List<Punch> Punches { get; private set; }
		public List<byte[]> TonesPlayed { get; private set; }

		/// <summary>Firmware memory as the bootloader wrote it (0xFF where erased).</summary>
		public byte[] Flash { get; private set; }
		public bool BootloaderMode { get; private set; }

		/// <summary>Raised when the device restarts into its bootloader (true) or back into its firmware (false).</summary>
		public event Action<bool> ModeChanged;

		public string SerialNumber
		{
			get { return DeviceID.ToString("X8"); }
		}

		public DateTime Clock
		{
			get { return DateTime.Now + _clockOffset; }
			set { _clockOffset = value - DateTime.Now; }
		}

		public void SetSecurityCode(string code)
		{
			SecurityCode = new byte[8];
			Encoding.ASCII.GetBytes(code, 0, Math.Min(code.Length, 8), SecurityCode, 0);
		}

		/// <summary>A punch as the clock records a keytab touch: keytab serial as 16 hex digits (family, six id bytes, CRC).</summary>
		public Punch AddPunch(DateTime time, string keytabSerialNumber)
		{
			byte[] id = new byte[6];
			for (int i = 1; i <= 6; i++)
				id[6 - i] = Convert.ToByte(keytabSerialNumber.Substring(i * 2, 2), 16);
			Punch punch = new Punch { Time = ToPOSIX(time), FamilyCode = Convert.ToByte(keytabSerialNumber.Substring(0, 2), 16), ButtonID = id };
			Punches.Add(punch);
			return punch;
		}

		/// <summary>Reads punches from lines of "date/time TAB keytab serial" (the host's keytab import format).</summary>
		public void AddPunches(string file)
		{
			foreach (string line in File.ReadAllLines(file))
			{
				string[] split = line.Trim().Split('\t');
				if (split.Length == 2)
					AddPunch(DateTime.Parse(split[0], CultureInfo.InvariantCulture), split[1]);
			}
		}

		public void FactoryDefaults()
		{
			SecurityCode = new byte[8];
			StutterTouch = 5;
			LowBattery = 100;
			Configuration = 0x0F;
			Configuration2 = new byte[31];
			Configuration2[1] = 1;
			Encoding.ASCII.GetBytes("5811").CopyTo(Configuration2, 26);
			ForwardTime = DSTDisabled;
			BackwardTime = DSTDisabled;
			ForwardDelta = 0;
			BackwardDelta = 0;
			BluetoothAddress = new byte[6];
			BluetoothDeviceClass = new byte[3];
			CustomBlocks = CustomBlocks ?? new Dictionary<byte, byte[]>();
			CustomBlocks.Clear();
			Punches = Punches ?? new List<Punch>();
			TonesPlayed = TonesPlayed ?? new List<byte[]>();
			Flash = Flash ?? Enumerable.Repeat((byte)0xFF, 0x20000).ToArray();
		}

		/// <summary>
		/// The length of the command that starts with this opcode, for links that carry a byte stream; 0 for an
		/// unknown opcode. PlayTones is 2 bytes plus 4 per tone (the second byte).
		/// </summary>
		public static int CommandLength(byte opcode, byte second)
		{
			switch (opcode)
			{
				case 0x00: return 9;
				case 0x01: return 5;
				case 0x02: return 12;
				case 0x06: return 9;
				case 0x09: return 32;
				case 0x0D: return 3;
				case 0x0F: return 13;
				case 0x13: return 64;
				case 0x14: case 0x15: return 2;
				case 0x16: return 7;
				case 0x17: return 4;
				case 0x19: return 12;
				case 0x1A: return 2 + second * 4;
				case 0x03: case 0x04: case 0x05: case 0x07: case 0x0A: case 0x0B: case 0x0C: case 0x0E: case 0x10: case 0x18:
					return 1;
				default: return 0;
			}
		}

		/// <summary>
		/// Answers one command. Each reply is one message: a link that carries reports sends each message in
		/// reports of its own; a byte stream sends them one after another. A restart (into the bootloader or back)
		/// happens once the replies have been taken.
		/// </summary>
		public IEnumerable<byte[]> Answer(byte[] command)
		{
			_restart = null;
			foreach (byte[] reply in BootloaderMode ? AnswerBootloader(command) : AnswerFirmware(command))
				yield return reply;
			if (_restart.HasValue)
			{
				BootloaderMode = _restart.Value;
				Action<bool> handler = ModeChanged;
				if (handler != null)
					handler(BootloaderMode);
			}
		}

		private List<byte[]> AnswerFirmware(byte[] command)
		{
			Asleep = false;
			List<byte[]> replies = new List<byte[]>();
			switch (command[0])
			{
				case 0x00: // Authenticate: status, clock, voltage, uncollected record count
					bool authenticated = command.Skip(1).Take(8).SequenceEqual(SecurityCode);
					replies.Add(Reply(new byte[] { (byte)(authenticated ? 0x01 : 0x00) }, BitConverter.GetBytes(ToPOSIX(Clock)),
						new byte[] { Voltage }, BitConverter.GetBytes((short)Punches.Count(p => !p.Collected))));
					break;
				case 0x01: // SetTime
					Clock = FromPOSIX(BitConverter.ToUInt32(command, 1));
					replies.Add(Reply());
					break;
				case 0x02: // SetConfiguration
					SecurityCode = command.Skip(1).Take(8).ToArray();
					StutterTouch = command[9];
					LowBattery = command[10];
					Configuration = command[11];
					replies.Add(Reply());
					break;
				case 0x03: // GetConfiguration
					replies.Add(Reply(BitConverter.GetBytes(DeviceID), new byte[] { StutterTouch, LowBattery, Configuration, Firmware, Model, Hardware }));
					break;
				case 0x04: // GetUncollectedData
					replies.Add(Reply());
					replies.Add(StartDownload(Punches.Where(p => !p.Collected)));
					break;
				case 0x05: // MarkDataCollected: the records that the last download delivered
					_delivered.ForEach(p => p.Collected = true);
					_delivered.Clear();
					replies.Add(Reply());
					break;
				case 0x06: // GetSpecificData: records from start to end, collected or not
					uint start = BitConverter.ToUInt32(command, 1), end = BitConverter.ToUInt32(command, 5);
					replies.Add(Reply());
					replies.Add(StartDownload(Punches.Where(p => p.Time >= start && p.Time <= end)));
					break;
				case 0x07: // SetSleepState: no reply
					Asleep = true;
					break;
				case 0x09: // SetConfiguration2
					Configuration2 = command.Skip(1).Take(31).ToArray();
					replies.Add(Reply());
					break;
				case 0x0A: // GetConfiguration2
					byte[] c = Configuration2;
					replies.Add(Reply(c.Take(19).ToArray(), BitConverter.GetBytes(LastWWVBSync), c.Skip(19).Take(5).ToArray(),
						BitConverter.GetBytes(TouchCount), c.Skip(24).Take(7).ToArray()));
					break;
				case 0x0B: // FactoryDefaults
					FactoryDefaults();
					replies.Add(Reply());
					break;
				case 0x0C: // Bootloader: acknowledged with 0x08, then the device restarts into its bootloader
					replies.Add(new byte[] { 0x08 });
					SetMode(true);
					break;
				case 0x0D: // SetDownloadSize
					_downloadSize = BitConverter.ToInt16(command, 1);
					replies.Add(Reply());
					break;
				case 0x0E: // ResumeDownload: the next batch, no ACK
					replies.Add(NextBatch());
					break;
				case 0x0F: // SetDaylightSavingTime
					ForwardTime = BitConverter.ToUInt32(command, 1);
					ForwardDelta = BitConverter.ToUInt16(command, 5);
					BackwardTime = BitConverter.ToUInt32(command, 7);
					BackwardDelta = BitConverter.ToUInt16(command, 11);
					replies.Add(Reply());
					break;
				case 0x10: // GetDaylightSavingTime
					replies.Add(Reply(BitConverter.GetBytes(ForwardTime), BitConverter.GetBytes(ForwardDelta),
						BitConverter.GetBytes(BackwardTime), BitConverter.GetBytes(BackwardDelta)));
					break;
				case 0x13: // SetCustomConfiguration
					CustomBlocks[command[1]] = command.Skip(2).Take(62).ToArray();
					replies.Add(Reply());
					break;
				case 0x14: // GetCustomConfiguration
					byte[] block;
					replies.Add(Reply(CustomBlocks.TryGetValue(command[1], out block) ? block : new byte[62]));
					break;
				case 0x15: // LockiButton: answers the new state
					iButtonLocked = command[1] != 0;
					replies.Add(Reply(new byte[] { command[1] }));
					break;
				case 0x16: // SetBluetoothAddress
					BluetoothAddress = command.Skip(1).Take(6).ToArray();
					replies.Add(Reply());
					break;
				case 0x17: // SetBluetoothDeviceClass
					BluetoothDeviceClass = command.Skip(1).Take(3).ToArray();
					replies.Add(Reply());
					break;
				case 0x18: // GetBluetoothDeviceClass
					replies.Add(Reply(BluetoothDeviceClass));
					break;
				case 0x19: // AddKeytabTouch: recorded as a punch
					Punches.Add(new Punch { Time = BitConverter.ToUInt32(command, 1), FamilyCode = command[5], ButtonID = command.Skip(6).Take(6).ToArray() });
					TouchCount++;
					replies.Add(Reply());
					break;
				case 0x1A: // PlayTones
					TonesPlayed.Add(command.Take(2 + command[1] * 4).ToArray());
					replies.Add(Reply());
					break;
				default:
					replies.Add(new byte[] { NAK });
					break;
			}
			return replies;
		}

		/// <summary>
		/// The bootloader: 0xEA answers 0xEB; E6 FF erases (0xE4); E3 a2 a1 a0 sets the address of the next 64-byte
		/// block (0xE4), which is then written (0xE4); E6 AA answers 0xE4; ED restarts into the firmware, no reply.
		/// </summary>
		private List<byte[]> AnswerBootloader(byte[] command)
		{
			List<byte[]> replies = new List<byte[]>();
			if (_flashAddress >= 0)
			{
				Array.Copy(command, 0, Flash, _flashAddress, Math.Min(64, Flash.Length - _flashAddress));
				_flashAddress = -1;
				replies.Add(new byte[] { 0xE4 });
			}
			else if (command[0] == 0xEA)
				replies.Add(new byte[] { 0xEB });
			else if (command[0] == 0xE6 && command[1] == 0xFF)
			{
				for (int i = 0; i < Flash.Length; i++)
					Flash[i] = 0xFF;
				replies.Add(new byte[] { 0xE4 });
			}
			else if (command[0] == 0xE6)
				replies.Add(new byte[] { 0xE4 });
			else if (command[0] == 0xE3)
			{
				int address = (command[1] << 16) | (command[2] << 8) | command[3];
				if (address + 64 <= Flash.Length)
					_flashAddress = address;
				replies.Add(new byte[] { (byte)(_flashAddress >= 0 ? 0xE4 : NAK) });
			}
			else if (command[0] == 0xED)
				SetMode(false);
			else
				replies.Add(new byte[] { NAK });
			return replies;
		}

		private void SetMode(bool bootloader)
		{
			_restart = bootloader;
		}

		private byte[] StartDownload(IEnumerable<Punch> punches)
		{
			_delivered.Clear();
			_download = punches.ToList().GetEnumerator();
			return NextBatch();
		}

		/// <summary>
		/// Up to the download size (0: all) of the pending records; when fewer than that are left, an empty record
		/// (family code 0) ends the download.
		/// </summary>
		private byte[] NextBatch()
		{
			List<byte> batch = new List<byte>();
			int count = 0;
			while ((_downloadSize <= 0 || count < _downloadSize) && _download != null && _download.MoveNext())
			{
				batch.AddRange(_download.Current.ToRecord());
				_delivered.Add(_download.Current);
				count++;
			}
			if (_downloadSize <= 0 || count < _downloadSize)
			{
				batch.AddRange(new byte[RecordSize]);
				_download = null;
			}
			return batch.ToArray();
		}

		private static byte[] Reply(params byte[][] parts)
		{
			List<byte> reply = new List<byte> { ACK };
			foreach (byte[] part in parts)
				reply.AddRange(part);
			return reply.ToArray();
		}

		public static uint ToPOSIX(DateTime time)
		{
			return Convert.ToUInt32((time - new DateTime(1970, 1, 1)).TotalSeconds);
		}

		public static DateTime FromPOSIX(uint seconds)
		{
			return new DateTime(1970, 1, 1).AddSeconds(seconds);
		}
	}
}
