/*
 * Checks serial numbers whose last part is a hexadecimal checksum, computed with the CRC32 helper
 * over the rest of the key. IsValidFormat checks any key by this rule alone. IsValid also requires
 * a known product prefix, an exact part count and a match with the given application name. Both
 * return false rather than throwing when the checksum text is not valid hexadecimal.
 */
using System;

namespace garsaTra.Security
{
    public class SerialNumber
    {
        public static bool IsValidFormat(string serialNumber)
        {
            bool retVal = false;

            try
            {
                // Dashes are removed first, so ABCD-1234-5678 becomes ABCD12345678: the last eight
                // characters, 12345678, are the checksum, and ABCD is the text it must match.
                serialNumber = serialNumber.Replace("-", "").Trim();
                if (serialNumber.Length > 8)
                {
                    CRC32 crc32 = new CRC32();
                    int chkSum = 0;
                    chkSum = Convert.ToInt32(serialNumber.Substring(serialNumber.Length - 8), 16);
                    retVal = Convert.ToInt32((crc32.GenerateCRC32(serialNumber.Substring(0, serialNumber.Length - 8))), 16) == chkSum;
                }
            }
            catch (Exception)
            { }

            return retVal;
        }

        public static bool IsValid(string appName, string serialNumber)
        {
            bool retVal = false;
            string[] vals = serialNumber.Split(new char[] {'-'});

            try
            {
                if (vals.Length > 0)
                {
                    CRC32 crc32 = new CRC32();
                    switch (vals[0])
                    {
                        case "EQTRK":
                        case "PRJM":
                        case "EZJCM":
                        case "EXPM":
                        case "TSS30":
                        case "TSENT":
                        case "TSEMP":
                        case "SLNX":
                        case "ACLX30":
                        case "GTRK":
                        case "DTC":
                        case "IPPKG":
                        case "BBPKG":
                        case "PCLK":
                        case "PCLKG":
                        case "CLKP":
                        case "ANDPKG":
                        case "WPPKG":
                        case "EM":
                        case "TSRPT":
                            // Four-part keys: the fourth part must equal the checksum of the first
                            // three parts joined without dashes. For example, for DTC-A-B-C the
                            // checksum of DTCAB is compared with C.
                            if (vals.Length == 4)
                                retVal = vals[0] == appName && Convert.ToInt32(vals[3], 16) == Convert.ToInt32(crc32.GenerateCRC32(vals[0] + vals[1] + vals[2]), 16);
                            break;
                        // This prefix uses three parts, with the checksum taken over the first
                        // two.
                        case "TSSE30": 
                            if (vals.Length == 3)
                                retVal = vals[0] == appName && Convert.ToInt32(vals[2], 16) == Convert.ToInt32(crc32.GenerateCRC32(vals[0] + vals[1]), 16);
                            break;
                    }
                }

            }
            catch (Exception)
            { }
            
            return retVal;
        }
    }
}
