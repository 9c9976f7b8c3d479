/*
 * Packs an expiration time, site, company, version and login into one semicolon-separated string
 * encrypted with a password via Encryption.Encrypt, and reverses this with Encryption.Decrypt.
 * Callers either set the properties and call GetExperationHash, which stores the bytes for
 * Base64ExpString, or pass bytes and password to the constructor, which decodes them straight into
 * the fields. The two methods must keep the same field order.
 */
using System;
using System.Security.Cryptography;
using garsaTra.Common;

namespace garsaTra.Security
{
    public class ExpirationKey
    {
        private byte[] m_bytExpKey;
        private int m_iLoginID = default(int);
        private DateTime m_dtExperation = new DateTime(0L);
        private int m_iSiteID = -1;

        
        public ExpirationKey()
        {
        }

        public ExpirationKey(byte[] expKey, string Password)
        {
            m_bytExpKey = expKey;
            m_strPassword = Password;
            DecodeValues();            
        }

        /// <summary>
        /// Needs at least five parts after the split, or an IndexOutOfRangeException escapes, and a
        /// company or version containing ';' shifts every later part. Dates are written and parsed
        /// with the current culture, so both ends need the same culture. A null key leaves the
        /// defaults: tick zero and site -1.
        /// </summary>
        private void DecodeValues()
        {
            string[] strExpKeyInfo = null;
            
            if (m_bytExpKey != null)
	       {
                strExpKeyInfo = Encryption.Decrypt(m_bytExpKey, this.m_strPassword).Split(';');
                
                this.m_dtExperation = Convert.ToDateTime(strExpKeyInfo[0]);
                this.m_iSiteID = Convert.ToInt32(strExpKeyInfo[1]);
                this.m_strCompanyID = strExpKeyInfo[2];
                this.m_strVersion = strExpKeyInfo[3];
                this.m_iLoginID = Convert.ToInt32(strExpKeyInfo[4]);
            }
        }

        /// <summary>
        /// The bytes are kept in m_bytExpKey, so Base64ExpString shows the last result. An empty
        /// password throws before anything is encrypted.
        /// </summary>
        public byte[] GetExperationHash()
        {
            try
            {
                if (this.m_strPassword.Length != 0)
                {
                    this.m_bytExpKey = garsaTra.Common.Encryption.Encrypt(this.Experation.ToString() + ";" + this.m_iSiteID.ToString() + ";" + this.m_strCompanyID + ";" + this.Version + ";" + this.m_iLoginID.ToString(), this.Password);
                }
                else
                {
                    throw new Exception("Password not set: ExpirationKey.GetExperationHash");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return this.m_bytExpKey;
        }

        /// <summary>
        /// Until bytes are built or supplied the array is null, and Convert.ToBase64String throws
        /// ArgumentNullException.
        /// </summary>
        public string Base64ExpString()
        {
            return Convert.ToBase64String(m_bytExpKey);
        }

        public DateTime Experation
        {
            get { return m_dtExperation; }
            set { m_dtExperation = value; }
        }

        public int SiteID
        {
            get { return m_iSiteID; }
            set { m_iSiteID = value; }
        }

        private string m_strCompanyID = "";
        public string CompanyID
        {
            get { return m_strCompanyID; }
            set { m_strCompanyID = value; }
        }

        private string m_strVersion = "";
        public string Version
        {
            get { return m_strVersion; }
            set { m_strVersion = value; }
        }

        private string m_strPassword = "";
        public string Password
        {
            get { return m_strPassword; }
            set { m_strPassword = value; }
        }

        public int LoginID
        {
            get { return m_iLoginID; }
            set { m_iLoginID = value; }
        }

        /// <summary>
        /// Compares against local time; with the default tick-zero expiration this is always true.
        /// </summary>
        public bool Expired
        {
            get
            {
                return DateTime.Now > this.m_dtExperation;
            }

        }

    }

}
