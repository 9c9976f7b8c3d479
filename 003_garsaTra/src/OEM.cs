/*
 * Works out which OEM application ID applies by reading the OEM value under Software\MitaTo in
 * HKEY_LOCAL_MACHINE, falling back to TSS30. Reading ApplicationID runs the lookup only while
 * _oemAppID is blank, and the lookup always leaves it non-blank, so later reads reuse the stored
 * result. UsesLicenses does not run the lookup, so it reports its default of true until
 * ApplicationID has been read.
 */
using System;
using System.Text;
using Microsoft.Win32;


namespace garsaTra
{
    public class OEM
    {
        static private OEMApplicationID _oemApplicationID = OEMApplicationID.TSS30;
        static private string _oemAppID = string.Empty;
        static private bool _usesLicenses = true;

        private static void SetOEMAppID()
        {
            garsaTra.Logging.Log.Verbose("Looking Software\\MitaTo");
            RegistryKey regKey = Registry.LocalMachine.OpenSubKey(@"Software\MitaTo");
            if (regKey != null)
            {
                garsaTra.Logging.Log.Verbose("Found key: {0}", regKey.Name);
                string value = regKey.GetValue("OEM", "TSS30").ToString();
                garsaTra.Logging.Log.Verbose("Found value: {0}", value);
                // Any value other than TSS30, ignoring case, is taken as Base64 text whose ASCII
                // decoding must name an enum member, matched case-insensitively; TSENT also turns
                // licensing off.
                if (!value.Equals("TSS30", StringComparison.CurrentCultureIgnoreCase))
                {
                    try
                    {
                        _oemAppID = ASCIIEncoding.ASCII.GetString(Convert.FromBase64String(value));
                        _oemApplicationID = (OEMApplicationID)Enum.Parse(typeof(OEMApplicationID), _oemAppID, true);

                        if (_oemApplicationID == OEMApplicationID.TSENT)
                            _usesLicenses = false;
                    }
                    catch (Exception ex)
                    {
                        garsaTra.Logging.Log.Verbose("Parsing value error: {0}", ex.Message);
                        // A bad Base64 string or an unknown name keeps the previous enum value and
                        // marks the lookup as done.
                        _oemAppID = "TSS30";
                    }
                }
            }

            if (_oemAppID.Trim().Length == 0)
            {
                garsaTra.Logging.Log.Verbose("Value was zero length");
                _oemAppID = "TSS30";
            }

            garsaTra.Logging.Log.Verbose("ApplicationID: {0}", _oemApplicationID.ToString()); 

        }

        public static OEMApplicationID ApplicationID
        {
            get
            {
                if (_oemAppID.Trim().Length == 0)
                {
                    SetOEMAppID();
                }
                return _oemApplicationID;
            }
        }
        public static bool UsesLicenses
        {
            get
            {
                return _usesLicenses;
            }
        }

    }
}
