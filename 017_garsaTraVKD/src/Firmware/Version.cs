/*
 * Reports the latest bundled firmware version numbers for VKD and Cyclops, and opens the matching
 * hex images embedded as manifest resources in this assembly.
 */
using System;
using System.IO;
using System.Reflection;

namespace garsaTra.VKD.Firmware
{
    public class Version
    {
        public static byte VKDLatestVersion
        {
            get
            {
                return 13;
            }
        }

        /// <summary>
        /// GetManifestResourceStream returns null if the named resource is not embedded; the caller
        /// owns the stream and should dispose it.
        /// </summary>
        public static Stream VKDFirmware()
        {
            var assembly = Assembly.GetExecutingAssembly();
            return assembly.GetManifestResourceStream("garsaTra.VKD.Firmware.VKD13.hex");
        }

        public static byte CyclopsLatestVersion
        {
            get
            {
                return 12;
            }
        }
        public static string[] CyclopsBulletPoints
        {
            get
            {
                return new string[] { "Added support for Daylight Saving Time" };
            }
        }

        public static Stream CyclopsFirmware()
        {
            var assembly = Assembly.GetExecutingAssembly();
            return assembly.GetManifestResourceStream("garsaTra.VKD.Firmware.Cyclops12.hex");
        }
    }
}
