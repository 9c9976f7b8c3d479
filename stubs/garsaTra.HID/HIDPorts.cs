// Stand-in for the USB bus that 013's garsaTra.HID opened devices on: where a device stand-in listens.
//
// Port scheme: the device with vendor id V and product id P (hex text, as the callers write them, e.g. "1CC1",
// "0009") is reached on 127.0.0.1 at the TCP port named by the environment variable HID_V_P (upper case, e.g.
// HID_1CC1_0009=47009) or, when that is not set, by the appSetting of the same name in the program's .config.
// With neither, or with nothing listening there, no such device is plugged in.
//
// Each HID report travels as one frame of ReportLength bytes: byte 0 the report id, then 64 payload bytes
// (zero-padded). The host writes output reports, the device writes input reports, in the same framing.
using System;
using System.Configuration;
using System.Globalization;

namespace garsaTra.HIDStandIn
{
	public static class HIDPorts
	{
		/// <summary>Report id byte plus 64 bytes of payload, as on the devices' full-speed HID endpoints.</summary>
		public const int ReportLength = 65;

		public static string SettingName(string vendor, string product)
		{
			return string.Format("HID_{0}_{1}", vendor.ToUpperInvariant(), product.ToUpperInvariant());
		}

		/// <summary>The port for this device, or 0 when no setting names one.</summary>
		public static int Find(string vendor, string product)
		{
			string name = SettingName(vendor, product);
			string value = Environment.GetEnvironmentVariable(name);
			if (string.IsNullOrEmpty(value))
				value = ConfigurationManager.AppSettings[name];
			int port;
			if (!string.IsNullOrEmpty(value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out port))
				return port;
			return 0;
		}

		/// <summary>A frame holding the report id and the payload, cut or zero-padded to 64 bytes.</summary>
		public static byte[] Frame(int reportId, byte[] payload)
		{
			byte[] frame = new byte[ReportLength];
			frame[0] = (byte)reportId;
			if (payload != null)
				Array.Copy(payload, 0, frame, 1, Math.Min(payload.Length, ReportLength - 1));
			return frame;
		}
	}
}
