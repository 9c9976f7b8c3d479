/*
 * Looks for updates in a release manifest published over HTTP. GetReleaseXml downloads the
 * manifest from the folder that GetUrl picks for the configured gateway server. ParseReleaseXml
 * turns each release element into a ReleaseInfo, and GetReleaseList or GetLatestReleaseForModule
 * hand the results on. ReleaseInfo.IsUpdateAvailableForVersion decides whether a release applies
 * to an installed version, and HaventCheckedInAwhile tells whether a new check is due.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Xml;
using System.Xml.Xsl;

namespace SyncCenter
{
	public class UpdateHelper
	{
		public static bool HaventCheckedInAwhile()
		{
			DateTime lastCheck = AppSettings.Instance.LastUpdateCheckDate;
			// True only when more than 7 days have passed: a last check 8 days ago returns true,
			// one exactly 7 days ago returns false.
			if ((DateTime.Now - lastCheck) > new TimeSpan(7, 0, 0, 0))
			{
				return true;
			}
			return false;
		}
		
		public static string GetUrl()
		{
			int server = AppSettings.Instance.GatewayServer;
			// Only the test server uses its own download folder; live, dev, custom and any other
			// value share the default one.
			switch (server)
			{
				case Constants.GATEWAY_SERVER_LIVE:
				case Constants.GATEWAY_SERVER_DEV:
				case Constants.GATEWAY_SERVER_CUSTOM:
					return "http://downloads.example/SyncCenter/";
				case Constants.GATEWAY_SERVER_TEST:
					return "http://downloads.example/SyncCenterTest/";
			}
			return "http://downloads.example/SyncCenter/";
		}
		
		public static string GetUpdatesFolder(Guid moduleGuid)
		{
			// Every module gets this same folder under the machine-wide application data
			// directory.
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "MitaTo", "SyncCenter", "Updates");
		}

		public List<ReleaseInfo> GetReleaseList()
		{
			string releaseXml = GetReleaseXml();
			// A failed download gives null, while a manifest with no release elements gives an
			// empty list.
			if (releaseXml == null)
				return null;
			
			return ParseReleaseXml(releaseXml);
		}
		
		public ReleaseInfo GetLatestReleaseForModule(Guid moduleGuid)
		{
			string releaseXml = GetReleaseXml();
			if (releaseXml == null)
				return null;
			
			List<ReleaseInfo> releaseList = ParseReleaseXml(releaseXml);
			
			// Find any new version
			ReleaseInfo releaseInfo = null;
			// Takes the first release in manifest order whose guid matches; null means no match.
			foreach (ReleaseInfo ri in releaseList)
			{
				// Check module GUID
				if (ri.Guid == moduleGuid)
				{
					releaseInfo = ri;
					break;
				}
			}
			return releaseInfo;
		}
		
		private List<ReleaseInfo> ParseReleaseXml(string releaseXml)
		{
			List<ReleaseInfo> releaseList = new List<ReleaseInfo>();
			
			// Load document
			XmlDocument releaseDoc = new XmlDocument();
			// With no resolver, loading the document fetches no external DTDs or entities.
			releaseDoc.XmlResolver = null;
			releaseDoc.LoadXml(releaseXml);
			
			// Parse the xml file
			XmlNodeList releaseNodeList = releaseDoc.SelectNodes("//autoupdate//releases//release");
			foreach (XmlElement node in releaseNodeList)
			{
				// Every field here is required: a missing element or attribute, or a value that
				// does not parse, throws. The exception is not caught in this class, so one bad
				// release fails the whole list.
				ReleaseInfo releaseInfo = new ReleaseInfo()
				{
					Guid = Guid.Parse(node.GetAttribute("guid")),
					Name = node.SelectSingleNode("name").InnerXml,
					Version = new Version(node.GetAttribute("version")),
					Path = node.SelectSingleNode("path").InnerXml,
					Type = node.SelectSingleNode("type").InnerXml,
					CanDisable = Convert.ToBoolean(node.GetAttribute("canDisable")),
					RequiresActivation = Convert.ToBoolean(node.GetAttribute("requiresActivation")),
					ListPosition = Convert.ToInt32(node.GetAttribute("listPosition")),
					MinVersion = new Version(node.Attributes["minVersion"].Value),
					MaxVersion = new Version(node.Attributes["maxVersion"].Value),
					FileSize = Convert.ToInt32(node.SelectSingleNode("file").Attributes["size"].Value),
					Filename = node.SelectSingleNode("file").InnerText,
				};
				// licenseName is the only optional element; when absent, LicenseName stays null.
				XmlNode licenseNode = node.SelectSingleNode("licenseName");
				if (licenseNode != null)
				{
					releaseInfo.LicenseName = licenseNode.InnerXml;
				}
				
				releaseList.Add(releaseInfo);
			}
			
			return releaseList;
		}
		
		string GetReleaseXml()
		{
			string releaseXml = null;
			try
			{
				// Create request
				HttpWebRequest request = WebRequest.Create(String.Format("{0}Version4.xml", GetUrl())) as HttpWebRequest;
				request.Timeout = 10*1000; // 10 seconds
				request.AllowWriteStreamBuffering = false;
				
				using (HttpWebResponse response = request.GetResponse() as HttpWebResponse)
				{
					Stream responseStream = response.GetResponseStream();
					StreamReader streamReader = new StreamReader(responseStream);
					releaseXml = streamReader.ReadToEnd();
					responseStream.Close();
					response.Close();
				}
			}
			catch (Exception e)
			{
				LogFile.Instance.Exception(e);
			}
			return releaseXml;
		}
	}
	
	public class ReleaseInfo
	{
		public Guid Guid { get; set; }
		public string Name { get; set; }
		public string LicenseName { get; set; }
		public Version Version { get; set; }
		public Version MinVersion { get; set; }
		public Version MaxVersion { get; set; }
		public int FileSize { get; set; }
		public string Filename { get; set; }
		public bool CanDisable { get; set; }
		public bool RequiresActivation { get; set; }
		public string Path { get; set; }
		public string Type { get; set; }
		public int ListPosition { get; set; }
		
		public bool IsUpdateAvailableForVersion(Version currentVersion)
		{
			bool governingVersionIsLower	= false;		// if server version is higher that what is installed locally, set to true
			bool isGreaterThanMinimumVersion	= false;	// minimum version of the server version of controller is less than the version currently installed
			bool isLessThanMaximumVersion		= false;	// maximum version of the serer version of control is greater than the version currently installed.
			
			if (this.Version > currentVersion)	// Version is the governing version of the controller dll (eg: 1.0.0.0)
			{
				governingVersionIsLower = true;
			}
			
			if (currentVersion >= this.MinVersion) 
			{
				isGreaterThanMinimumVersion = true;
				
			}
			if (currentVersion <= this.MaxVersion) 
			{
				isLessThanMaximumVersion = true;
			}

			// An update applies only when the published Version is newer and the installed one
			// lies within MinVersion to MaxVersion inclusive. With Version 2.1, MinVersion 1.5 and
			// MaxVersion 2.0, installed 1.8 returns true. Installed 1.4 is below the minimum and
			// 2.0.1 is above the maximum, so both return false.
			if (governingVersionIsLower && isGreaterThanMinimumVersion && isLessThanMaximumVersion)
			{
				return true;
			}
			return false;
		}
		
		public override string ToString()
		{
			// Semicolon-separated dump of all fields for logging; a null LicenseName prints as
			// empty.
			return String.Format("{0}; {1}; {2}; {3}; {4}; {5}; {6}; {7}; {8}; {9}; {10}",
	       	Name, Guid, Version, MinVersion, MaxVersion, FileSize, Filename,
	       	CanDisable, RequiresActivation, ListPosition, LicenseName);
		}
	}
}
