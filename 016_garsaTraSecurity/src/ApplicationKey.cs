/*
 * Turns a set of name=value entries into an encrypted key and checks such entries once they are
 * back in plain text. Key serializes the NameValue map with ToString and passes that text, with
 * the RSA key XML held in _Key, to Encryption.RSAEncrypt; the implicit byte[] conversion and both
 * GetKey overloads all go through Key. IsValid rebuilds the map from plain text and accepts it
 * only when the CheckKey entry equals PrivateKey and Expiration is not yet past in UTC.
 */
using System;
using garsaTra.Common;
using garsaTra.Logging;

namespace garsaTra.Security
{
    public class ApplicationKey : NameValue
    {
        public ApplicationKey(string URL, string CompanyID)
        {
            SetupData(URL, CompanyID);
        }
        public ApplicationKey(string URL)
        {
            SetupData(URL, "");
        }
        public ApplicationKey()
            : base()
        {
        }

        /// <summary>
        /// ProcessData throws for null data, for an item without '=' and for a repeated name, and
        /// nothing here catches it, so callers get the exception rather than false. The test uses
        /// &gt;=, so an expiration equal to the current UTC instant still passes, the exact
        /// opposite of the &lt; test in Expired.
        /// </summary>
        static public bool IsValid(string Data)
        {
            bool valid = false;

            using (ApplicationKey key = new ApplicationKey())
            {
                key.ProcessData(Data);
                Log.Information("Expiration {0}, DateTime {1}", key.Expiration, DateTime.UtcNow);
                valid = (key.CheckKey == PrivateKey) &&
                    (key.Expiration >= DateTime.UtcNow);
                Log.Information("Valid: {0}", valid);
            }
            return valid;
        }

        public bool Expired
        {
            get
            {
                return CheckKey != PrivateKey || Expiration < DateTime.UtcNow;
            }
        }

        /// <summary>
        /// The implicit conversion runs while the return expression is evaluated, before the using
        /// block disposes the key and clears its map, so the encrypted bytes are complete when
        /// returned.
        /// </summary>
        public static byte[] GetKey(string URL)
        {
            using (ApplicationKey key = new ApplicationKey(URL))
            {
                return key;
            }
        }

        public static byte[] GetKey(string URL, string CompanyID)
        {
            using (ApplicationKey key = new ApplicationKey(URL, CompanyID))
            {
                return key;
            }
        }

        public byte[] Key
        {
            get
            {
                return Encryption.RSAEncrypt(this.ToString(), _Key);                
            }
        }

        /// <summary>
        /// A null ApplicationKey throws NullReferenceException here, since Key is read without a
        /// check.
        /// </summary>
        public static implicit operator byte[](ApplicationKey regKey)
        {
            return regKey.Key;
        }

        /// <summary>
        /// An empty entry yields tick zero, and an absent one comes back as null, which
        /// Convert.ToDateTime turns into DateTime.MinValue, so either way the key reads as expired.
        /// The setter appends the hours offset of the time, and the getter converts the parsed
        /// value to UTC.
        /// </summary>
        protected DateTime Expiration
        {
            get
            {
                DateTime dt = new DateTime(0L);
                if (this["Expiration"] != "")
                {
                    dt = Convert.ToDateTime(this["Expiration"]);
                }
                return dt.ToUniversalTime();
            }
            set
            {
                this["Expiration"] = value.ToString("yyyy-MM-ddTHH:mm:ssz");
            }
        }

        public string CompanyID
        {
            get
            {
                return this["CompanyID"];
            }
            set
            {
                this["CompanyID"] = value;
            }
        }
        
        protected string CheckKey
        {
            get
            {
                return this["CheckKey"];
            }
            set
            {
                this["CheckKey"] = value;
            }
        }

        private void SetupData()
        {
            SetupData("", "");
        }

        private void SetupData(string URL, string CompanyID)
        {
        }
        
        private const string PrivateKey = "CHECK-KEY-PLACEHOLDER";

        private static string _Key = "<RSAKeyValue><Modulus>r5sGGvvhyumI4+LHywzQ3g9e6LUmBRp9tj1TRt/8R4254MhUQRwvL/AuLvcvJLkCUvnGVTcd6Kl5zsXEdLqc1h/djAeasEHMgIIzVVAY6Wd4XJ4LISw9Dsd75IaXMTXTAw7xenoSd/wlPThlL06FmLLbsnf3KOlF/Bmdw+vJ/tk=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
    }
}
