// Stands in for OpenNETCF.Net.dll: the Windows Mobile connection manager and the Wireless Zero Config
// interface, answered from this machine's network (System.Net.NetworkInformation, /sys/class/net) and
// NetworkManager's nmcli where it is installed.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace OpenNETCF.Net
{
    /// <summary>
    /// Connection and wireless answers come from this machine. Connect only checks whether a
    /// network is already up. Scans, saved networks and switching run nmcli. Where nmcli is missing
    /// or exits with an error, Run hands back a single line starting with "!". The access point
    /// lists then come out empty, and the add, remove and connect calls return false.
    /// </summary>
    public enum ConnectionStatus
    {
        Connected = 0x10,
        Disconnected = 0x20
    }

    public enum ConnectionMode
    {
        AutoSelect,
        Synchronous
    }

    /// <summary>
    /// Asks for a connection to the internet: connected when this machine has a network that is up.
    /// </summary>
    public class ConnectionManager
    {
        public ConnectionManager()
        {
            Status = ConnectionStatus.Disconnected;
        }

        public ConnectionStatus Status { get; private set; }

        /// <summary>
        /// The exclusive flag and the mode are ignored and nothing is dialled. Status only shows
        /// whether the machine already has a network up, whereas OpenNETCF asks Windows Mobile's
        /// Connection Manager to make the connection.
        /// </summary>
        public void Connect(bool exclusive, ConnectionMode mode)
        {
            Status = System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() ? ConnectionStatus.Connected : ConnectionStatus.Disconnected;
        }

        /// <summary>Releases this program's request; the machine's own links stay as they are.</summary>
        public void RequestDisconnect()
        {
            Status = ConnectionStatus.Disconnected;
        }
    }

    internal static class NmCli
    {
        /// <summary>Runs nmcli in terse mode; no lines when it is missing or fails.</summary>
        internal static List<string> Run(params string[] args)
        {
            List<string> lines = new List<string>();
            try
            {
                ProcessStartInfo psi = new ProcessStartInfo("nmcli", "-t " + String.Join(" ", args));
                psi.UseShellExecute = false;
                psi.RedirectStandardOutput = true;
                using (Process p = Process.Start(psi))
                {
                    string line;
                    while ((line = p.StandardOutput.ReadLine()) != null)
                    {
                        lines.Add(line);
                    }
                    p.WaitForExit();
                    if (p.ExitCode != 0)
                    {
                        lines.Clear();
                        lines.Add("!" + p.ExitCode);
                    }
                }
            }
            catch (System.ComponentModel.Win32Exception)
            {
                lines.Add("!missing");
            }
            return lines;
        }

        internal static bool Succeeded(List<string> lines)
        {
            return lines.Count == 0 || !lines[0].StartsWith("!");
        }
    }
}

namespace OpenNETCF.Net.NetworkInformation
{
    using OpenNETCF.Net;

    public enum AuthenticationMode
    {
        Open = 0,
        Shared = 1,
        WPAPSK = 4,
        WPA2PSK = 7
    }

    public enum WEPStatus
    {
        WEPEnabled = 0,
        WEPDisabled = 1,
        AESEnabled = 6
    }

    public class AccessPoint
    {
        internal AccessPoint(string name, string security)
        {
            Name = name;
            bool open = security.Length == 0 || security == "--";
            AuthenticationMode = open ? AuthenticationMode.Open : security.Contains("WPA2") ? AuthenticationMode.WPA2PSK : security.Contains("WPA") ? AuthenticationMode.WPAPSK : AuthenticationMode.Shared;
            Privacy = open ? WEPStatus.WEPDisabled : security.Contains("WEP") ? WEPStatus.WEPEnabled : WEPStatus.AESEnabled;
        }

        public string Name { get; private set; }

        public AuthenticationMode AuthenticationMode { get; private set; }

        public WEPStatus Privacy { get; private set; }

        public override bool Equals(object obj)
        {
            AccessPoint other = obj as AccessPoint;
            return other != null && other.Name == Name;
        }

        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }
    }

    public class AccessPointCollection : List<AccessPoint>
    {
    }

    public class NetworkInterface
    {
        protected NetworkInterface(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        /// <summary>The first wireless interface of this machine (/sys/class/net/*/wireless), or null.</summary>
        public static WirelessZeroConfigNetworkInterface GetWirelessInterface()
        {
            const string net = "/sys/class/net";
            if (Directory.Exists(net))
            {
                foreach (string dir in Directory.GetDirectories(net))
                {
                    if (Directory.Exists(Path.Combine(dir, "wireless")))
                    {
                        return new WirelessZeroConfigNetworkInterface(Path.GetFileName(dir));
                    }
                }
            }
            return null;
        }
    }

    /// <summary>A wireless interface: nearby networks from a scan, preferred networks as saved connections.</summary>
    public class WirelessZeroConfigNetworkInterface : NetworkInterface
    {
        internal WirelessZeroConfigNetworkInterface(string name)
            : base(name)
        {
        }

        public AccessPointCollection NearbyAccessPoints
        {
            get
            {
                AccessPointCollection aps = new AccessPointCollection();
                foreach (string line in NmCli.Run("-f", "SSID,SECURITY", "device", "wifi", "list", "ifname", Name))
                {
                    int colon = line.IndexOf(':');
                    if (colon > 0 && !line.StartsWith("!"))
                    {
                        AccessPoint ap = new AccessPoint(line.Substring(0, colon), line.Substring(colon + 1));
                        if (!aps.Contains(ap))
                        {
                            aps.Add(ap);
                        }
                    }
                }
                return aps;
            }
        }

        public AccessPointCollection PreferredAccessPoints
        {
            get
            {
                AccessPointCollection aps = new AccessPointCollection();
                foreach (string line in NmCli.Run("-f", "NAME,TYPE", "connection", "show"))
                {
                    int colon = line.LastIndexOf(':');
                    if (colon > 0 && line.Substring(colon + 1) == "802-11-wireless")
                    {
                        aps.Add(new AccessPoint(line.Substring(0, colon), ""));
                    }
                }
                return aps;
            }
        }

        public AccessPointCollection NearbyPreferredAccessPoints
        {
            get
            {
                AccessPointCollection preferred = PreferredAccessPoints;
                AccessPointCollection aps = new AccessPointCollection();
                foreach (AccessPoint ap in NearbyAccessPoints)
                {
                    if (preferred.Contains(ap))
                    {
                        aps.Add(ap);
                    }
                }
                return aps;
            }
        }

        /// <summary>Saves an open network as a connection of this interface.</summary>
        public bool AddPreferredNetwork(AccessPoint ap)
        {
            return NmCli.Succeeded(NmCli.Run("connection", "add", "type", "wifi", "ifname", Name, "con-name", Quote(ap.Name), "ssid", Quote(ap.Name)));
        }

        public bool RemovePreferredNetwork(AccessPoint ap)
        {
            return NmCli.Succeeded(NmCli.Run("connection", "delete", "id", Quote(ap.Name)));
        }

        public bool ConnectToPreferredNetwork(string name)
        {
            return NmCli.Succeeded(NmCli.Run("connection", "up", "id", Quote(name), "ifname", Name));
        }

        private static string Quote(string s)
        {
            return "\"" + s.Replace("\"", "\\\"") + "\"";
        }
    }
}
