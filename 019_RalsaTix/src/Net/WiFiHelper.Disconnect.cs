using OpenNETCF.Net;
using OpenNETCF.Net.NetworkInformation;
using OpenNETCF.WindowsMobile;

namespace RalsaTix.Net
{
    public partial class WiFiHelper
    {
        /// <summary>
        /// Undoes what Connect did: removes the preferred profile it added and switches the WiFi
        /// radio off again if Connect switched it on.
        /// </summary>
        private void DisconnectWiFi(WirelessZeroConfigNetworkInterface wzc, AccessPoint ap, bool didTurnOnWiFi, bool didAddPreferredAP)
        {
            if (wzc != null && ap != null && didAddPreferredAP)
            {
                DebugLog("WiFi:Rem:" + ap.Name);
                wzc.RemovePreferredNetwork(ap);
            }

            if (didTurnOnWiFi)
            {
                foreach (IRadio radio in Radios.GetRadios())
                {
                    if (radio is WiFiRadio && radio.RadioState == RadioState.On)
                    {
                        radio.RadioState = RadioState.Off;
                        DebugLog("WiFi:Rad:Off:" + radio.DisplayName);
                    }
                }
            }
        }
    }
}
