/*
 * Encrypts and hashes text in several self-contained ways that share no state, since each call
 * builds its own providers. Encrypt and Decrypt are a pair that run Triple DES with a key derived
 * from the SHA-1 hash of the UTF-8 password. RSAEncrypt and RSADecrypt are a second pair:
 * RSAEncrypt wraps a fresh random symmetric key under an RSA public key and packs it with the IV
 * and ciphertext into one array, which RSADecrypt unpacks. OneWayHash gives a Base64 MD5 digest,
 * and the AES helpers simply run a caller-supplied SymmetricAlgorithm over UTF-8 text.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Security;

namespace garsaTra.Common
{
    public class Encryption
    {
        public static byte[] Encrypt(string ClearText, string password)
        {
            TripleDESCryptoServiceProvider objDES = new TripleDESCryptoServiceProvider();
            ICryptoTransform objTransform;
            MemoryStream objMemoryStream = new MemoryStream();
            byte[] result;
            // 24 bytes is the three-key Triple DES key length.
            int keyLength = 24;
            byte[] data;
            byte[] passwordBytes;
            byte[] salt = new byte[keyLength];
            // Decrypt uses the same eight values, so the two arrays must stay identical or
            // decryption fails.
            byte[] IV = { 1, 2, 3, 4, 5, 6, 7, 8 };
            UTF8Encoding objUTF8 = new UTF8Encoding();
            passwordBytes = objUTF8.GetBytes(password);
            SHA1CryptoServiceProvider passwordHash = new SHA1CryptoServiceProvider();
            data = passwordHash.ComputeHash(passwordBytes);
            // SHA-1 yields 20 bytes, so i % 20 wraps and key bytes 20 to 23 repeat hash bytes 0 to
            // 3.
            for (int i = 0; i < keyLength; i++)
            {
                salt[i] = data[i % data.Length];
            }
            objTransform = objDES.CreateEncryptor(salt, IV);
            objMemoryStream = new MemoryStream();
            data = objUTF8.GetBytes(ClearText);
            CryptoStream cryptostream = new CryptoStream(objMemoryStream, objTransform, CryptoStreamMode.Write);
            cryptostream.Write(data, 0, data.Length);
            // This writes the padded final block; default PKCS7 padding rounds up to a multiple of
            // 8, so 5 input bytes give 8 and 8 input bytes give 16.
            cryptostream.FlushFinalBlock();
            // The stream must be rewound to the start before Read copies the ciphertext out.
            objMemoryStream.Position = 0;
            result = new byte[objMemoryStream.Length];
            objMemoryStream.Read(result, 0, (int)objMemoryStream.Length);
            cryptostream.Close();
            objMemoryStream.Close();
            return result;
        }

        /// <summary>
        /// Rebuilds the same key and IV as Encrypt. With a wrong password, the padding check in
        /// FlushFinalBlock can throw a CryptographicException.
        /// </summary>
        public static string Decrypt(byte[] CypherText, string password)
        {
            TripleDESCryptoServiceProvider objDES = new TripleDESCryptoServiceProvider();
            ICryptoTransform objTransform;
            MemoryStream objMemoryStream;
            byte[] result;
            int keyLength = 24;
            byte[] data;
            byte[] passwordBytes;
            byte[] salt = new byte[keyLength];
            byte[] IV = { 1, 2, 3, 4, 5, 6, 7, 8 };
            UTF8Encoding objUTF8 = new UTF8Encoding();
            passwordBytes = objUTF8.GetBytes(password);
            SHA1CryptoServiceProvider passwordHash = new SHA1CryptoServiceProvider();
            data = passwordHash.ComputeHash(passwordBytes);
            for (int i = 0; i < keyLength; i++)
            {
                salt[i] = data[i % data.Length];
            }
            objTransform = objDES.CreateDecryptor(salt, IV);
            objMemoryStream = new MemoryStream();
            // Decrypting in Write mode makes the plaintext collect in the memory stream.
            CryptoStream objCryptoStream = new CryptoStream(objMemoryStream, objTransform, CryptoStreamMode.Write);
            objCryptoStream.Write(CypherText, 0, CypherText.Length);
            objCryptoStream.FlushFinalBlock();
            objMemoryStream.Position = 0;
            result = new byte[objMemoryStream.Length];
            objMemoryStream.Read(result, 0, (int)objMemoryStream.Length);
            objCryptoStream.Close();
            objMemoryStream.Close();
            return objUTF8.GetString(result);
        }

        /// <summary>
        /// The strings are joined before hashing, so ("ab","c") and ("a","bc") give the same
        /// result. The 16-byte MD5 digest becomes 24 Base64 characters.
        /// </summary>
        public static string OneWayHash(string ClearText, string Password)
        {
            MD5CryptoServiceProvider objHash = new MD5CryptoServiceProvider();
            UTF8Encoding objUTF8 = new UTF8Encoding();
            return Convert.ToBase64String(objHash.ComputeHash(objUTF8.GetBytes(ClearText + Password)));
        }

        public static string OneWayHash(string ClearText)
        {
            // An empty Password hashes ClearText alone.
            return OneWayHash(ClearText, "");
        }

        /// <summary>
        /// Text is encoded as UTF-16 here, not UTF-8 as in Encrypt. SymmetricAlgorithm.Create()
        /// supplies a default algorithm with a random key and IV for each call.
        /// </summary>
        public static byte[] RSAEncrypt(string ClearText, string PublicKey)
        {
            RSACryptoServiceProvider objRSA;
            UnicodeEncoding objUnicodeEncoding;
            byte[] byteClearText;
            SymmetricAlgorithm objSymmetricAlgorithm;
            ICryptoTransform objTransform;
            byte[] cipherText;
            byte[] encryptedKeyArray;
            byte[] dataToWriteArray;

            objRSA = new RSACryptoServiceProvider(new CspParameters
                { Flags = CspProviderFlags.UseMachineKeyStore });
            objUnicodeEncoding = new UnicodeEncoding();
            byteClearText = objUnicodeEncoding.GetBytes(ClearText);
            objRSA.FromXmlString(PublicKey);
            objSymmetricAlgorithm = SymmetricAlgorithm.Create();
            objTransform = objSymmetricAlgorithm.CreateEncryptor();
            cipherText = objTransform.TransformFinalBlock(byteClearText, 0, byteClearText.Length);
            // PKCS#1 key exchange output is as long as the modulus, so a 2048-bit key gives 256
            // bytes.
            encryptedKeyArray = new
              RSAPKCS1KeyExchangeFormatter(objRSA).CreateKeyExchange(objSymmetricAlgorithm.Key);
            // The layout is [wrapped key | IV | ciphertext]. With a 256-byte wrapped key and a
            // 16-byte IV, the ciphertext starts at offset 272.
            dataToWriteArray = new byte[encryptedKeyArray.Length + (objSymmetricAlgorithm.IV.Length + cipherText.Length)];
            Buffer.BlockCopy(encryptedKeyArray, 0, dataToWriteArray, 0, encryptedKeyArray.Length);
            Buffer.BlockCopy(objSymmetricAlgorithm.IV, 0, dataToWriteArray, encryptedKeyArray.Length, objSymmetricAlgorithm.IV.Length);
            Buffer.BlockCopy(cipherText, 0, dataToWriteArray, (encryptedKeyArray.Length + objSymmetricAlgorithm.IV.Length), cipherText.Length);

            return dataToWriteArray;
        }

        /// <summary>
        /// PrivateKey must be XML holding the private parameters of the key pair used by
        /// RSAEncrypt.
        /// </summary>
        public static string RSADecrypt(byte[] Data, string PrivateKey)
        {
            RSACryptoServiceProvider objRSA;
            SymmetricAlgorithm objSymmetricAlgorithm;
            UnicodeEncoding objUnicodeEncoding;
            byte[] objDecryptedKeyByteArray;

            objRSA = new RSACryptoServiceProvider(new CspParameters
                { Flags = CspProviderFlags.UseMachineKeyStore });
            objUnicodeEncoding = new UnicodeEncoding();
            objRSA.FromXmlString(PrivateKey);
            objSymmetricAlgorithm = SymmetricAlgorithm.Create();
            // KeySize >> 3 converts bits to bytes (2048 >> 3 = 256). This matches the wrapped-key
            // length that RSAEncrypt wrote first.
            byte[] encryptedKeyArray = new byte[objRSA.KeySize >> 3];
            Buffer.BlockCopy(Data, 0, encryptedKeyArray, 0, encryptedKeyArray.Length);
            objDecryptedKeyByteArray = new RSAPKCS1KeyExchangeDeformatter(objRSA).DecryptKeyExchange(encryptedKeyArray);
            // The IV length comes from a fresh default instance, so it must match the algorithm
            // that RSAEncrypt's Create() chose.
            byte[] IVArray = new byte[objSymmetricAlgorithm.IV.Length];
            Buffer.BlockCopy(Data, encryptedKeyArray.Length, IVArray, 0, IVArray.Length);

            // Every byte after the key and IV is ciphertext.
            byte[] cipheredDataPacket = objSymmetricAlgorithm
                .CreateDecryptor(objDecryptedKeyByteArray, IVArray)
                .TransformFinalBlock(Data, encryptedKeyArray.Length + IVArray.Length,
                    Data.Length - (encryptedKeyArray.Length + IVArray.Length));
            return objUnicodeEncoding.GetString(cipheredDataPacket);
        }

        /// <summary>
        /// Uses symAlg's current Key and IV, so the caller must decrypt with the same instance or
        /// the same values. Any SymmetricAlgorithm works here.
        /// </summary>
        public static byte[] AESEncryptString(SymmetricAlgorithm symAlg, string inString)
        {
            byte[] inBlock = Encoding.UTF8.GetBytes(inString);
            ICryptoTransform xfrm = symAlg.CreateEncryptor();
            return xfrm.TransformFinalBlock(inBlock, 0, inBlock.Length);
        }

        public static string AESDecryptBytes(SymmetricAlgorithm symAlg, byte[] inBytes)
        {
            ICryptoTransform xfrm = symAlg.CreateDecryptor();
            byte[] outBlock = xfrm.TransformFinalBlock(inBytes, 0, inBytes.Length);
            return Encoding.UTF8.GetString(outBlock);
        }
    }
}
