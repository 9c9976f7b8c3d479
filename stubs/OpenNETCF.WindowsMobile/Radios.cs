// Stands in for OpenNETCF.WindowsMobile.dll's radios: the wireless LAN radios of this machine as Linux rfkill lists
// them (/sys/class/rfkill); switching one writes its soft block, which needs the right to do so.
using System;
using System.Collections.Generic;
using System.IO;

namespace OpenNETCF.WindowsMobile
{
    /// <summary>
    /// Each wlan rfkill entry becomes a WiFiRadio, which reads On only while neither its soft nor
    /// its hard block is set; setting the state writes the soft block alone.
    /// </summary>
    public enum RadioState
    {
        Off = 0,
        On = 1
    }

    public interface IRadio
    {
        string DisplayName { get; }

        RadioState RadioState { get; set; }
    }

    public class Radio : IRadio
    {
        private readonly string _path;

        internal Radio(string path)
        {
            _path = path;
        }

        public string DisplayName
        {
            get { return File.ReadAllText(Path.Combine(_path, "name")).Trim(); }
        }

        public RadioState RadioState
        {
            get
            {
                bool blocked = File.ReadAllText(Path.Combine(_path, "soft")).Trim() != "0"
                    || File.ReadAllText(Path.Combine(_path, "hard")).Trim() != "0";
                return blocked ? RadioState.Off : RadioState.On;
            }
            set
            {
                File.WriteAllText(Path.Combine(_path, "soft"), value == RadioState.On ? "0" : "1");
            }
        }
    }

    public class WiFiRadio : Radio
    {
        internal WiFiRadio(string path)
            : base(path)
        {
        }
    }

    public class Radios : List<IRadio>
    {
        public static Radios GetRadios()
        {
            Radios radios = new Radios();
            const string rfkill = "/sys/class/rfkill";
            if (Directory.Exists(rfkill))
            {
                foreach (string dir in Directory.GetDirectories(rfkill))
                {
                    if (File.ReadAllText(Path.Combine(dir, "type")).Trim() == "wlan")
                    {
                        radios.Add(new WiFiRadio(dir));
                    }
                }
            }
            return radios;
        }
    }
}
