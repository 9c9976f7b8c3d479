/*
 * Computes CRC-32 checksums as eight-digit uppercase hex strings from a 256-entry lookup table
 * that each instance fills in its constructor. Both GenerateCRC32 overloads start the register at
 * 0xFFFFFFFF and feed one byte at a time to UpdateCRC32, which indexes the table with the low byte
 * of the register XORed with the input byte. The regex variants first strip matching text, then
 * hand off to one of those overloads. The static helpers only convert an existing 32-bit value
 * between byte, integer and hex forms and do not use the table.
 */
using System;
using System.Text;
using System.Web;
using System.Linq;

namespace garsaTra.Security
{
    //
    // Implements CRC32 Algorithm. Generates a CRC32 based on a data passed in as a byte array
    // or string.
    //

    public class CRC32
    {
        /// <summary>
        /// Filled once per instance by InitCRCTable; UpdateCRC32 masks its index to 0..255, so the
        /// array must keep exactly 256 slots.
        /// </summary>
        private UInt32[] _CRCTable = new UInt32[256];

        /// <summary>
        /// The table has to be filled before any GenerateCRC32 call. No running state is kept
        /// between calls, so one instance can hash any number of inputs in turn.
        /// </summary>
        public CRC32()
        {
            InitCRCTable();
        }


        /// <summary>
        /// Generates a CRC32 hash from a byte array.
        /// </summary>
        /// <param name="data">Input data as a byte array.</param>
        /// <returns></returns>
        public string GenerateCRC32(byte[] data)
        {
            // Worked case: for an empty array the loop does not run and the result is 0xFFFFFFFF ^
            // 0xFFFFFFFF, so the method returns "00000000". A null array throws
            // NullReferenceException at data.Length.
            UInt32 crc = 0xFFFFFFFF;
            for (int i = 0; i < data.Length; i++)
            {
                crc = UpdateCRC32(data[i], crc);
            }
            // The final XOR flips every bit of the register, and X8 pads to eight hex digits, so
            // 0x1A2B would become "00001A2B".
            return string.Format("{0:X8}", crc ^ 0xFFFFFFFF); // invert value
        }


        /// <summary>
        /// Generates CRC32 values for a string using ASCII encoding.
        /// Use GenerateCRC32(byte [] data) to specify a different encoding.
        /// If you're planning on validating non-ASCII values, note that encodings are your
        /// responsibility!
        /// </summary>
        /// <param name="data">data to encode</param>
        /// <returns></returns>
        public string GenerateCRC32(string data)
        {
            // Each character is converted straight to a byte of the same value. Characters above
            // 255 therefore throw OverflowException from Convert.ToByte, and those from 128 to 255
            // are hashed as their single code value rather than in any multi-byte encoding.
            UInt32 crc = 0xFFFFFFFF;

            for (int i = 0; i < data.Length; i++)
            {
                crc = UpdateCRC32(Convert.ToByte(Convert.ToChar(data.Substring(i, 1))), crc);
            }

            // The register is formatted as it stands after the last byte, with no final XOR, so an
            // empty string gives "FFFFFFFF" and the result differs from the byte-array overload
            // for the same bytes.
            return string.Format("{0:X8}", crc);
        }

        /// <summary>
        /// Every match of pattern is removed first, and the remaining text is encoded as UTF-8 so
        /// that any character can be hashed. This path goes through the byte-array overload and so
        /// includes the final XOR. For example, pattern "\s" with data "A B" hashes the bytes of
        /// "AB".
        /// </summary>
        public string GenerateCRC32IgnoreRegExPatternUTF8(string pattern, string data)
        {
            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
            data = System.Text.RegularExpressions.Regex.Replace(data, pattern, "");
            return GenerateCRC32(encoding.GetBytes(data));
        }

        /// <summary>
        /// Strips matches the same way as the UTF-8 variant, but the rest goes through the string
        /// overload, so characters above 255 throw and the result carries no final XOR.
        /// </summary>
        public string GenerateCRC32IgnoreRegExPattern(string pattern, string data)
        {
            data = System.Text.RegularExpressions.Regex.Replace(data, pattern, "");
            return GenerateCRC32(data);
        }


        /// <summary>
        /// (crc &amp; 0xFFFF) ^ b, masked with 0xff, is the low byte of the register XORed with the
        /// input byte, and crc / 256 is the register shifted right by eight bits. Worked step: with
        /// crc 0xFFFFFFFF and b 0x41 the index is 0xBE (190) and the shifted register is
        /// 0x00FFFFFF, so the new value is 0x2CD99E8B ^ 0x00FFFFFF = 0x2C266174.
        /// </summary>
        private UInt32 UpdateCRC32(byte b, UInt32 crc)
        {
            UInt32 temp = 0;
            try
            {
                temp = _CRCTable[((int)(crc & 0xFFFF) ^ (int)b) & 0xff] ^ ((crc / 256) & 0xFFFFFF);
            }
            catch (Exception ex)
            {
                // On any exception the message is logged and the step returns 0, so later bytes
                // continue from a zero register instead of the call failing.
                garsaTra.Logging.Log.Error(ex.Message);
            }
            return temp;
        }

        /// <summary>
        /// Reads the first four bytes as an unsigned integer and formats it in the same eight-digit
        /// form GenerateCRC32 produces.
        /// </summary>
        public static string FromByteArrayToString(byte[] CRC)
        {
            return string.Format("{0:X8}", FromByteArrayToUint(CRC));
        }

        public static UInt32 FromByteArrayToUint(byte[] CRC)
        {
            // BitConverter uses the machine's byte order, so on a little-endian machine the bytes
            // 78 56 34 12 give 0x12345678. An array with fewer than four bytes, or a null array,
            // throws.
            return BitConverter.ToUInt32(CRC, 0);
        }

        /// <summary>
        /// Uses the same X8 format as GenerateCRC32, so a stored numeric value can be compared
        /// directly with a freshly computed string.
        /// </summary>
        public static string FromUint(UInt32 CRC)
        {
            return string.Format("{0:X8}", CRC);
        }


        /// <summary>
        /// Writes a fixed constant into each of the 256 slots. UpdateCRC32 reads these values only
        /// through its masked index, so changing any entry changes every checksum whose bytes land
        /// on that slot.
        /// </summary>
        private void InitCRCTable()
        {
            _CRCTable[0] = 0x000000000;
            _CRCTable[1] = 0x077073096;
            _CRCTable[2] = 0x0EE0E612C;
            _CRCTable[3] = 0x0990951BA;
            _CRCTable[4] = 0x0076DC419;
            _CRCTable[5] = 0x0706AF48F;
            _CRCTable[6] = 0x0E963A535;
            _CRCTable[7] = 0x09E6495A3;
            _CRCTable[8] = 0x00EDB8832;
            _CRCTable[9] = 0x079DCB8A4;
            _CRCTable[10] = 0x0E0D5E91E;
            _CRCTable[11] = 0x097D2D988;
            _CRCTable[12] = 0x009B64C2B;
            _CRCTable[13] = 0x07EB17CBD;
            _CRCTable[14] = 0x0E7B82D07;
            _CRCTable[15] = 0x090BF1D91;
            _CRCTable[16] = 0x01DB71064;
            _CRCTable[17] = 0x06AB020F2;
            _CRCTable[18] = 0x0F3B97148;
            _CRCTable[19] = 0x084BE41DE;
            _CRCTable[20] = 0x01ADAD47D;
            _CRCTable[21] = 0x06DDDE4EB;
            _CRCTable[22] = 0x0F4D4B551;
            _CRCTable[23] = 0x083D385C7;
            _CRCTable[24] = 0x0136C9856;
            _CRCTable[25] = 0x0646BA8C0;
            _CRCTable[26] = 0x0FD62F97A;
            _CRCTable[27] = 0x08A65C9EC;
            _CRCTable[28] = 0x014015C4F;
            _CRCTable[29] = 0x063066CD9;
            _CRCTable[30] = 0x0FA0F3D63;
            _CRCTable[31] = 0x08D080DF5;
            _CRCTable[32] = 0x03B6E20C8;
            _CRCTable[33] = 0x04C69105E;
            _CRCTable[34] = 0x0D56041E4;
            _CRCTable[35] = 0x0A2677172;
            _CRCTable[36] = 0x03C03E4D1;
            _CRCTable[37] = 0x04B04D447;
            _CRCTable[38] = 0x0D20D85FD;
            _CRCTable[39] = 0x0A50AB56B;
            _CRCTable[40] = 0x035B5A8FA;
            _CRCTable[41] = 0x042B2986C;
            _CRCTable[42] = 0x0DBBBC9D6;
            _CRCTable[43] = 0x0ACBCF940;
            _CRCTable[44] = 0x032D86CE3;
            _CRCTable[45] = 0x045DF5C75;
            _CRCTable[46] = 0x0DCD60DCF;
            _CRCTable[47] = 0x0ABD13D59;
            _CRCTable[48] = 0x026D930AC;
            _CRCTable[49] = 0x051DE003A;
            _CRCTable[50] = 0x0C8D75180;
            _CRCTable[51] = 0x0BFD06116;
            _CRCTable[52] = 0x021B4F4B5;
            _CRCTable[53] = 0x056B3C423;
            _CRCTable[54] = 0x0CFBA9599;
            _CRCTable[55] = 0x0B8BDA50F;
            _CRCTable[56] = 0x02802B89E;
            _CRCTable[57] = 0x05F058808;
            _CRCTable[58] = 0x0C60CD9B2;
            _CRCTable[59] = 0x0B10BE924;
            _CRCTable[60] = 0x02F6F7C87;
            _CRCTable[61] = 0x058684C11;
            _CRCTable[62] = 0x0C1611DAB;
            _CRCTable[63] = 0x0B6662D3D;
            _CRCTable[64] = 0x076DC4190;
            _CRCTable[65] = 0x001DB7106;
            _CRCTable[66] = 0x098D220BC;
            _CRCTable[67] = 0x0EFD5102A;
            _CRCTable[68] = 0x071B18589;
            _CRCTable[69] = 0x006B6B51F;
            _CRCTable[70] = 0x09FBFE4A5;
            _CRCTable[71] = 0x0E8B8D433;
            _CRCTable[72] = 0x07807C9A2;
            _CRCTable[73] = 0x00F00F934;
            _CRCTable[74] = 0x09609A88E;
            _CRCTable[75] = 0x0E10E9818;
            _CRCTable[76] = 0x07F6A0DBB;
            _CRCTable[77] = 0x0086D3D2D;
            _CRCTable[78] = 0x091646C97;
            _CRCTable[79] = 0x0E6635C01;
            _CRCTable[80] = 0x06B6B51F4;
            _CRCTable[81] = 0x01C6C6162;
            _CRCTable[82] = 0x0856530D8;
            _CRCTable[83] = 0x0F262004E;
            _CRCTable[84] = 0x06C0695ED;
            _CRCTable[85] = 0x01B01A57B;
            _CRCTable[86] = 0x08208F4C1;
            _CRCTable[87] = 0x0F50FC457;
            _CRCTable[88] = 0x065B0D9C6;
            _CRCTable[89] = 0x012B7E950;
            _CRCTable[90] = 0x08BBEB8EA;
            _CRCTable[91] = 0x0FCB9887C;
            _CRCTable[92] = 0x062DD1DDF;
            _CRCTable[93] = 0x015DA2D49;
            _CRCTable[94] = 0x08CD37CF3;
            _CRCTable[95] = 0x0FBD44C65;
            _CRCTable[96] = 0x04DB26158;
            _CRCTable[97] = 0x03AB551CE;
            _CRCTable[98] = 0x0A3BC0074;
            _CRCTable[99] = 0x0D4BB30E2;
            _CRCTable[100] = 0x04ADFA541;
            _CRCTable[101] = 0x03DD895D7;
            _CRCTable[102] = 0x0A4D1C46D;
            _CRCTable[103] = 0x0D3D6F4FB;
            _CRCTable[104] = 0x04369E96A;
            _CRCTable[105] = 0x0346ED9FC;
            _CRCTable[106] = 0x0AD678846;
            _CRCTable[107] = 0x0DA60B8D0;
            _CRCTable[108] = 0x044042D73;
            _CRCTable[109] = 0x033031DE5;
            _CRCTable[110] = 0x0AA0A4C5F;
            _CRCTable[111] = 0x0DD0D7CC9;
            _CRCTable[112] = 0x05005713C;
            _CRCTable[113] = 0x0270241AA;
            _CRCTable[114] = 0x0BE0B1010;
            _CRCTable[115] = 0x0C90C2086;
            _CRCTable[116] = 0x05768B525;
            _CRCTable[117] = 0x0206F85B3;
            _CRCTable[118] = 0x0B966D409;
            _CRCTable[119] = 0x0CE61E49F;
            _CRCTable[120] = 0x05EDEF90E;
            _CRCTable[121] = 0x029D9C998;
            _CRCTable[122] = 0x0B0D09822;
            _CRCTable[123] = 0x0C7D7A8B4;
            _CRCTable[124] = 0x059B33D17;
            _CRCTable[125] = 0x02EB40D81;
            _CRCTable[126] = 0x0B7BD5C3B;
            _CRCTable[127] = 0x0C0BA6CAD;
            _CRCTable[128] = 0x0EDB88320;
            _CRCTable[129] = 0x09ABFB3B6;
            _CRCTable[130] = 0x003B6E20C;
            _CRCTable[131] = 0x074B1D29A;
            _CRCTable[132] = 0x0EAD54739;
            _CRCTable[133] = 0x09DD277AF;
            _CRCTable[134] = 0x004DB2615;
            _CRCTable[135] = 0x073DC1683;
            _CRCTable[136] = 0x0E3630B12;
            _CRCTable[137] = 0x094643B84;
            _CRCTable[138] = 0x00D6D6A3E;
            _CRCTable[139] = 0x07A6A5AA8;
            _CRCTable[140] = 0x0E40ECF0B;
            _CRCTable[141] = 0x09309FF9D;
            _CRCTable[142] = 0x00A00AE27;
            _CRCTable[143] = 0x07D079EB1;
            _CRCTable[144] = 0x0F00F9344;
            _CRCTable[145] = 0x08708A3D2;
            _CRCTable[146] = 0x01E01F268;
            _CRCTable[147] = 0x06906C2FE;
            _CRCTable[148] = 0x0F762575D;
            _CRCTable[149] = 0x0806567CB;
            _CRCTable[150] = 0x0196C3671;
            _CRCTable[151] = 0x06E6B06E7;
            _CRCTable[152] = 0x0FED41B76;
            _CRCTable[153] = 0x089D32BE0;
            _CRCTable[154] = 0x010DA7A5A;
            _CRCTable[155] = 0x067DD4ACC;
            _CRCTable[156] = 0x0F9B9DF6F;
            _CRCTable[157] = 0x08EBEEFF9;
            _CRCTable[158] = 0x017B7BE43;
            _CRCTable[159] = 0x060B08ED5;
            _CRCTable[160] = 0x0D6D6A3E8;
            _CRCTable[161] = 0x0A1D1937E;
            _CRCTable[162] = 0x038D8C2C4;
            _CRCTable[163] = 0x04FDFF252;
            _CRCTable[164] = 0x0D1BB67F1;
            _CRCTable[165] = 0x0A6BC5767;
            _CRCTable[166] = 0x03FB506DD;
            _CRCTable[167] = 0x048B2364B;
            _CRCTable[168] = 0x0D80D2BDA;
            _CRCTable[169] = 0x0AF0A1B4C;
            _CRCTable[170] = 0x036034AF6;
            _CRCTable[171] = 0x041047A60;
            _CRCTable[172] = 0x0DF60EFC3;
            _CRCTable[173] = 0x0A867DF55;
            _CRCTable[174] = 0x0316E8EEF;
            _CRCTable[175] = 0x04669BE79;
            _CRCTable[176] = 0x0CB61B38C;
            _CRCTable[177] = 0x0BC66831A;
            _CRCTable[178] = 0x0256FD2A0;
            _CRCTable[179] = 0x05268E236;
            _CRCTable[180] = 0x0CC0C7795;
            _CRCTable[181] = 0x0BB0B4703;
            _CRCTable[182] = 0x0220216B9;
            _CRCTable[183] = 0x05505262F;
            _CRCTable[184] = 0x0C5BA3BBE;
            _CRCTable[185] = 0x0B2BD0B28;
            _CRCTable[186] = 0x02BB45A92;
            _CRCTable[187] = 0x05CB36A04;
            _CRCTable[188] = 0x0C2D7FFA7;
            _CRCTable[189] = 0x0B5D0CF31;
            _CRCTable[190] = 0x02CD99E8B;
            _CRCTable[191] = 0x05BDEAE1D;
            _CRCTable[192] = 0x09B64C2B0;
            _CRCTable[193] = 0x0EC63F226;
            _CRCTable[194] = 0x0756AA39C;
            _CRCTable[195] = 0x0026D930A;
            _CRCTable[196] = 0x09C0906A9;
            _CRCTable[197] = 0x0EB0E363F;
            _CRCTable[198] = 0x072076785;
            _CRCTable[199] = 0x005005713;
            _CRCTable[200] = 0x095BF4A82;
            _CRCTable[201] = 0x0E2B87A14;
            _CRCTable[202] = 0x07BB12BAE;
            _CRCTable[203] = 0x00CB61B38;
            _CRCTable[204] = 0x092D28E9B;
            _CRCTable[205] = 0x0E5D5BE0D;
            _CRCTable[206] = 0x07CDCEFB7;
            _CRCTable[207] = 0x00BDBDF21;
            _CRCTable[208] = 0x086D3D2D4;
            _CRCTable[209] = 0x0F1D4E242;
            _CRCTable[210] = 0x068DDB3F8;
            _CRCTable[211] = 0x01FDA836E;
            _CRCTable[212] = 0x081BE16CD;
            _CRCTable[213] = 0x0F6B9265B;
            _CRCTable[214] = 0x06FB077E1;
            _CRCTable[215] = 0x018B74777;
            _CRCTable[216] = 0x088085AE6;
            _CRCTable[217] = 0x0FF0F6A70;
            _CRCTable[218] = 0x066063BCA;
            _CRCTable[219] = 0x011010B5C;
            _CRCTable[220] = 0x08F659EFF;
            _CRCTable[221] = 0x0F862AE69;
            _CRCTable[222] = 0x0616BFFD3;
            _CRCTable[223] = 0x0166CCF45;
            _CRCTable[224] = 0x0A00AE278;
            _CRCTable[225] = 0x0D70DD2EE;
            _CRCTable[226] = 0x04E048354;
            _CRCTable[227] = 0x03903B3C2;
            _CRCTable[228] = 0x0A7672661;
            _CRCTable[229] = 0x0D06016F7;
            _CRCTable[230] = 0x04969474D;
            _CRCTable[231] = 0x03E6E77DB;
            _CRCTable[232] = 0x0AED16A4A;
            _CRCTable[233] = 0x0D9D65ADC;
            _CRCTable[234] = 0x040DF0B66;
            _CRCTable[235] = 0x037D83BF0;
            _CRCTable[236] = 0x0A9BCAE53;
            _CRCTable[237] = 0x0DEBB9EC5;
            _CRCTable[238] = 0x047B2CF7F;
            _CRCTable[239] = 0x030B5FFE9;
            _CRCTable[240] = 0x0BDBDF21C;
            _CRCTable[241] = 0x0CABAC28A;
            _CRCTable[242] = 0x053B39330;
            _CRCTable[243] = 0x024B4A3A6;
            _CRCTable[244] = 0x0BAD03605;
            _CRCTable[245] = 0x0CDD70693;
            _CRCTable[246] = 0x054DE5729;
            _CRCTable[247] = 0x023D967BF;
            _CRCTable[248] = 0x0B3667A2E;
            _CRCTable[249] = 0x0C4614AB8;
            _CRCTable[250] = 0x05D681B02;
            _CRCTable[251] = 0x02A6F2B94;
            _CRCTable[252] = 0x0B40BBE37;
            _CRCTable[253] = 0x0C30C8EA1;
            _CRCTable[254] = 0x05A05DF1B;
            _CRCTable[255] = 0x02D02EF8D;
        }
    }
}
