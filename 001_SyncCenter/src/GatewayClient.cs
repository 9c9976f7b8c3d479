/*
 * Exchanges job data with a remote gateway service. Queued activity XML from XmlStore gets command
 * and authentication nodes and trimmed device fields, then is posted; after that a refresh
 * document is requested and stored. Each network call returns an int code:
 * Constants.ERROR_CONNECT_FAILED when the service returns null, otherwise the code read from the
 * reply's error messages. SyncWithGateway runs these steps in order and stops at the first
 * failure, then applies licensing from the refresh through ProcessRefreshFile.
 */
using System;
using System.Xml;
using System.Xml.Xsl;

namespace SyncCenter
{
	public class GatewayClient
	{
		public static int CheckLogin(int server, string email, string password, string nickname)
		{
			// The token argument is null here, unlike the refresh request, which passes the saved
			// token.
			string requestXml = WebService.CreateRequestXml("Authenticate", "get", email, password, nickname, null);
			string result = WebService.CallService(server, requestXml);
			// A null reply means the service gave no answer, which is kept apart from a reply that
			// carries error messages.
			if (result == null)
				return Constants.ERROR_CONNECT_FAILED;
			
			return CheckResponseForErrors(result);
		}
		
		public static int SendActivityXmlWithSavedCredentials(string activityXml)
		{
			// Server and credentials are read from AppSettings on every call, so changed settings
			// apply to the next send.
			return SendActivityXml(activityXml, AppSettings.Instance.GatewayServer, AppSettings.Instance.GatewayUsername, AppSettings.Instance.GatewayPassword, AppSettings.Instance.ConnectToken);
		}

		public static int SendActivityXml(string activityXml, int server, string email, string password, string token)
		{
			XmlDocument doc = new XmlDocument();
			// The input must already have a /jobClockNET root with a packet child, or the appends
			// and the XmlElement cast below fail on a null node.
			doc.LoadXml(activityXml);
			
			// Add activity node
			doc.SelectSingleNode("/jobClockNET").AppendChild(WebService.CreateNodeCommand(doc, "Activity", "set"));
			
			// Append authentication
			doc.SelectSingleNode("/jobClockNET").AppendChild(WebService.CreateNodeAuthentication(doc, email, password, token));
			
			// Set packet attributes
			XmlElement packetNode = (XmlElement) doc.SelectSingleNode("/jobClockNET/packet");
			packetNode.SetAttribute("validation", "");
			packetNode.SetAttribute("validationType", "0");
			// The creation timestamp uses UTC, not local time.
			packetNode.SetAttribute("createdDate", WebService.FormatDateTimeForXml(DateTime.UtcNow));
			
			// Verify the length of fields in the device node
			VerifyFieldLength(doc, "/jobClockNET/packet/device/deviceID", 50);
			VerifyFieldLength(doc, "/jobClockNET/packet/device/name", 50);
			VerifyFieldLength(doc, "/jobClockNET/packet/device/model", 50);
			VerifyFieldLength(doc, "/jobClockNET/packet/device/userName", 50);
			VerifyFieldLength(doc, "/jobClockNET/packet/device/ip", 50);
			VerifyFieldLength(doc, "/jobClockNET/packet/device/operatingSystem", 50);
			VerifyFieldLength(doc, "/jobClockNET/packet/device/dpi", 50);
			VerifyFieldLength(doc, "/jobClockNET/packet/device/resolution", 50);
			VerifyFieldLength(doc, "/jobClockNET/packet/device/locale", 50);
			VerifyFieldLength(doc, "/jobClockNET/packet/device/carrier", 50);
			VerifyFieldLength(doc, "/jobClockNET/packet/device/voltage", 50);
			VerifyFieldLength(doc, "/jobClockNET/packet/device/signalStrength", 50);
			
			// Send the xml to the server...
			string result = WebService.CallService(server, doc.InnerXml);
			
			if (result == null)
				return Constants.ERROR_CONNECT_FAILED;

			return CheckResponseForErrors(result);
		}
		
		/// <summary>
		/// Cuts a node's text to maxLength when it is longer, and does nothing when the xpath
		/// matches no node. For example, a 60-character device name becomes its first 50
		/// characters. Setting InnerText replaces any child elements with a single text node.
		/// </summary>
		static void VerifyFieldLength(XmlDocument doc, string xpath, int maxLength)
		{
			XmlNode node = doc.SelectSingleNode(xpath);
			if (node != null)
			{
				string text = node.InnerText;
				if (text.Length > maxLength)
				{
					text = text.Substring(0, maxLength);
					node.InnerText = text;
				}
			}
		}

		public static int GetRefreshXmlWithSavedCredentials(ref string refreshXml)
		{
			return GetRefreshXml(ref refreshXml, AppSettings.Instance.GatewayServer, AppSettings.Instance.GatewayUsername, AppSettings.Instance.GatewayPassword, AppSettings.Instance.GatewayNickname, AppSettings.Instance.ConnectToken);
		}
		
		/// <summary>
		/// The raw reply is passed back through refreshXml even when CheckResponseForErrors reports
		/// an error. It is null only when the connection fails.
		/// </summary>
		public static int GetRefreshXml(ref string refreshXml, int server, string email, string password, string nickname, string token)
		{
			// Create request xml
			string requestXml = WebService.CreateRequestXml("Refresh", "get", email, password, nickname, token);
			
			// Send the xml to the server...
			refreshXml = WebService.CallService(server, requestXml);
			if (refreshXml == null)
				return Constants.ERROR_CONNECT_FAILED;
			
			return CheckResponseForErrors(refreshXml);
		}

		static int CheckResponseForErrors(string xml)
		{
			int errorCode = Constants.ERROR_NONE;

			// Check result xml for errors
			XmlDocument resultDoc = new XmlDocument();
			// With a null resolver, DTDs or entities referenced in the reply are not fetched.
			resultDoc.XmlResolver = null;
			try
			{
				resultDoc.LoadXml(xml);
			}
			catch (XmlException)
			{
				// A malformed reply becomes ERROR_XML_PARSE instead of an exception.
				return Constants.ERROR_XML_PARSE;
			}
			XmlNodeList messageList = resultDoc.SelectNodes("/jobClockNET/messages/message");
			if (messageList != null)
			{
				foreach (XmlNode node in messageList)
				{
					// Every message is logged. Each Error's id attribute overwrites errorCode, so
					// the last error wins: errors with ids 5 then 9 return 9.
					if (node.Attributes["type"].InnerText == "Error")
					{
						LogFile.Instance.Error("Error from gateway: " + node.InnerText);
						errorCode = Int32.Parse(node.Attributes["id"].InnerText);
					}
					else
					{
						LogFile.Instance.Info("Message from gateway: " + node.InnerText);
					}
				}
			}
			return errorCode;
		}
		
		/// <summary>
		/// Runs the same send loop as SyncWithGateway, without analytics, date stamps or a refresh
		/// request.
		/// </summary>
		public static int SendToGateway()
		{
			// Send files
			while (true)
			{
				// The loop ends only when Guid.Empty comes back, so it moves forward only because
				// MarkActivityXmlAsSent changes what NextActivityXmlGuid returns.
				Guid activityXmlGuid = XmlStore.Instance.NextActivityXmlGuid();
				if (activityXmlGuid == Guid.Empty)
					break;
				
				LogFile.Instance.Info("Sending activity file (" + activityXmlGuid + ")");
				int errorCode = SendActivityXmlWithSavedCredentials(XmlStore.Instance.GetActivityXml(activityXmlGuid).InnerXml);
				if (errorCode != Constants.ERROR_NONE)
				{
					LogFile.Instance.Error("Send activity failed: " + errorCode);
					// The failing file is not marked as sent, so it and any later files stay
					// queued.
					return errorCode;
				}
				XmlStore.Instance.MarkActivityXmlAsSent(activityXmlGuid);
			}
			
			return Constants.ERROR_NONE;
		}

		static public int SyncWithGateway()
		{
			AnalyticsHelper.Instance.TrackEventAsync("SyncCenter", "FeatureUsage", "SyncBegin", null);
			
			// The attempt date is stamped before any network work, so failed syncs record it too.
			// The success date is set only after the refresh is saved.
			AppSettings.Instance.LastSyncAttemptDate = DateTime.Now;
			
			// Send files
			while (true)
			{
				Guid activityXmlGuid = XmlStore.Instance.NextActivityXmlGuid();
				if (activityXmlGuid == Guid.Empty)
					break;
				
				LogFile.Instance.Info("Sending activity file (" + activityXmlGuid + ")");
				int errorCode = SendActivityXmlWithSavedCredentials(XmlStore.Instance.GetActivityXml(activityXmlGuid).InnerXml);
				if (errorCode != Constants.ERROR_NONE)
				{
					AnalyticsHelper.Instance.TrackEventAsync("SyncCenter", "FeatureUsage", "SyncFail-Send", null);
					LogFile.Instance.Error("Send activity failed: " + errorCode);
					return errorCode;
				}
				XmlStore.Instance.MarkActivityXmlAsSent(activityXmlGuid);
			}
			
			// Request refresh file
			string refreshXml = null;
			// The refresh is requested only after every queued activity file was accepted.
			int error = GetRefreshXmlWithSavedCredentials(ref refreshXml);
			if (error != Constants.ERROR_NONE)
			{
				AnalyticsHelper.Instance.TrackEventAsync("SyncCenter", "FeatureUsage", "SyncFail-Receive", null);
				LogFile.Instance.Error("Receive refresh failed: " + error);
				return error;
			}
			
			// Save the refresh file
			XmlStore.Instance.SetRefreshXml(refreshXml);
			
			// Save stats to settings
			AppSettings.Instance.LastSyncSuccessDate = DateTime.Now;
			AppSettings.Instance.LastSyncAttemptDate = DateTime.Now;
			
			AnalyticsHelper.Instance.TrackEventAsync("SyncCenter", "FeatureUsage", "SyncSucceed", null);
			
			ProcessRefreshFile(refreshXml);
			
			return Constants.ERROR_NONE;
		}
		
		public static void ProcessRefreshFile(string refreshXml)
		{
			XmlDocument refreshDoc = new XmlDocument();
			refreshDoc.XmlResolver = null;
			// When called from SyncWithGateway, this string has already parsed once in
			// CheckResponseForErrors. Other callers get an XmlException on bad input.
			refreshDoc.LoadXml(refreshXml);

			// Check Licensing Info
			XmlNode licensingNode = refreshDoc.SelectSingleNode("/jobClockNET/packet/system/licenses");
			if (licensingNode != null)
			{
				foreach (ModuleItem module in App.ModuleCollection)
				{
					// Only modules that need activation, have a license name and are not yet
					// activated are checked. Each child of the licenses node is matched by its
					// application attribute.
					if (module.RequiresActivation && module.LicenseName != null && !ActivationSettings.Instance.IsModuleActivated(module.Guid))
					{
						foreach (XmlElement license in licensingNode.ChildNodes)
						{
							String licenseApp = license.Attributes["application"].Value;
							
							if (licenseApp == module.LicenseName)
							{
								LogFile.Instance.Info("Activated app from licensing: " + licenseApp);
								ActivationSettings.Instance.SetModuleActivation(module.Guid, true);
								
								// check and see if this module is installed but marked as disabled, enable it after activating
								ModuleItem m = App.ModuleCollection.ItemWithGuid(module.Guid);
								// The module is looked up again by guid and enabled only if it is
								// installed, so activation alone does not enable an uninstalled
								// module.
								if (m != null && m.IsInstalled)
								{
									App.ModuleCollection.SetModuleEnabled(module.Guid, true);
								}
								
							}
						}
					}
				}
			}
		}
	}
}
