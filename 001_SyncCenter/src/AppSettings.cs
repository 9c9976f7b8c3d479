/*
 * Keeps a lazily loaded cache of setting names and values behind one lock, and turns it into typed
 * properties. GetValue and SetValue load the file on first use. Every set rewrites the whole file
 * through Save. Load logs any error and leaves the cache empty, so every getter then returns its
 * default, while errors from Save reach the setter's caller. Numbers and dates are stored in
 * invariant-culture text, so a file written under one locale reads back the same under another.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace SyncCenter
{
	/// <summary>
	/// SyncCenter's settings, kept as name/value pairs in AppSettings.xml in the common data folder
	/// and written back on every change.
	/// </summary>
	public class AppSettings
	{
		private static readonly AppSettings _instance = new AppSettings();
		private readonly object _lock = new object();
		private Dictionary<string, string> _values;

		public static AppSettings Instance
		{
			get { return _instance; }
		}

		private string FilePath
		{
			// The folder getter creates the directory on each access, so Save can write even on
			// first run.
			get { return Path.Combine(AppSettingsHelper.Instance.PathToCommonDataFolder, "AppSettings.xml"); }
		}

		private string GetValue(string name)
		{
			lock (_lock)
			{
				// The first read or write fills the cache; later calls use only the dictionary and
				// never re-read the file.
				if (_values == null)
					Load();
				string value;
				return _values.TryGetValue(name, out value) ? value : null;
			}
		}

		private void SetValue(string name, string value)
		{
			lock (_lock)
			{
				if (_values == null)
					Load();
				// Storing null removes the entry, so the getters fall back to their defaults, for
				// example ActiveModuleGuid becoming null.
				if (value == null)
					_values.Remove(name);
				else
					_values[name] = value;
				Save();
			}
		}

		private void Load()
		{
			_values = new Dictionary<string, string>();
			try
			{
				if (!File.Exists(FilePath))
					return;
				var doc = new XmlDocument();
				// With no resolver, any external entity or DTD the file refers to is not fetched
				// while parsing.
				doc.XmlResolver = null;
				doc.Load(FilePath);
				foreach (XmlElement node in doc.SelectNodes("/settings/setting"))
					_values[node.GetAttribute("name")] = node.InnerText;
			}
			catch (Exception exc)
			{
				LogFile.Instance.Exception(exc);
			}
		}

		private void Save()
		{
			var doc = new XmlDocument();
			XmlElement root = doc.CreateElement("settings");
			doc.AppendChild(root);
			foreach (var pair in _values)
			{
				XmlElement el = doc.CreateElement("setting");
				el.SetAttribute("name", pair.Key);
				el.InnerText = pair.Value;
				root.AppendChild(el);
			}
			doc.Save(FilePath);
		}

		private int GetInt(string name, int defaultValue)
		{
			string value = GetValue(name);
			// A stored value that is not an integer makes int.Parse throw to the caller; only a
			// missing value gives the default.
			return value == null ? defaultValue : int.Parse(value, CultureInfo.InvariantCulture);
		}

		private DateTime GetDate(string name)
		{
			string value = GetValue(name);
			// A missing date reads as DateTime.MinValue. RoundtripKind keeps the Kind written by
			// the "o" format, so a local time saved with its offset reads back as local.
			return value == null ? DateTime.MinValue : DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
		}

		private void SetDate(string name, DateTime value)
		{
			SetValue(name, value.ToString("o", CultureInfo.InvariantCulture));
		}

		public int GatewayServer
		{
			get { return GetInt("GatewayServer", Constants.GATEWAY_SERVER_LIVE); }
			set { SetValue("GatewayServer", value.ToString(CultureInfo.InvariantCulture)); }
		}

		public int GatewaySecurity
		{
			get { return GetInt("GatewaySecurity", Constants.GATEWAY_SECURITY_HTTPS); }
			set { SetValue("GatewaySecurity", value.ToString(CultureInfo.InvariantCulture)); }
		}

		public string GatewayUsername
		{
			get { return GetValue("GatewayUsername"); }
			set { SetValue("GatewayUsername", value); }
		}

		public string GatewayPassword
		{
			get { return GetValue("GatewayPassword"); }
			set { SetValue("GatewayPassword", value); }
		}

		/// <summary>
		/// The name this PC is known by at the gateway; the machine name until one is set, as the
		/// login checks send it.
		/// </summary>
		public string GatewayNickname
		{
			get { return GetValue("GatewayNickname") ?? Environment.MachineName; }
			set { SetValue("GatewayNickname", value); }
		}

		/// <summary>
		/// The token returned by device activation; sent as deviceID in place of email and password.
		/// </summary>
		public string ConnectToken
		{
			get { return GetValue("ConnectToken"); }
			set { SetValue("ConnectToken", value); }
		}

		public bool GatewaySyncAuto
		{
			// Only the exact text "False" turns this off; a missing entry or any other text reads
			// as true.
			get { return GetValue("GatewaySyncAuto") != bool.FalseString; }
			set { SetValue("GatewaySyncAuto", value.ToString()); }
		}

		public bool HasCredentials
		{
			get
			{
				// A connect token alone is enough; otherwise both the username and the password
				// must be non-empty.
				return ConnectToken != null
					|| (!string.IsNullOrEmpty(GatewayUsername) && !string.IsNullOrEmpty(GatewayPassword));
			}
		}

		public DateTime LastSyncAttemptDate
		{
			get { return GetDate("LastSyncAttemptDate"); }
			set { SetDate("LastSyncAttemptDate", value); }
		}

		public DateTime LastSyncSuccessDate
		{
			get { return GetDate("LastSyncSuccessDate"); }
			set { SetDate("LastSyncSuccessDate", value); }
		}

		public DateTime LastUpdateCheckDate
		{
			get { return GetDate("LastUpdateCheckDate"); }
			set { SetDate("LastUpdateCheckDate", value); }
		}

		/// <summary>
		/// The module whose UI was open last, shown again at start; null when none.
		/// </summary>
		public Guid? ActiveModuleGuid
		{
			get
			{
				string value = GetValue("ActiveModuleGuid");
				// A malformed stored value makes the Guid constructor throw rather than return
				// null.
				return value == null ? (Guid?)null : new Guid(value);
			}
			set { SetValue("ActiveModuleGuid", value.HasValue ? value.Value.ToString() : null); }
		}

		/// <summary>
		/// This installation's id, made once by Common.Utils.CreateInstallId; sent as deviceId on
		/// activation.
		/// </summary>
		public string InstallId
		{
			get
			{
				// Holding the lock across both the read and the create means two threads cannot
				// each make a different id. The nested locks taken in GetValue and SetValue are
				// re-entered on the same thread.
				lock (_lock)
				{
					string value = GetValue("InstallId");
					if (value == null)
					{
						value = Common.Utils.CreateInstallId();
						SetValue("InstallId", value);
					}
					return value;
				}
			}
		}
	}
}
