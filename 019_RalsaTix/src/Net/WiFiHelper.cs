using System;
using System.IO;
using System.Text;
using OpenNETCF.Net.NetworkInformation;
using OpenNETCF.WindowsMobile;
using Win32 = Microsoft.Win32.Registry;
using System.Net;
using garsaTra.CF.Util;
using OpenNETCF.Net;
using RalsaTix.Net;


namespace RalsaTix.Net
{
	/// <summary>
	///  Helper class to check for internet connectivity by
	///  enabling Wifi and associating with open AP.
	///  This is based on code from the following URL:
	///  http://www.opennetcf.com/LibraryTutorials/
	///  TutorialsCompactFramework/HowtouseEmbeddedCFintheOpenCanvas/tabid/209/Default.aspx
	/// </summary>
	public partial class WiFiHelper
	{
		const int ACCESS_POINT_DISCOVERY_TIMEOUT = 15;	// Timeout in seconds in which the WLAN service looks for access points.
		const int INTERNET_CHECK_TIMEOUT = 20;			// Timeout in seconds to wait for internet check to succeed.


		private AccessPoint _ap;
		private WirelessZeroConfigNetworkInterface _wzc;
		bool _didTurnOnWiFi;
		bool _didAddPreferredAP;
		bool _didTurnOffWiFiNotifications;
		int _previousWiFiNotificationSetting;
		private ConnectionManager _connectionManager;
		private WebServiceDelegate _delegate;


		/// <summary>
		/// Connect does the basic work of turning on the WiFi radio,
		/// and connecting to the network interface.
		/// </summary>
		/// <param name="connectionManager">The ConnectionManager object.</param>
		public void Connect(ConnectionManager connectionManager, WebServiceDelegate wsdelegate)
		{
			_connectionManager = connectionManager;
			_delegate = wsdelegate;

			// Notifications are muted before the radio comes on, so the pop-ups from scanning and
			// joining stay hidden; Disconnect restores them.
			TurnOffWiFiNotifications();

			try
			{
				// FindWiFi reports whether it switched the radio on, so Disconnect can leave the
				// radio as it found it.
				_wzc = FindWiFi(out _didTurnOnWiFi);
				// With no wireless interface, no access point is tried and _ap stays null.
				if(_wzc != null)
				{
					_ap = ConnectWiFi(_wzc, out _didAddPreferredAP);
				}
			}
			catch(System.Exception ex)
			{
				LogFile.Instance.AddException(ex);
			}
		}
		
		/// <summary>
		/// Disconnects from the network interface, removes ESN profiles from the
		/// wireless preferred hot list, and turns off the WiFi radio.  
		///
		/// Note: I tried disabling the autoconnect preference on the main radio,
		///  but have not been able to figure out how to make it stick.  Perhaps
		///  the socket connection existing lets the Wireless service know the radio
		///  ON.  So I do not turn off WiFi if we were on to start with, and
		///  hope that the radio will disassociate with the AP when we close
		///  the current session, as in fact it does.
		///  
		/// </summary>
		public void Disconnect()
		{
			// This uses the flags Connect recorded, so a later Connect overwrites them and this
			// undoes only the most recent session.
			DisconnectWiFi(_wzc, _ap, _didTurnOnWiFi, _didAddPreferredAP);

			RestoreWifiNotifications();
		}

		/// <summary>
		/// Turn off WiFi notifications, restore them later.
		/// 
		/// Basically, set the value for
		/// HKC\ControlPanel\Notifications\{DDBD3B44-80B0-4b24-9DC4-839FEA6E559E}
		/// to 0, before connecting to the network, and restore to the previous value
		/// after we're finished.
		/// </summary>
		private void TurnOffWiFiNotifications()
		{
			object val = Win32.GetValue(@"HKEY_CURRENT_USER\ControlPanel\Notifications\{DDBD3B44-80B0-4b24-9DC4-839FEA6E559E}", @"Options", null);
			if(val == null)
				return;

			// The cast assumes the Options value is stored as a DWORD; any other type throws here,
			// outside Connect's try block.
			int n = (int)val;
			// A setting that is already 0 is left alone and not flagged, so
			// RestoreWifiNotifications writes nothing back.
			if(n != 0)
			{
				_previousWiFiNotificationSetting = n;

				Win32.SetValue(@"HKEY_CURRENT_USER\ControlPanel\Notifications\{DDBD3B44-80B0-4b24-9DC4-839FEA6E559E}", @"Options", (int)0, Microsoft.Win32.RegistryValueKind.DWord);
				_didTurnOffWiFiNotifications = true;

				DebugLog("WiFi:Noti:Off");
			}
		}

		private void RestoreWifiNotifications()
		{
			// This writes only when TurnOffWiFiNotifications changed the value, so a user setting
			// of 0 or a missing value is never overwritten.
			if(_didTurnOffWiFiNotifications)
			{
				Win32.SetValue(@"HKEY_CURRENT_USER\ControlPanel\Notifications\{DDBD3B44-80B0-4b24-9DC4-839FEA6E559E}", @"Options", _previousWiFiNotificationSetting, Microsoft.Win32.RegistryValueKind.DWord);
				DebugLog("WiFi:Noti:On");
			}
		}

		private void DebugLog(string s)
		{
			LogFile.Instance.AddInfo(s);
		}

		/// <summary>
		/// Turn on the Wireless LAN radio if it is not on,
		/// and get the Wireless Zero Config network interface.
		/// </summary>
		/// <returns></returns>
		private WirelessZeroConfigNetworkInterface FindWiFi(out bool didTurnOnWiFi)
		{
			didTurnOnWiFi = false;

			// Every WiFi radio that is off gets switched on, and one switched radio is enough to
			// set the flag.
			foreach (IRadio radio in Radios.GetRadios())
			{
				if (radio is WiFiRadio)   // WLAN specific thing only!
				{
					if (radio.RadioState == RadioState.Off)
					{
						radio.RadioState = RadioState.On;
						didTurnOnWiFi = true;
						DebugLog("WiFi:Rad:On:" + radio.DisplayName);
					}
				}
			}

			DebugLog("WiFi:GetInf..");
			WirelessZeroConfigNetworkInterface wzc = NetworkInterface.GetWirelessInterface();
			if(wzc != null)
			{
				DebugLog("WiFi:GetInf:" + wzc.Name);
			}

			return wzc;
		}

		/// <summary>
		/// Find nearby access points, and connect to the "best" one.
		/// </summary>
		/// <param name="wzc"></param>
		/// <param name="didAddPreferredAP"></param>
		/// <returns></returns>
		private AccessPoint ConnectWiFi(WirelessZeroConfigNetworkInterface wzc, out bool didAddPreferredAP)
		{
				_delegate.WebServiceUpdateStatus("Looking for WiFi...");

			AccessPoint ap = null;
			didAddPreferredAP = false;

			// The count is of all nearby access points, so open networks are still tried when no
			// preferred one appears within the timeout.
			int apCount = DiscoverNearbyAccessPoints(wzc);
			if(apCount == 0)
			{
				return ap;
			}

			// Known networks are tried before open ones, so a saved profile wins over any open
			// network in range.
			ap = ConnectPreferredWiFi(wzc, out didAddPreferredAP);
			if(ap == null)
			{
				ap = ConnectOpenWiFi(wzc, out didAddPreferredAP);
			}

			return ap;
		}

		private AccessPoint ConnectPreferredWiFi(WirelessZeroConfigNetworkInterface wzc, out bool didAddPreferredAP)
		{
			didAddPreferredAP = false;

			foreach(AccessPoint ap in wzc.NearbyPreferredAccessPoints)
			{
				bool didConnect = ConnectToAccessPoint(wzc, ap, out didAddPreferredAP);
				if(didConnect)
				{
					return ap;
				}
			}

			return null;
		}

		private AccessPoint ConnectOpenWiFi(WirelessZeroConfigNetworkInterface wzc, out bool didAddPreferredAP)
		{
			didAddPreferredAP = false;

			foreach(AccessPoint ap in wzc.NearbyAccessPoints)
			{
				// Only networks with neither authentication nor WEP qualify, since no credentials
				// are supplied.
				if(ap.AuthenticationMode == AuthenticationMode.Open &&
					ap.Privacy == WEPStatus.WEPDisabled)
				{
					bool didConnect = ConnectToAccessPoint(wzc, ap, out didAddPreferredAP);
					if(didConnect)
					{
						return ap;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Poll for AccessPoints (for a given timeout) until
		/// AccessPoints are found.
		/// </summary>
		/// <param name="wzc"></param>
		/// <returns></returns>
		private int DiscoverNearbyAccessPoints(WirelessZeroConfigNetworkInterface wzc)
		{
			DateTime maxTime = DateTime.Now.AddSeconds(ACCESS_POINT_DISCOVERY_TIMEOUT);
			while(true)
			{
				// Polling stops as soon as one preferred network is visible; otherwise it gives up
				// after about 15 one-second sleeps.
				if(wzc.NearbyPreferredAccessPoints.Count > 0)
				{
					break;
				}
				if(DateTime.Now > maxTime)
				{
					break;
				}
				System.Threading.Thread.Sleep(1000);
			}

			DebugLog("WiFi:Pref:Found:" + wzc.PreferredAccessPoints.Count + ":" +
				wzc.NearbyPreferredAccessPoints.Count + "/" +
				wzc.NearbyAccessPoints.Count);

			return wzc.NearbyAccessPoints.Count;
		}

		private bool ConnectToAccessPoint(WirelessZeroConfigNetworkInterface wzc, AccessPoint ap, out bool didAddPreferredAP)
		{
			didAddPreferredAP = false;

			// hasAP records whether the profile existed before, so only profiles added here are
			// ever removed again.
			bool hasAP = wzc.PreferredAccessPoints.Contains(ap);

			if(!hasAP)
			{
				// Doesn't already have this ap in its preferred list, so try to add it.

				try
				{
					DebugLog("WiFi:Add:" + ap.Name);
					bool added = wzc.AddPreferredNetwork(ap);
					DebugLog("WiFi:Add:" + added);
				}
				catch(System.Exception ex)

				{
					// I frequently get an exception on AddPreferredNetwork.
					// This is probably normal on some systems.
					// I've reported it to the OpenNETCF guys.
					DebugLog("EX:" + ex.Message);

					// Try removing it, in case it really got added.
					try
					{
						// AddPreferredNetwork may have added the profile before it threw, so
						// removal is attempted anyway and its own failure is ignored.
						wzc.RemovePreferredNetwork(ap);
					}
					catch(System.Exception)
					{}

					return false;
				}
			}

			bool connected = false;
			try
			{
					_delegate.WebServiceUpdateStatus("Connecting to " + ap.Name + "...");

				DebugLog("WiFi:Conn:" + ap.Name);
				// Connecting goes through the preferred list by name, which is why the access
				// point has to be on that list first.
				connected = wzc.ConnectToPreferredNetwork(ap.Name);
				DebugLog("WiFi:Conn:" + connected);
			}
			catch(System.Exception ex)
			{
				// I frequently get an exception on ConnectToPreferredNetwork.
				DebugLog("EX:" + ex.Message);

				// Try removing it.
				if(!hasAP)
				{
					try
					{
						wzc.RemovePreferredNetwork(ap);
					}
					catch(System.Exception)
					{}
				}

				return false;
			}

			// An association alone does not count; the connection manager must also report a
			// connection, or the added profile is removed.
			if(connected && IsConnectedToInternet())
			{
				if(!hasAP)
				{
					// This flag tells Disconnect that the profile belongs to this session and must
					// be removed.
					didAddPreferredAP = true;
				}
				return true;
			}
			else
			{
				if(!hasAP)
				{
					// Unlike the other removals, this one is not wrapped, so an exception here
					// reaches Connect's catch.
					wzc.RemovePreferredNetwork(ap);
				}
				return false;
			}
		}

		/// <summary>
		/// Determines if we are connected to the Internet, waiting
		/// up to a maximum number of seconds.
		/// </summary>
		/// <returns></returns>
		private bool IsConnectedToInternet()
		{
			DateTime maxTime = DateTime.Now.AddSeconds(INTERNET_CHECK_TIMEOUT);
			while(true)
			{
				try
				{
					// A failure on one attempt is logged and retried every two seconds until about
					// 20 seconds have passed.
					_connectionManager.Connect(true, ConnectionMode.Synchronous);
					if(_connectionManager.Status == ConnectionStatus.Connected)
					{
						// Ideally, we'll try to send or receive something meaningful,
						// to verify that the Internet is actually accessible.
						// But that is so expensive, and by then we need to do it for real.

						LogFile.Instance.AddInfo("WiFi:Conn:Yes");
						return true;
					}
				}
				catch(System.Exception ex)
				{
					LogFile.Instance.AddInfo("WiFi:Conn:" + ex.Message);
				}

				// The deadline is checked after each attempt, so at least one attempt is always
				// made even if the wait runs long.
				if(DateTime.Now > maxTime)
				{
					break;
				}

				System.Threading.Thread.Sleep(2000);
			}

			return false;
		}

		private string GetWebPage()
		{
			try
			{
				StringBuilder sb = new StringBuilder();
				byte[] buf = new byte[8192];

				HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://www.google.com");
				HttpWebResponse response = (HttpWebResponse)request.GetResponse();

				Stream resStream = response.GetResponseStream();
				string tempStr = null;
				int count = 0;
				do
				{
					count = resStream.Read(buf, 0, buf.Length);
					if (count != 0)
					{
						// ASCII decoding per 8 KB chunk turns any non-ASCII byte into a
						// replacement character.
						tempStr = Encoding.ASCII.GetString(buf, 0, count);
						sb.Append(tempStr);
					}
				}
				while (count > 0);

				// An empty body returns null, the same as a failed request, so callers cannot tell
				// the two apart.
				return sb.Length == 0 ? null : sb.ToString();
			}
			catch (System.Exception)
			{
				return null;
			}
		}

	}
}
