using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace garsaTra.Common
{
    /// <summary>
    /// Creates and validates encrypted IDs based on the current UTC time.
    /// </summary>
    public class SecureID
    {
        /// <summary>
        /// Hashed into the TripleDES key. IDs only validate between instances holding the same
        /// text.
        /// </summary>
        private string _guid = "YOUR_SECURE_ID_KEY";

        public SecureID()
        {
        }

        /// <summary>
        /// gets an encrypted ID based on the current time.
        /// </summary>
        public string GetID()
        {
            // Eight digits of UTC month, day, hour and minute. The year is not included and is
            // taken from the current year when validating.
            string time = DateTime.UtcNow.ToString("MMddHHmm");
            byte[] bID;
            try
            {
                bID = Encrypt(time, _guid);
            }
            catch (System.Exception)
            {
                // On failure GetID returns an empty string, because ConvertBytesToHex treats null
                // as no bytes.
                bID = null;
            }

            return ConvertBytesToHex(bID);

        }

        /// <summary>
        /// Validates a secure ID that has come from a web service, true is
        /// only given if the ID was created within 10 minutes.
        /// </summary>
        public bool isValidID(string ID)
        {
            bool valid = false;
            try
            {
                // DecryptID returns an empty string on failure, which makes Substring throw below
                // and yields false.
                string timestamp = DecryptID(ID);

                // Builds "yyyy-MM-ddTHH:mm" from the current UTC year and the decrypted digits.
                string date = "{0:yyyy}-{1}-{2}T{3}:{4}";
                date = string.Format(date, DateTime.UtcNow, timestamp.Substring(0, 2), timestamp.Substring(2, 2), timestamp.Substring(4, 2), timestamp.Substring(6, 2));

                DateTime stamp = Convert.ToDateTime(date);

                double m = (DateTime.UtcNow - stamp).TotalMinutes;

                // Only an upper bound is checked. An ID made at 10:05 UTC passes until 10:15 UTC,
                // and a stamp ahead of this clock gives a negative difference that also passes.
                valid = m <= 10;
            }
            catch (System.Exception)
            {
                valid = false;
            }

            return valid;
        }

        /// <summary>
        /// Converts a byte array to a hex string
        /// </summary>
        public string ConvertBytesToHex(byte[] Buffer)
        {
            StringBuilder sb = new StringBuilder();
            if (Buffer != null)
            {
                for (int i = 0; i < Buffer.Length; i++)
                {
                    // Two uppercase hex digits per byte, so the text is twice the byte count.
                    sb.AppendFormat("{0:X2}", Buffer[i]);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Decrypts an encrypted ID
        /// </summary>
        public string DecryptID(string ID)
        {
            string timestamp = string.Empty;
            try
            {
                byte[] bID = ConvertHexToBytes(ID);
                timestamp = Decrypt(bID, _guid);
            }
            catch (System.Exception)
            {
                timestamp = string.Empty;
            }

            return timestamp;
        }

        /// <summary>
        /// Converts a string hex to a byte array
        /// </summary>
        public byte[] ConvertHexToBytes(String Hex)
        {
            byte[] bytes = null;
            // Null, odd-length or two-character input gives null, which makes Decrypt throw and
            // DecryptID return an empty string.
            if ((Hex != null) && (Hex.Length > 2) && ((Hex.Length % 2) == 0))
            {
                bytes = new byte[Hex.Length / 2];
                int j = 0;
                for (int i = 0; i < Hex.Length; i = i + 2)
                {
                    bytes[j++] = Convert.ToByte(Hex.Substring(i, 2), 16);
                }
            }
            return bytes;
        }


        /// <summary>
        /// handles the conversion of the clear text to cipher text
        /// </summary>
        private static byte[] Encrypt(string ClearText, string password)
        { 
            // 24 bytes is the three-key TripleDES key size.
            const int KEY_128 = 24;
            byte[] rgbKey;
            // Sized by character count, which fits only when every character encodes to one UTF-8
            // byte; otherwise GetBytes throws.
            byte[] pwdBytes = new byte[password.Length];
            byte[] rgbIV = new byte[KEY_128];

            
            // Fixed initialization vector, must match the one in the decryption routine
            byte[] rgbIV_bytes = { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 };

            UTF8Encoding utf8 = new UTF8Encoding();


            // Get the bytes of the password string
            utf8.GetBytes(password, 0, password.Length, pwdBytes, 0);

            // Create the encryption key (hashed version of password phrase)
            SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider();
            rgbKey = sha.ComputeHash(pwdBytes);
            // SHA-1 gives 20 bytes, repeated cyclically to fill 24, so bytes 20 to 23 equal bytes
            // 0 to 3. rgbIV is passed below as the key and rgbIV_bytes as the 8-byte IV.
            for (int i = 0; i < KEY_128; i++)
                rgbIV[i] = rgbKey[i % rgbKey.Length];

            // Create the Triple DES algorithm
            TripleDESCryptoServiceProvider cs = new TripleDESCryptoServiceProvider();
            
            // Create the encryptor from the key and vector
            ICryptoTransform ct = cs.CreateEncryptor(rgbIV, rgbIV_bytes);

            // Establish working memory stream for the encryption.
            MemoryStream ms = new MemoryStream();

            // Convert the clear string to a byte array
            byte[] clearTextBytes = utf8.GetBytes(ClearText);
            
            // Instantiate and initialize CryptoStream. 
            CryptoStream cryptostream = new CryptoStream(ms, ct, CryptoStreamMode.Write);

            //  Write the byte to the encrypted stream
            cryptostream.Write(clearTextBytes, 0, clearTextBytes.Length);
            // Adds the default PKCS7 padding, so the 8-byte plaintext becomes 16 bytes, or 32 hex
            // characters.
            cryptostream.FlushFinalBlock();

            // Set the stream to the beginning
            ms.Position = 0;

            // Create an array and read memory stream to it
            byte[] bytEncrypt = new byte[ms.Length];
            ms.Read(bytEncrypt, 0, (int)ms.Length);

            // close your streams
            cryptostream.Close();
            ms.Close();


            // returns an encrypted array of bytes
            return bytEncrypt;            
        }
        /// <summary>
        ///  Handles the decryption of your cipher text
        /// </summary>
        private static string Decrypt(byte[] CypherText, string password)
        {

            // Get the set of bytes for the password string.
            const int KEY_128 = 24;
            byte[] rgbKey;
            byte[] pwdBytes = new byte[password.Length];
            byte[] rgbIV = new byte[KEY_128];

            
            // Fixed initialization vector, must match the one in the encryption routine
            byte[] rgbIV_bytes = { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 };

            UTF8Encoding utf8 = new UTF8Encoding();


            // Get the bytes of the password string
            utf8.GetBytes(password, 0, password.Length, pwdBytes, 0);

            // Create the encryption key (hashed version of password phrase)
            SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider();
            rgbKey = sha.ComputeHash(pwdBytes);
            // Key and IV must be derived exactly as in Encrypt, or decryption fails.
            for (int i = 0; i < KEY_128; i++)
                rgbIV[i] = rgbKey[i % rgbKey.Length];

            // Create the Triple DES algorithm
            TripleDESCryptoServiceProvider cs = new TripleDESCryptoServiceProvider();
            
            // Create the decryptor from the key and vector
            ICryptoTransform ct = cs.CreateDecryptor(rgbIV, rgbIV_bytes);

            // Establish working memory stream for the decryption.
            MemoryStream ms = new MemoryStream();

            // Instantiate and initialize CryptoStream. 
            CryptoStream cryptostream = new CryptoStream(ms, ct, CryptoStreamMode.Write);

            //  Write the byte to the decrypting stream
            cryptostream.Write(CypherText, 0, CypherText.Length);
            // Removes the padding. A wrong key or altered bytes throw here, and DecryptID catches
            // that.
            cryptostream.FlushFinalBlock();

            // Set the stream to the beginning
            ms.Position = 0;

            // Create an array and read memory stream to it
            byte[] bytDecrypt = new byte[ms.Length];
            ms.Read(bytDecrypt, 0, (int)ms.Length);

            // close your streams
            cryptostream.Close();
            ms.Close();


            // returns the decrypted string.
            return utf8.GetString(bytDecrypt);

        }
    }
}
