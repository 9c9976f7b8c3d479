// Stand-in for JobClockNET.Client.XmlGenerator.GeneratorVerTwo and its enums: builds the version-two request packet
// (jobClockNET with command, authentication and packet/device) that its callers parse and fill.
using System;
using System.Xml.Linq;

namespace JobClockNET.Client.XmlGenerator
{
	public enum e_JcNetTwoMethod
	{
		COMPUTERID,
		Upload
	}

	public enum e_JcNetTwoType
	{
		REQUEST,
		Refresh
	}

	public enum e_JcNetValidationType
	{
		Success,
		USERNAME
	}

	public class GeneratorVerTwo
	{
		private readonly XElement authentication;
		private readonly string deviceName;
		private readonly e_JcNetTwoMethod method;
		private readonly e_JcNetTwoType type;
		private readonly e_JcNetValidationType validationType;
		private readonly DateTime createdDate;

		/// <summary>A packet that authenticates by user name and password.</summary>
		public GeneratorVerTwo(string userName, string password, string deviceName, e_JcNetTwoMethod method, e_JcNetTwoType type, e_JcNetValidationType validationType, DateTime createdDate)
			: this(deviceName, method, type, validationType, createdDate)
		{
			authentication = new XElement("authentication", new XAttribute("schemaID", "100"),
				new XElement("email", userName), new XElement("password", password));
		}

		/// <summary>A packet that authenticates by device id.</summary>
		public GeneratorVerTwo(string deviceId, string deviceName, e_JcNetTwoMethod method, e_JcNetTwoType type, e_JcNetValidationType validationType, DateTime createdDate)
			: this(deviceName, method, type, validationType, createdDate)
		{
			authentication = new XElement("authentication", new XAttribute("schemaID", "100"),
				new XElement("deviceID", deviceId), new XElement("email", string.Empty), new XElement("password", string.Empty));
		}

		private GeneratorVerTwo(string deviceName, e_JcNetTwoMethod method, e_JcNetTwoType type, e_JcNetValidationType validationType, DateTime createdDate)
		{
			this.deviceName = deviceName;
			this.method = method;
			this.type = type;
			this.validationType = validationType;
			this.createdDate = createdDate;
		}

		public override string ToString()
		{
			string date = createdDate.ToString("yyyy-MM-ddTHH:mm:ss");
			XElement root = new XElement("jobClockNET", new XAttribute("schemaID", "100"),
				new XElement("command", new XAttribute("schemaID", "100"), new XAttribute("method", method.ToString()), new XAttribute("type", type.ToString())),
				authentication,
				new XElement("packet", new XAttribute("validation", string.Empty), new XAttribute("validationType", (int)validationType), new XAttribute("createdDate", date),
					new XElement("device", new XAttribute("schemaID", "100"), new XAttribute("type", "PC"), new XAttribute("currentDate", date),
						new XElement("name", deviceName))));
			return new XDocument(new XDeclaration("1.0", "utf-8", null), root).Declaration + root.ToString(SaveOptions.DisableFormatting);
		}
	}
}
