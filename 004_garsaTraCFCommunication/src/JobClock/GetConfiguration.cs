using System;

namespace garsaTra.CF.Communication.JobClock
{
	/// <summary>
	/// Reads the basic settings with command 3; the reply holds a 4-byte device ID, then stutter
	/// touch, low battery, configuration, firmware, model and hardware bytes.
	/// </summary>
	public class GetConfiguration : Command
	{
		private byte _stutterTouch = 0;
		private byte _lowBattery = 0;
		private DeviceConfiguration _configuration = DeviceConfiguration.NotConfigured;

		public GetConfiguration()
			: base(10, "Getting Configuration")
		{
		}

		public byte StutterTouchTimeout
		{
			get { return _stutterTouch; }
		}

		public byte LowBatteryThreshold
		{
			get { return _lowBattery; }
		}

		public DeviceConfiguration Configuration
		{
			get { return _configuration; }
		}

		public override byte[] Send()
		{
			return new byte[] { (byte)Commands.GetConfiguration };
		}

		public override int Receive(byte[] buffer)
		{
			int count = base.Receive(buffer);
			// The device ID is skipped; only the settings are read.
			count += 4;
			_stutterTouch = buffer[count++];
			_lowBattery = buffer[count++];
			_configuration = (DeviceConfiguration)buffer[count++];
			// Firmware, model and hardware bytes follow.
			count += 3;
			return count;
		}
	}
}
