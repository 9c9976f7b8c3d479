using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace SyncCenter
{
	/// <summary>
	/// Keeps the activity XML that modules hand in until it is sent to the gateway, and the last
	/// refresh XML received from it. Activity files are Activity\&lt;guid&gt;.xml in the common data
	/// folder, listed in ActivityStore.xml in the order they were added; the refresh XML is
	/// Refresh.xml.
	/// </summary>
	public class XmlStore
	{
		private static readonly XmlStore _instance = new XmlStore();
		private readonly object _lock = new object();

		public static XmlStore Instance
		{
			get { return _instance; }
		}

		private string IndexPath
		{
			get { return Path.Combine(AppSettingsHelper.Instance.PathToCommonDataFolder, "ActivityStore.xml"); }
		}

		private string RefreshPath
		{
			get { return Path.Combine(AppSettingsHelper.Instance.PathToCommonDataFolder, "Refresh.xml"); }
		}

		private string ActivityPath(Guid guid)
		{
			string folder = Path.Combine(AppSettingsHelper.Instance.PathToCommonDataFolder, "Activity");
			Directory.CreateDirectory(folder);
			return Path.Combine(folder, guid + ".xml");
		}

		private XmlDocument LoadIndex()
		{
			var doc = new XmlDocument();
			doc.XmlResolver = null;
			if (File.Exists(IndexPath))
				doc.Load(IndexPath);
			else
				doc.AppendChild(doc.CreateElement("activities"));
			return doc;
		}

		private XmlElement FindEntry(XmlDocument index, Guid guid)
		{
			foreach (XmlElement node in index.DocumentElement.SelectNodes("activity"))
			{
				if (new Guid(node.GetAttribute("guid")) == guid)
					return node;
			}
			return null;
		}

		private static string FormatDate(DateTime date)
		{
			return date.ToString("s", CultureInfo.InvariantCulture);
		}

		public void AddActivityXml(Guid moduleGuid, string xml)
		{
			lock (_lock)
			{
				Guid guid = Guid.NewGuid();
				File.WriteAllText(ActivityPath(guid), xml);

				XmlDocument index = LoadIndex();
				XmlElement entry = index.CreateElement("activity");
				entry.SetAttribute("guid", guid.ToString());
				entry.SetAttribute("moduleGuid", moduleGuid.ToString());
				entry.SetAttribute("createdDate", FormatDate(DateTime.Now));
				entry.SetAttribute("sentDate", String.Empty);
				index.DocumentElement.AppendChild(entry);
				index.Save(IndexPath);

				LogFile.Instance.Info("XmlStore: added activity " + guid + " from module " + moduleGuid);
			}
		}

		/// <summary>
		/// The oldest activity not yet sent, or Guid.Empty when all have been sent.
		/// </summary>
		public Guid NextActivityXmlGuid()
		{
			lock (_lock)
			{
				foreach (XmlElement node in LoadIndex().DocumentElement.SelectNodes("activity"))
				{
					if (node.GetAttribute("sentDate") == String.Empty)
						return new Guid(node.GetAttribute("guid"));
				}
				return Guid.Empty;
			}
		}

		public XmlDocument GetActivityXml(Guid guid)
		{
			lock (_lock)
			{
				var doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.Load(ActivityPath(guid));
				return doc;
			}
		}

		public void MarkActivityXmlAsSent(Guid guid)
		{
			lock (_lock)
			{
				XmlDocument index = LoadIndex();
				XmlElement entry = FindEntry(index, guid);
				if (entry != null)
				{
					entry.SetAttribute("sentDate", FormatDate(DateTime.Now));
					index.Save(IndexPath);
				}
			}
		}

		public DateTime GetCreatedDate(Guid guid)
		{
			lock (_lock)
			{
				XmlElement entry = FindEntry(LoadIndex(), guid);
				return DateTime.Parse(entry.GetAttribute("createdDate"), CultureInfo.InvariantCulture);
			}
		}

		/// <summary>
		/// One map per activity file, oldest first, with the keys guid, moduleGuid, createdDate and
		/// sentDate (empty when not sent).
		/// </summary>
		public List<Dictionary<string, string>> GetAllActivity()
		{
			lock (_lock)
			{
				var list = new List<Dictionary<string, string>>();
				foreach (XmlElement node in LoadIndex().DocumentElement.SelectNodes("activity"))
				{
					var map = new Dictionary<string, string>();
					foreach (string key in new[] { "guid", "moduleGuid", "createdDate", "sentDate" })
						map[key] = node.GetAttribute(key);
					list.Add(map);
				}
				return list;
			}
		}

		public void SetRefreshXml(string xml)
		{
			lock (_lock)
			{
				File.WriteAllText(RefreshPath, xml);
			}
		}

		/// <summary>
		/// The last refresh XML received, or null when there has been none.
		/// </summary>
		public XmlDocument GetRefreshXml()
		{
			lock (_lock)
			{
				if (!File.Exists(RefreshPath))
					return null;
				var doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.Load(RefreshPath);
				return doc;
			}
		}
	}
}
