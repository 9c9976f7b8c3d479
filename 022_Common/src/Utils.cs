/*
 * Static helpers used across the program. They check a hex keytab serial, copy a WPF resource into
 * a byte array, format versions, read daylight-saving settings from an XML packet, and sleep
 * without throwing. They also build a device XML element from WMI, DNS and environment data.
 * CreateInstallId and DecodeInstallId are a matched pair: the first interleaves time and random
 * bytes and encodes them with ZBase32Encoder into a dashed lowercase id, and the second reverses
 * those steps.
 */
using System;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows;
using System.Xml;

namespace Common
{
	public static class Utils
	{
		// returns true iff special keytab (not a batch keytab)
		public static bool KeytabIsSpecialEvent(string keytabSerialNumber)
		{
			// The high-order two bytes show us if it is a batch or special event keytab.  high-order == 0xFE indicates special.  If it's special,
			// then the low-order two bytes indicate how it works, so we should treat it like a normal keytab.
			// It should work just like a normal keytab.
			try
			{
				// Parses the serial as hex into a UInt64. BitConverter returns the bytes in
				// machine order. Text that is not hex, or is too large for 64 bits, throws and is
				// treated as not special.
				byte[] array = BitConverter.GetBytes(Convert.ToUInt64(keytabSerialNumber, 16));
				if (array.Length == 8 && array[6] == 0xFE && array[5] != 0)
					return true;
			}
			catch { }
			return false;
		}
		
		public static byte[] ResourceImageAsBytes(String path)
		{
			Application app = Application.Current;
			System.Windows.Resources.StreamResourceInfo sri =
			    Application.GetResourceStream(new System.Uri(path, System.UriKind.Absolute));
			MemoryStream ms = new MemoryStream();
			int size = 1024;
			byte[] bytes = new byte[size];
			int numBytes = 0;
			
			// Copies the resource stream in 1 KB chunks until Read returns 0. ToArray still works
			// after the MemoryStream is closed. The path must be an absolute URI.
			while ((numBytes = sri.Stream.Read(bytes, 0, size)) > 0)
				ms.Write(bytes, 0, numBytes);
			ms.Close();
			sri.Stream.Close();
			
			return ms.ToArray();
		}
		
		public static string FormatNiceVersion(Version v)
		{
			return String.Format("{0}.{1} ({2}.{3})", v.Major, v.Minor, v.Build, v.Revision);
		}
		
		/// <summary>
		/// Returns false with default outputs when the daylightSavingsTime node is missing. A parse
		/// error also returns false, but any outputs assigned before it keep their parsed values.
		/// </summary>
		public static bool ExtractDaylightSavingsSettings(XmlDocument doc, out bool isOn, out DateTime startDate, out DateTime stopDate, out int delta)
		{
			isOn = false;
			startDate = DateTime.MinValue;
			stopDate = DateTime.MinValue;
			delta = 0;
			
			try
			{
				XmlNode DSTnode = doc.SelectSingleNode("/jobClockNET/packet/daylightSavingsTime");
				if (DSTnode == null)
					return false; // unrecognized file
				
				startDate = Convert.ToDateTime(DSTnode.SelectSingleNode("start").InnerText);
				stopDate = Convert.ToDateTime(DSTnode.SelectSingleNode("end").InnerText);
				delta = Convert.ToInt32(DSTnode.SelectSingleNode("delta").InnerText);
				// An explicit follow element decides isOn and is parsed without regard to case.
				XmlNode follow = DSTnode.SelectSingleNode("follow");
				if (follow != null)
					isOn = Convert.ToBoolean(follow.InnerText);
				else
				{
					// Check sites for "followsDST" attribute.  If any have it, we set the
					// isOn to true
					XmlNodeList sites = doc.SelectNodes("/jobClockNET/packet/sites/site");
					foreach (XmlElement site in sites)
					{
						// This comparison is exact, so "True" on a site attribute does not count.
						if (site.HasAttribute("followsDST") && site.Attributes["followsDST"].Value == "true")
						{
							isOn = true;
							break;
						}
					}
				}
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
		
		// Makes a thread go to sleep for the specified milliseconds.
		public static void Sleep(int milliseconds)
		{
			// Swallows exceptions such as ThreadInterruptedException, so an interrupted sleep just
			// returns early.
			try
			{
				Thread.Sleep(milliseconds);
			}
			catch (Exception)
			{
			}
		}
  
		public static XmlElement AddElement(XmlDocument doc, XmlElement parentElement, String name, String value)
		{
			var element = doc.CreateElement(name);
			element.InnerText = value;
			parentElement.AppendChild(element);
			return element;
		}
		
		static string FindHostModel()
		{
			try
			{
				// Returns the trimmed model from the first Win32_ComputerSystem row. No rows or
				// any WMI error gives "Unknown".
				using (var mos = new ManagementObjectSearcher("SELECT * FROM Win32_ComputerSystem"))
				{
					foreach (ManagementObject managementObject in mos.Get())
					{
						return managementObject["model"].ToString().Trim();
					}
				}
			}
			catch (Exception)
			{
			}
			return "Unknown";
		}
		private static string FindIpAddress()
		{
			try
            {
                // Old code didn't handle multiple network cards properly - this is not perfect yet, but better!
				var hostName = Dns.GetHostName();
				var isb = new StringBuilder();
                // Builds a comma-separated list of the addresses without a colon, which are the
                // IPv4 ones. If none exist, it falls back to the first address. An empty list or a
                // DNS failure ends in the catch and gives "Unknown".
                int count = Dns.GetHostEntry(hostName).AddressList.GetLength(0);
				for (int i = 0; i < count; ++i)
                {
                    if (!Dns.GetHostEntry(hostName).AddressList[i].ToString().Contains(":")) // ignore ipv6 addresses
                        isb.AppendFormat("{0}{1}", (isb.Length > 0) ? "," : "", Dns.GetHostEntry(hostName).AddressList[i]);
                }
                if (isb.Length == 0)
                    return Dns.GetHostEntry(hostName).AddressList[0].ToString();
				return isb.ToString().Trim();
			}
			catch (Exception)
			{
				return "Unknown";
			}
		}
		/// <summary>
		/// The element is created by doc but not appended; the caller must attach it. Its
		/// currentDate is UTC, and its resolution is the primary screen size in WPF units.
		/// </summary>
		public static XmlElement CreatePacketDeviceElement(XmlDocument doc, string name)
		{
			var deviceE = doc.CreateElement("device");
			deviceE.SetAttribute("schemaID", "100");
			deviceE.SetAttribute("type", "PC");
			deviceE.SetAttribute("currentDate", FormatXml.FormatDateTime(DateTime.UtcNow));
			
	    	AddElement(doc, deviceE, "name", name);
			AddElement(doc, deviceE, "deviceID", Environment.MachineName.Trim());
			AddElement(doc, deviceE, "userName", String.Format("{0}\\{1}", Environment.UserDomainName, Environment.UserName));
			AddElement(doc, deviceE, "model", FindHostModel());
			AddElement(doc, deviceE, "ip", FindIpAddress());
			AddElement(doc, deviceE, "resolution", String.Format("{0}x{1}", SystemParameters.PrimaryScreenWidth, SystemParameters.PrimaryScreenHeight));
			AddElement(doc, deviceE, "locale", Thread.CurrentThread.CurrentCulture.EnglishName);
			var osVersionE = AddElement(doc, deviceE, "operatingSystem", Environment.OSVersion.VersionString);
			osVersionE.SetAttribute("version", Environment.OSVersion.Version.ToString());
			return deviceE;
		}
		public static string CreateInstallId()
		{
			// The ticks, reduced by the modulus, supply four bytes, low byte first, at the even
			// indices. A random value below 0x1000000 supplies three bytes at the odd indices.
			// Example: time bytes t0..t3 and random bytes r0..r2 give t0 r0 t1 r1 t2 r2 t3.
			var timeNow = DateTime.UtcNow.Ticks;
			timeNow = timeNow%4294967295; // make sure it is 32 bits wide
			
			// Seven bytes: the time bytes at even positions, the random bytes at odd positions.
			var data = new byte[7];
			data[0] = (byte)(timeNow & 0xFF);
			
			data[2] = (byte)((timeNow >> 8) & 0xFF);
			
			data[4] = (byte)((timeNow >> 16) & 0xFF);
			
			data[6] = (byte)((timeNow >> 24) & 0xFF);
			
			var rnd = new Random();
			long rndNumber = rnd.Next(0, 0x1000000);
			
			data[1] = (byte)(rndNumber & 0x00FF);
			
			data[3] = (byte)((rndNumber >> 8) & 0x00FF);
			
			data[5] = (byte)((rndNumber >> 16) & 0x00FF);
			
			
			var sb = new ZBase32Encoder();
			var str = sb.Encode(data);
			
			// If str contains a profane word, just pick a new random number
			if (str.Contains("fuck") || str.Contains("shit"))
			{
				rndNumber = rnd.Next(0, 0x1000000);
				data[1] = (byte)(rndNumber & 0x00FF);
				
				data[3] = (byte)((rndNumber >> 8) & 0x00FF);
				
				data[5] = (byte)((rndNumber >> 16) & 0x00FF);
				str = sb.Encode(data);
			}
			var sb2 = new StringBuilder();
			// Takes the first twelve encoded characters as xxxx-xxxx-xxxx. The encoding must be at
			// least twelve characters long, or Substring throws.
			sb2.Append(str.Substring(0, 4));
			sb2.Append("-");
			sb2.Append(str.Substring(4, 4));
			
			sb2.Append("-");
			sb2.Append(str.Substring(8, 4));
			// Lowercased here; DecodeInstallId uppercases again before decoding.
			return sb2.ToString().ToLower();
		}
		/// <summary>
		/// Expects the dashed form of at least 14 characters and skips the dashes at indices 4 and
		/// 9. Returns two boxed longs: seconds256th, built from the even bytes, and randomNumber,
		/// built from the odd bytes.
		/// </summary>
		public static Object[] DecodeInstallId(string installId)
		{
			var sb = new StringBuilder();
			sb.Append(installId.Substring(0, 4));
			sb.Append(installId.Substring(5, 4));
			sb.Append(installId.Substring(10, 4));
			var sb2 = new ZBase32Encoder();
			var resultData = sb2.Decode(sb.ToString().ToUpper());
			
			long z1 = resultData[0] & 0x00FF;
			
			long z2 = resultData[2] & 0x00FF;
			
			long z3 = resultData[4] & 0x00FF;
			
			long z4 = resultData[6] & 0x00FF;
			
			
			// Example: even bytes 0x10, 0x20, 0x30 and 0x40 give 0x40302010.
			long seconds256th = z1 + (z2 << 8) + (z3 << 16) + (z4 << 24);
			z1 = resultData[1] & 0x00FF;
			
			z2 = resultData[3] & 0x00FF;
			
			z3 = resultData[5] & 0x00FF;
			
			
			// The three odd bytes rebuild the 24-bit random value, low byte first.
			long randomNumber = z1 + (z2 << 8) + (z3 << 16);
			return new Object[] {seconds256th, randomNumber};
		}
	}
}
